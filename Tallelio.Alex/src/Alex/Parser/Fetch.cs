/*
 * Declares three delegates, for fetched rows, row errors and schema rows, each taking a sender and
 * its own argument type.
 */
namespace Tallelio.Alex.Parser
{
		public delegate void FetchRowEventHandler(object sender,FetchRowEventArgs e);
		public delegate void FetchRowErrorEventHandler(object sender,FetchRowErrorEventArgs e);
		public delegate void FetchSchemaRowEventHandler(object sender,FetchSchemaRowEventArgs e);
}
