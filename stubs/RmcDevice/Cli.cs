// Stand-in for the RMC device (console server), written for tests: one CLI session (echo, prompts, modes,
// paging, confirmations, paste mode, connect to a loop-back target), as the ScriptEngine of RMC Commander expects it.
using System.Text;
using System.Text.RegularExpressions;

sealed class Cli {
	readonly Device _d;
	readonly string _user;
	readonly bool _quiet;
	readonly StringBuilder _o = new(), _line = new(), _target = new();
	bool _enabled, _paging, _confirm = true, _paste, _cr, _hide, _esc;
	string _ctx = "", _connect;
	Func<string, List<string>> _pending;
	List<string> _more;
	public int Rows = 24;
	public bool Closed;

	// quiet: replays commands (defaults, reload) without logging them.
	public Cli(Device d, string user, bool quiet = false) {
		_d = d; _user = user; _quiet = _enabled = quiet; _paging = d.Paging;
	}

	string Prompt => !_enabled ? $"{_user}@{_d.Host}> " : _ctx == "" ? $"[{_user}@{_d.Host}]# " : $"[{_user}@{_d.Host}({_ctx})]# ";

	public string Start() {
		_d.Log("rmc", "login " + _user);
		return (_d.Get("", "banner") is string b ? b + "\r\n" : "") + Prompt;
	}

	// Takes the bytes received (as Latin-1 chars) and returns what the device writes back.
	public string Input(string s) {
		foreach (char c in s) Key(c);
		var r = _o.ToString();
		_o.Clear();
		return r;
	}

	void Key(char c) {
		if (_more != null) {
			_o.Append("\r        \r");
			Page(c == 'q' ? new() : _more);
		} else if (_connect != null) Target(c);
		else if (_cr && (c == '\n' || c == '\0')) _cr = false;
		else if ((_cr = c == '\r') || c == '\n') {
			var l = _line.ToString();
			_line.Clear();
			Enter(l);
		} else if (c == '\x04' && _paste) {
			if (_line.Length > 0) Key('\n');
			_paste = false;
			_o.Append(Prompt);
		} else if (c == '\b' || c == '\x7f') {
			if (_line.Length == 0) return;
			_line.Length--;
			if (!_hide) _o.Append("\b \b");
		} else if (c == '\x03') {
			_line.Clear();
			_pending = null;
			_hide = _paste = false;
			_o.Append("^C\r\n").Append(Prompt);
		} else if (c >= ' ') {
			_line.Append(c);
			if (!_hide) _o.Append(c);
		}
	}

	void Enter(string l) {
		if (_paste && l.Trim() == "" && _pending == null) return;
		_o.Append("\r\n");
		var p = _pending;
		_pending = null;
		_hide = false;
		var r = p != null ? p(l) : Run(l);
		if (r == null) return;
		if (_paste) foreach (var x in r) _o.Append(x).Append("\r\n");
		else Page(r);
	}

	// Writes one screen of output ("--More--" when paging and more is left), else the rest and the prompt.
	void Page(List<string> lines) {
		int n = _paging ? Math.Max(1, Rows - 1) : lines.Count;
		foreach (var x in lines.Take(n)) _o.Append(x).Append("\r\n");
		_more = lines.Count > n ? lines.Skip(n).ToList() : null;
		_o.Append(_more != null ? "--More--" : Prompt);
	}

	void Target(char c) {
		var esc = _d.Get("", "escape-character") ?? "ctrl-]";
		char k = esc[^1];
		if (esc.StartsWith("ctrl") ? c == (k & 31) : _esc && c == k) {
			_d.Log(_connect, "disconnected " + _user);
			_o.Append($"\r\nDisconnected from {_connect}.\r\n").Append(Prompt);
			_connect = null;
			return;
		}
		_esc = c == '\x1b';
		if (c == '\r') {
			if (_d.Get(_connect, "connect-log") != null) _d.Log(_connect, _target.ToString());
			_target.Clear();
			_o.Append("\r\n");
		} else if (c >= ' ') {
			_target.Append(c);
			_o.Append(c);
		}
	}

