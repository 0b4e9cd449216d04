using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Tallelio.Alex.Parser
{
	public class FetchSchemaRowEventArgs : EventArgs
	{
		string[] _columnNames;
		public FetchSchemaRowEventArgs(string[] columnNames)
		{
			_columnNames = columnNames;
		}

		public string[] ColumnNames {
			get { return _columnNames;}
		}
	}

	public class FetchRowEventArgs : EventArgs
	{
		Hashtable _row;
		public FetchRowEventArgs(Hashtable row)
		{
			_row = row;
		}

		/// <summary>
		/// The row's values (strings) keyed by column name.
		/// </summary>
		public Hashtable Row {
			get { return _row;}
		}
	}

	public class FetchRowErrorEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Reads CSV text: the first record names the columns, then one record per line. Fields are
	/// separated by commas; a quoted field may hold commas and doubled quotes. A record with an
	/// unclosed or stray quote, or another field count than the header, raises FetchRowError.
	/// </summary>
	public class CSVParser
	{
		TextReader _reader;
		bool _aborted;

		public event FetchSchemaRowEventHandler FetchSchemaRow;
		public event FetchRowEventHandler FetchRow;
		public event FetchRowErrorEventHandler FetchRowError;

		public CSVParser(TextReader reader)
		{
			_reader = reader;
		}

		/// <summary>
		/// Stops Parse after the running handler returns.
		/// </summary>
		public void Abort()
		{
			_aborted = true;
		}

		public void Parse()
		{
			string[] columns = null;
			string line;
			while(!_aborted && (line = _reader.ReadLine())!=null) {
				if(line.Trim().Length==0)
					continue;
				string[] fields = Split(line);
				if(fields==null || (columns!=null && fields.Length!=columns.Length)) {
					if(FetchRowError!=null)
						FetchRowError(this, new FetchRowErrorEventArgs());
				}
				else if(columns==null) {
					columns = fields;
					if(FetchSchemaRow!=null)
						FetchSchemaRow(this, new FetchSchemaRowEventArgs(columns));
				}
				else {
					Hashtable row = new Hashtable();
					for(int i=0; i<columns.Length; i++)
						row[columns[i]] = fields[i];
					if(FetchRow!=null)
						FetchRow(this, new FetchRowEventArgs(row));
				}
			}
		}

		/// <summary>
		/// The fields of one line, unquoted fields trimmed; null when the line is malformed.
		/// </summary>
		static string[] Split(string line)
		{
			ArrayList fields = new ArrayList();
			int i = 0;
			while(true) {
				while(i<line.Length && line[i]==' ')
					i++;
				if(i<line.Length && line[i]=='"') {
					StringBuilder sb = new StringBuilder();
					for(i++; ; i++) {
						if(i>=line.Length)
							return null;
						if(line[i]!='"')
							sb.Append(line[i]);
						else if(i+1<line.Length && line[i+1]=='"')
							sb.Append(line[++i]);
						else
							break;
					}
					for(i++; i<line.Length && line[i]==' '; i++)
						;
					if(i<line.Length && line[i]!=',')
						return null;
					fields.Add(sb.ToString());
				}
				else {
					int end = line.IndexOf(',', i);
					if(end<0)
						end = line.Length;
					string f = line.Substring(i, end-i).Trim();
					if(f.IndexOf('"')>=0)
						return null;
					fields.Add(f);
					i = end;
				}
				if(i>=line.Length)
					return (string[])fields.ToArray(typeof(string));
				i++;
			}
		}
	}
}
