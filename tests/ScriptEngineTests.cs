using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Tallelio.Alex;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Guevara;
using Tallelio.Guevara.Communication;
using VaraTerm;
using Xunit;

// With the other device tests: a reload here closes every session of the device, theirs too.
[Collection("AlexDB")]
public class ScriptEngineTests
{
	// Answers like the RMC CLI: echo, CRLF, output lines, prompt; enable asks "password: ".
	class FakeDevice : TerminalConnection
	{
		/// <summary>
		/// Chunks waiting for Read; Take blocks until Write or Close adds one, and Close's empty
		/// chunk makes Read return 0.
		/// </summary>
		readonly BlockingCollection<byte[]> _out = new BlockingCollection<byte[]>();
		/// <summary>
		/// Characters received since the last Enter or pasted newline.
		/// </summary>
		readonly StringBuilder _line = new StringBuilder();
		/// <summary>
		/// _password means the next line is the enable password and is not echoed; _paste means
		/// lines end with \n and are collected until Ctrl-D.
		/// </summary>
		bool _enabled, _password, _paste;
		public readonly List<string> Pasted = new List<string>();

		/// <summary>
		/// Queues the first prompt so the engine has something to read as soon as it starts.
		/// </summary>
		public FakeDevice() : base(new SSHTerminalParam(ConnectionMethod.SSH2, "x", "rmc", "rmc")) { Send(Prompt); }
		string Prompt { get { return _enabled ? "[rmc@myrmc]# " : "rmc@myrmc> "; } }
		/// <summary>
		/// Empty replies are skipped, so only Close ever queues a zero-length chunk.
		/// </summary>
		void Send(string s) { if(s.Length>0) _out.Add(Encoding.ASCII.GetBytes(s)); }
		public override bool Available { get { return _out.Count>0; } }
		public override void Close() { _out.Add(new byte[0]); }
		protected override void ResizePty(int cols, int rows) {}
		protected override int Read(byte[] buffer) { byte[] d = _out.Take(); d.CopyTo(buffer, 0); return d.Length; }
		protected override void Write(byte[] data) {
			// Only a write whose whole text is "drop" throws, standing for a line that breaks
			// mid-command.
			if(Encoding.ASCII.GetString(data)=="drop") throw new System.IO.IOException("line dropped");
			StringBuilder o = new StringBuilder();
			foreach(char c in Encoding.ASCII.GetString(data)) {
				// Ctrl-D ends paste mode and shows the prompt. In paste mode \n records the line,
				// while outside it \r submits the line to Enter. Other control characters are
				// ignored, and printable ones are echoed unless a password is being typed.
				if(c=='\u0004') {_paste = false; o.Append(Prompt);}
				else if(c=='\n' && _paste) {Pasted.Add(_line.ToString()); _line.Length = 0; o.Append("\r\n");}
				else if(c=='\r' && !_paste) {o.Append("\r\n").Append(Enter(_line.ToString())); _line.Length = 0;}
				else if(c>=' ') {_line.Append(c); if(!_password) o.Append(c);}
			}
			Send(o.ToString());
		}
		/// <summary>
		/// After "enable", the next line is the password: only "secret" enables, and a wrong one
		/// gets the failure text plus the unprivileged prompt.
		/// </summary>
		string Enter(string l) {
			if(_password) {
				_password = false;
				_enabled = l=="secret";
				return (_enabled ? "" : "Bad password. Authentication failure.\r\n") + Prompt;
			}
			switch(l) {
				case "enable": _password = true; return "password: ";
				case "disable": _enabled = false; break;
				// No prompt follows, so the engine keeps waiting and the script cannot end on its
				// own.
				case "hang": return "";
				// The prompt is held back until Ctrl-D ends paste mode.
				case "copy terminal running-config": _paste = true; return "Enter configuration commands, one per line. End with CNTL/D.\r\n";
				case "show version": return "Hardware model      : MP1200\r\nMAC address         : 00:03:45:02:00:01\r\n\r\n" + Prompt;
			}
			return Prompt;
		}
	}

