/*
 * Checks that keys typed into a TerminalPane reach the attached connection exactly once. A letter
 * goes out as itself, Enter as CR because TransmitNL is set to CR, and Ctrl+] as 0x1D.
 */
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Guevara;
using Tallelio.Guevara.Communication;
using Tallelio.Guevara.Terminal;
using VaraTerm;
using Xunit;

public class TerminalJobTests
{
	class Recorder : TerminalConnection
	{
		public readonly StringBuilder Sent = new StringBuilder();
		public Recorder() : base(new SSHTerminalParam(ConnectionMethod.SSH2, "x", "rmc", "rmc")) { Param.TransmitNL = NewLine.CR; }
		public override bool Available { get { return false; } }
		public override void Close() {}
		protected override void ResizePty(int cols, int rows) {}
		protected override int Read(byte[] buffer) { return 0; }
		protected override void Write(byte[] data) { Sent.Append(Encoding.ASCII.GetString(data)); }
	}

	// A key as WinForms delivers it: KeyDown, then KeyPress only for a char the pane takes as input.
	class Pane : TerminalPane
	{
		/// <summary>
		/// If the pane handled one key in both KeyDown and KeyPress, Sent would hold it twice.
		/// </summary>
		public void Key(Keys k, char c) { OnKeyDown(new KeyEventArgs(k)); if(IsInputChar(c)) OnKeyPress(new KeyPressEventArgs(c)); }
	}

	[Fact]
	public void TypedLettersEnterAndThePortEscapeReachTheConnectionOnce()
	{
		// _options is set through reflection only when Options is null, so an instance left by an
		// earlier test is kept.
		FieldInfo options = typeof(AlEnv).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static);
		if(AlEnv.Options==null) options.SetValue(null, new AlOptions());
		Recorder c = new Recorder();
		using(Pane p = new Pane()) {
			p.Attach(new ConnectionTag(c));
			p.Key(Keys.H, 'h');
			p.Key(Keys.Enter, '\r');
			p.Key(Keys.Control | Keys.OemCloseBrackets, '\u001d');
		}
		Assert.Equal("h\r\u001d", c.Sent.ToString());
	}
}
