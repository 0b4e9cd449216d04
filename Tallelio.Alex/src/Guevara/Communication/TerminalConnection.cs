using System.Text;
using VaraTerm;

namespace Tallelio.Guevara.Communication
{
	/// <summary>
	/// A byte channel to the device. Its ConnectionTag reads it on its own thread (Read) and
	/// decodes with Param.Encoding, which may change while the session runs.
	/// </summary>
	public abstract class TerminalConnection
	{
		private TerminalParam _param;
		private Decoder _decoder;
		private EncodingType _decoderType;
		internal ConnectionTag _tag;

		protected TerminalConnection(TerminalParam param) {
			_param = param;
		}

		public TerminalParam Param {
			get {return _param;}
		}

		/// <summary>True while received data is still unread.</summary>
		public abstract bool Available {get;}

		/// <summary>Encodes with Param.Encoding and sends; adds no newline.</summary>
		public void WriteChars(char[] data) {
			Write(GetEncoding(_param.Encoding).GetBytes(data));
		}

		/// <summary>Sends the window change and resizes the terminal document.</summary>
		public void Resize(int cols, int rows) {
			ResizePty(cols, rows);
			if(_tag!=null) _tag.Document.Resize(cols, rows);
		}

		/// <summary>Closes the channel; the receive loop then ends with OnDisconnect.</summary>
		public abstract void Close();

		protected abstract void Write(byte[] data);
		protected abstract void ResizePty(int cols, int rows);
		/// <summary>Blocks until data arrives; 0 at the end of the stream.</summary>
		protected internal abstract int Read(byte[] buffer);

		internal string Decode(byte[] data, int length) {
			if(_decoder==null || _decoderType!=_param.Encoding) {
				_decoderType = _param.Encoding;
				_decoder = GetEncoding(_decoderType).GetDecoder();
			}
			char[] chars = new char[length+4]; // a byte gives at most one char, plus a carried-over partial one
			return new string(chars, 0, _decoder.GetChars(data, 0, length, chars, 0));
		}

		internal static Encoding GetEncoding(EncodingType t) {
			switch(t) {
				case EncodingType.ISO8859_1: return Encoding.GetEncoding(28591);
				case EncodingType.SJIS: return Encoding.GetEncoding(932);
				case EncodingType.UTF8: return new UTF8Encoding(false);
				case EncodingType.NEC_JIS: return Encoding.GetEncoding(50220);
				default: return Encoding.GetEncoding(51932);
			}
		}
	}
}