	/// <summary>
	/// Collects each finished command's result; any of the three endings records its kind and
	/// releases Done.
	/// </summary>
	class Host : IScriptingHost
	{
		public List<ScriptCommandResult> Results = new List<ScriptCommandResult>();
		public ManualResetEvent Done = new ManualResetEvent(false);
		public string End;
		public void Proceeding(ScriptCommandResult r) { Results.Add(r); }
		public void Error(ScriptCommandResult r) { End = "error"; Done.Set(); }
		public void FinishedAll() { End = "finished"; Done.Set(); }
		public void Aborted() { End = "aborted"; Done.Set(); }
	}

	/// <summary>
	/// A command made of one token, with an optional attribute.
	/// </summary>
	static ScriptCommand Cmd(string text, ScriptAttribute attr = null) {
		ScriptCommand c = new ScriptCommand().AddElement(new ScriptToken(text));
		return attr==null ? c : c.AddAttribute(attr);
	}

	static AlConnection Fake(FakeDevice dev) {
		ConnectionTag tag = new ConnectionTag(dev);
		GEnv.GlobalCommandTarget.AddNewTerminal(tag);
		GEnv.GlobalCommandTarget.AddNewTerminal(tag);
		return new AlConnection(new RMC(), tag);
	}

	/// <summary>
	/// With wait false, the assertion expects the script still running after 1 s; otherwise it must
	/// end within 20 s.
	/// </summary>
	static Host Run(AlConnection con, string enablePass, ScriptCommand last, bool wait = true) {
		CustomPromptAttribute enable = new CustomPromptAttribute();
		enable.AddParam("password:", new ScriptArgument("enable-pass"));
		AlexScript s = new AlexScript().AddCommand(Cmd("set no terminal")).AddCommand(Cmd("disable", new ChangePromptAttribute()))
			.AddCommand(Cmd("enable", enable)).AddCommand(Cmd("show version")).AddCommand(last);
		SimpleArgumentResolver r = new SimpleArgumentResolver();
		r.Add("enable-pass", enablePass);
		// The two lines the paste attribute sends after the device's "one per line." prompt.
		r.Add("command-list", "set hostname a\nset banner b\n");
		Host h = new Host();
		ScriptEngine e = new ScriptEngine(con, s);
		e.Host = h;
		e.Resolver = r;
		e.AsyncExecute();
		Assert.Equal(wait, h.Done.WaitOne(wait ? 20000 : 1000));
		return h;
	}

	/// <summary>
	/// Output lines of the result at index i; 2 is enable and 3 is show version.
	/// </summary>
	static string[] Out(Host h, int i) { return ((DefaultCommandOutput)h.Results[i].Output).Result; }

	[Fact]
	public void GoodEnableThenOutputAndPasteMode() {
		FakeDevice dev = new FakeDevice();
		CommandPasteAttribute paste = new CommandPasteAttribute();
		paste.AddParam("line.", new ScriptArgument("command-list"));
		Host h = Run(Fake(dev), "secret", Cmd("copy terminal running-config", paste));
		Assert.Equal("finished", h.End);
		Assert.Equal(new[] {"set no terminal", "disable", "enable", "show version", "copy terminal running-config"}, h.Results.ConvertAll(r => r.RawInput));
		Assert.DoesNotContain(Out(h, 2), l => l.StartsWith("Bad password"));
		// The trailing empty string comes from the blank line before the prompt in the show
		// version reply.
		Assert.Equal(new[] {"Hardware model      : MP1200", "MAC address         : 00:03:45:02:00:01", ""}, Out(h, 3));
		// The device saw each pasted line separately, split at \n.
		Assert.Equal(new[] {"set hostname a", "set banner b"}, dev.Pasted);
	}

	[Fact]
	public void BadEnablePasswordIsInTheOutputAndDisconnectIsAnError() {
		FakeDevice dev = new FakeDevice();
		// A wrong password does not stop the script. The hang command keeps it open until Close
		// ends it, and the end is reported as an error.
		Host h = Run(Fake(dev), "wrong", Cmd("hang"), false);
		Assert.Contains(Out(h, 2), l => l.StartsWith("Bad password. Authentication failure."));
		Assert.Equal("Hardware model      : MP1200", Out(h, 3)[0]);
		dev.Close();
		Assert.True(h.Done.WaitOne(5000));
		Assert.Equal("error", h.End);
	}

	// A line that breaks while a command is sent ends the script as an error, so the caller stops waiting.
	[Fact]
	public void ALineThatBreaksWhileACommandIsSentIsAnError() {
		Assert.Equal("error", Run(Fake(new FakeDevice()), "secret", Cmd("drop")).End);
	}