	List<string> Confirm(string question, Func<List<string>> action) {
		if (!_confirm) return action();
		_o.Append(question + " (y/n) ");
		_pending = a => a.Trim() is "y" or "yes" ? action() : new() { "Cancelled." };
		return null;
	}

	// Runs one command line; null means no prompt now (the command waits for more input or ends the session).
	public List<string> Run(string raw) {
		var l = raw.Trim();
		var w = l.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var cmd = string.Join(" ", w);
		if (!_quiet && _enabled && w.Length > 0 && w[0] != "show") _d.Log("rmc", $"{_user}: {cmd}");
		try {
			switch (cmd) {
				case "": return new();
				case "exit" or "logout" or "quit" when _ctx != "":
				case "end":
					_ctx = "";
					return new();
				case "exit" or "logout" or "quit":
					Closed = true;
					return null;
				case "disable":
					_enabled = false;
					_ctx = "";
					return new();
				case "enable":
					_o.Append("password: ");
					_hide = true;
					_pending = p => {
						_enabled = p == _d.EnablePassword;
						_d.Log("rmc", _enabled ? "enable " + _user : "enable failed " + _user);
						return _enabled ? new() : new() { "Bad password. Authentication failure." };
					};
					return null;
				case "set no terminal":
					_paging = false;
					return new();
				case "set no prompt":
					_confirm = false;
					return new();
			}
			if (w[0] == "show") return Show(string.Join(" ", w.Skip(1)));
			if (w[0] == "connect" && w.Length == 2 && w[1].StartsWith("com") && _d.Conf.ContainsKey(w[1])) {
				_connect = w[1];
				_d.Log(_connect, "connected " + _user);
				_o.Append($"Connected to {_connect}. Escape character is '{_d.Get("", "escape-character") ?? "ctrl-]"}'.\r\n");
				return null;
			}
			if (!_enabled) return new() { "% Permission denied" };
			switch (cmd) {
				case "write memory":
					return Confirm("Save the running configuration?", () => {
						_d.Startup = _d.Dump();
						return new() { "Configuration saved." };
					});
				case "reload":
					return Confirm("Reload the system?", () => {
						_d.Reload();
						_d.Rebooting?.Invoke();
						return new() { "Reloading..." };
					});
				case "copy running-config terminal": return _d.Dump().Append("ok").ToList();
				case "copy terminal running-config":
					_paste = true;
					_o.Append("Enter configuration commands, one per line. End with CNTL/D.\r\n");
					return null;
			}
			var m = Regex.Match(cmd, @"^copy target-config:(com\d+) terminal$");
			if (m.Success && _d.Conf.ContainsKey(m.Groups[1].Value)) return _d.TargetConfig(m.Groups[1].Value);
			if (w.Length == 3 && w[0] == "set" && w[1] == "port") {
				if (!_d.Conf.ContainsKey(w[2])) return new() { "% Invalid port" };
				_ctx = w[2];
				return new();
			}
			if (w[0] == "set") return _d.Set(_ctx, l);
		} catch (Exception e) {
			return new() { "% Error: " + e.Message };
		}
		return new() { "% Invalid command" };
	}

	List<string> Show(string what) {
		var w = what.Split(' ');
		if (what == "version") return new() { $"Hardware model      : {_d.Model}", $"MAC address         : {_d.Mac}", $"Software version    : {_d.Version}" };
		if (what == "hostname") return new() { _d.Host };
		if (what == "running-config") return _d.Dump();
		if (w[0] == "running-config" && w.Length == 2 && _d.Section(w[1]) is List<string> s) return s;
		if (w[0] == "port" && w.Length == 2 && w[1].StartsWith("eth") && _d.Conf.ContainsKey(w[1])) return _d.PortStatus(w[1]);
		if (w[0] == "target-filter" && w.Length == 2) return _d.Section("target-filter").Where(x => x.Split(' ')[2] == w[1]).ToList();
		if (w[0] == "log" && w.Length == 2 && _d.Logs.TryGetValue(w[1], out var log)) return log.Append("ok").ToList();
		return new() { "% Invalid command" };
	}
}
