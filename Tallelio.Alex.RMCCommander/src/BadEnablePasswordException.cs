/*
 * Exception subclass whose only member forwards a message to the base constructor.
 */
using System;

namespace Tallelio.Alex.RMCCommander
{
	class BadEnablePasswordException : Exception
	{
		public BadEnablePasswordException(string message):base(message){}
	}
}