	[Fact]
	public void SingleLineDataPickerTakesGroupOrTextAfterPrefix() {
		List<string> got = new List<string>();
		DataPicker.DataPickHandler add = v => got.Add(v);
		// A regex group, when present, gives the value; otherwise the text after the prefix is
		// taken, trimmed. "Set port com5" fails the case-sensitive pattern and adds nothing, and
		// an empty prefix yields the whole trimmed line.
		new SingleLineDataPicker("inet addr:(\\d+\\.\\d+\\.\\d+\\.\\d+)", "inet addr:", add).Execute("eth0 inet addr:10.0.0.5  Bcast:10.0.0.255");
		DataPicker p = new SingleLineDataPicker("set port .*", "set port", add);
		p.Execute("set port com3 ");
		p.Execute("set port com4");
		p.Execute("Set port com5");
		new SingleLineDataPicker("[hH]ardware [mM]odel      : .*", "Hardware model      :", add).Execute("hardware model      : MP200");
		new SingleLineDataPicker("myrmc", "", add).Execute(" myrmc ");
		Assert.Equal(new[] {"10.0.0.5", "com3", "com4", "MP200", "myrmc"}, got);
	}

	/// <summary>
	/// SSH1 parameters with account and password "rmc"; no enable password is set here because Run
	/// passes one as an argument.
	/// </summary>
	static RMCConnectionParam Param(RMC rmc) {
		RMCConnectionParam p = new RMCConnectionParam(rmc);
		p.Address = System.Net.IPAddress.Parse(System.Environment.GetEnvironmentVariable("RMC_DEVICE") ?? "127.0.0.1");
		p.Method = AlexConnectionParam.ConnectionMethod.SSH1;
		p.LoginAccount = p.Password = "rmc";
		return p;
	}

	// End to end over SSH against the stand-in device (stubs/RmcDevice) at $RMC_DEVICE.
	[Fact]
	[Trait("Category", "Device")]
	public void ScriptRunsOverSshAgainstTheDevice() {
		RMC rmc = new RMC();
		RMCConnectionParam p = Param(rmc);
		AlConnection con = AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, p);
		// While the connection is open, the manager hands back the same one for the same RMC.
		Assert.Same(con, AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, p));
		Host h = Run(con, "rmc", Cmd("show hostname"));
		Assert.Equal("finished", h.End);
		Assert.DoesNotContain(Out(h, 2), l => l.StartsWith("Bad password"));
		Assert.StartsWith("MAC address         : ", Out(h, 3)[1]);
		// The script leaves the terminal at the enabled prompt.
		Assert.StartsWith("[rmc@", con.ConnectionTag.Document.LastLine.ToString());
		new ConnectionCommandTarget(con.ConnectionTag.Connection).Disconnect();
		Assert.True(con.ConnectionTag.IsTerminated);
		// Waits up to 5 s for the manager to drop the terminated connection.
		for(int i=0; i<50 && AlEnv.ConnectionManager.GetConnection(rmc)!=null; i++) Thread.Sleep(100);
		Assert.Null(AlEnv.ConnectionManager.GetConnection(rmc));
		p.Port = 1;	// the connection goes to the param's port, where nothing listens
		// A connection that cannot be made gives null instead of an exception.
		Assert.Null(AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, p));
	}

	// The device closes every session about 1 s after "reload": the dead connection leaves the manager, the next one is fresh.
	[Fact]
	[Trait("Category", "Device")]
	public void AfterReloadTheNextTaskGetsAFreshConnection() {
		RMC rmc = new RMC();
		AlConnection con = AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, Param(rmc));
		Run(con, "rmc", Cmd("set no prompt"));
		Run(con, "rmc", Cmd("reload"));
		// Waits up to 5 s for the device's close after reload to remove the connection from the
		// manager.
		for(int i=0; i<50 && AlEnv.ConnectionManager.GetConnection(rmc)!=null; i++) Thread.Sleep(100);
		Assert.True(con.ConnectionTag.IsTerminated);
		AlConnection next = AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, Param(rmc));
		// The manager builds a new connection instead of reusing the terminated one, and a script
		// on it finishes.
		Assert.NotSame(con, next);
		Assert.Equal("finished", Run(next, "rmc", Cmd("show hostname")).End);
	}
}
