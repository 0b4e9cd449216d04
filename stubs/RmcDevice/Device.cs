// Stand-in for the RMC device (console server), written for tests: the state of one device
// (running config per context, saved copy, logs) and the config sections that the show commands print.
using System.Globalization;
using System.Text.RegularExpressions;

sealed class Device {
	// Each key: name, '!' = print "set no <name>" when unset, '*' = many entries; then the regex its value must match
	// (no regex = a flag without value). Lines print in this order.
	static readonly (string Name, string Kind, string[] Keys)[] Sections = {
		("system", "", new[] { "banner! .+", "lang (en-ascii|ja-euc|ja-sjis)", @"escape-character (ctrl|esc)-\S", @"exec-timeout! \d+", "ssh-protocol (ssh1|ssh2|ssh1 ssh2)",
			"ssh-authentication (password|public-key|password public-key)", @"user-target-type* \S+", @"spy* \S+ (tfl\d+ )?\S+" }),
		("ip", "", new[] { @"hostname [A-Za-z0-9_.-]+", @"domain-name \S+", @"name-servers [\d.]+( [\d.]+)?", @"ntp-server \S+", @"snmp-community \S+", @"snmp-traps \S+ \S+", @"hosts* \S+ [\d.]+" }),
		("ether", "eth", new[] { "dhcp!", @"address \d+\.\d+\.\d+\.\d+ \d+\.\d+\.\d+\.\d+( \d+\.\d+\.\d+\.\d+)?", "speed (auto|10 half|10 full|100 half|100 full)" }),
		("serial", "com", new[] { "description! .+", @"speed \d+", "csize [78]", "parity (none|odd|even)", "flowcontrol (none|software|hardware)", "stopbits [12]", "exec", "modem",
			@"target-type \S+( \S+)?", @"target-login-name! \S+", "target-login-password! .+", "target-enable-password! .+", @"target-check! (dsr )?\d+",
			@"target-ping-check! \S+ \d+ \d+ \d+", "connect-log!", @"network-info-time! [\d,]+ [\d,]+" }),
		("mailport", "ml", new[] { @"mailto! \S+", @"errors-to! \S+", @"max-nmr-of-chars \d+", @"max-nmr-of-lines \d+", @"inactivity-timer \d+", "mail-encryption! (res)?" }),
		("mail", "", new[] { "mail-service!", "mail-certification!", @"mail-relayhost! \S+" }),
		("target-filter", "", new[] { @"target-filter* \S+ \S+ .+" }),
	};
	static readonly string[] FilterTypes = { "cisco", "extreme", "fitelnet", "foundry", "ip8800", "juniper", "netscreen", "solaris", "windows", "yamaha-rt" };

	public readonly string Address, User, Password, EnablePassword, Model, Mac, Version;
	public readonly bool Paging;
	public readonly Dictionary<string, List<(string K, string V)>> Conf = new();
	public readonly Dictionary<string, List<string>> Logs = new() { ["rmc"] = new(), ["mail"] = new() };
	public List<string> Startup;
	public Action Rebooting;
	readonly string _host;

	public Device(Func<string, string, string> opt, int index, string mac) {
		Address = opt("address", null); User = opt("user", "rmc"); Password = opt("password", "rmc"); EnablePassword = opt("enable-password", "rmc");
		_host = opt("hostname", "myrmc"); Model = opt("model", "MP1200"); Mac = mac; Version = opt("version", "3.6.1"); Paging = opt("paging", "on") == "on";
		var (com, ml) = Model switch { "MP200" => (2, 8), "SX2400" => (24, 16), "SX3200" => (32, 16), "SX4800" => (48, 16), _ => (12, 16) };
		var ports = new[] { ("eth", 0, int.Parse(opt("eth", "2"))), ("com", 1, int.Parse(opt("com", com.ToString()))), ("ml", 0, int.Parse(opt("ml", ml.ToString()))) };
		Conf[""] = new();
		foreach (var (kind, first, n) in ports) for (int i = first; i < first + n; i++) Conf[kind + i] = new();
		foreach (var p in Conf.Keys) if (p.StartsWith("com")) Logs[p] = new();
		// Factory defaults, applied as commands and kept as the saved copy.
		var t = new List<string> { $"set hostname {_host}", "set lang en-ascii", "set escape-character ctrl-]", "set ssh-protocol ssh2", "set ssh-authentication password",
			"set domain-name example.com", "set name-servers 192.0.2.53" };
		foreach (var p in Conf.Keys.Skip(1)) t.AddRange(new[] { "set port " + p }.Concat(p == "eth0" ? new[] { $"set address 192.0.2.{10 + index} 255.255.255.0 192.0.2.1", "set speed auto" }
			: p.StartsWith("eth") ? new[] { "set dhcp", "set speed auto" } : p.StartsWith("com")
			? new[] { "set speed 9600", "set csize 8", "set parity none", "set flowcontrol none", "set stopbits 1", "set target-type custom" }
			: new[] { "set max-nmr-of-chars 1000", "set max-nmr-of-lines 100", "set inactivity-timer 10" }).Append("end"));
		foreach (var f in FilterTypes) t.AddRange(new[] { $"set target-filter {f} tfl1 .*error.*", $"set target-filter {f} tfl2 .*down.*" });
		Startup = t;
		Reload();
	}

	public string Host => Get("", "hostname") ?? _host;

	public string Get(string ctx, string key) => Conf[ctx].FirstOrDefault(e => e.K == key).V;

	public void Log(string src, string text) => Logs[src].Add(DateTime.Now.ToString("MMM dd HH:mm:ss ", CultureInfo.InvariantCulture) + text);

	public void Reload() {
		foreach (var c in Conf.Values) c.Clear();
		var cli = new Cli(this, User, true);
		foreach (var l in Startup) cli.Run(l);
	}

	static string Kind(string ctx) => ctx.TrimEnd("0123456789".ToCharArray());

	static (string Name, char Flag, string Re) Spec(string s) {
		var m = Regex.Match(s, @"^([\w-]+)([!*]?)(?: (.*))?$");
		return (m.Groups[1].Value, m.Groups[2].Value.FirstOrDefault(), m.Groups[3].Success ? m.Groups[3].Value : "");
	}

	// Entries that "set no <key> <args>" removes: spy by source and destination, hosts by name, filters by type and name.
	static string Id(string key, string a) {
		var t = a.Split(' ');
		return key == "spy" ? t[0] + " " + t[^1] : key == "hosts" ? t[0] : key == "target-filter" ? string.Join(" ", t.Take(2)) : a;
	}

	public List<string> Set(string ctx, string line) {
		var m = Regex.Match(line, @"^set( no)? (\S+) ?(.*)$");
		bool no = m.Groups[1].Success;
		string key = m.Groups[2].Value, a = m.Groups[3].Value.Trim();
		var spec = Sections.Where(s => s.Kind == Kind(ctx)).SelectMany(s => s.Keys).Select(Spec).FirstOrDefault(s => s.Name == key);
		if (spec.Name == null) return new() { "% Invalid command" };
		if (!no && !Regex.IsMatch(a, "^(" + spec.Re + ")$")) return new() { "% Invalid parameter" };
		var list = Conf[ctx];
		if (no && key == "name-servers" && a != "") {
			var rest = string.Join(" ", (Get(ctx, key) ?? "").Split(' ').Where(x => x != a && x != ""));
			list.RemoveAll(e => e.K == key);
			if (rest != "") list.Add((key, rest));
			return new();
		}
		if (!no && key == "exec-timeout" && int.Parse(a) == 0) no = true;
		if (!no && key == "address") list.RemoveAll(e => e.K == "dhcp");
		if (key == "mail-service") Log("mail", no ? "mail service stopped" : "mail service started");
		list.RemoveAll(e => e.K == key && (spec.Flag != '*' || a == "" || Id(key, e.V) == Id(key, a)));
		if (!no) list.Add((key, a));
		return new();
	}

	public List<string> Section(string name) {
		var (_, kind, keys) = Sections.FirstOrDefault(s => s.Name == name);
		if (keys == null) return null;
		if (kind == "") return Lines("", keys);
		return Conf.Keys.Where(p => p != "" && Kind(p) == kind).SelectMany(p => Lines(p, keys).Prepend("set port " + p).Append("end")).ToList();
	}

	List<string> Lines(string ctx, string[] keys) {
		var r = new List<string>();
		foreach (var (name, flag, _) in keys.Select(Spec)) {
			var vals = Conf[ctx].Where(e => e.K == name).ToList();
			if (vals.Count == 0 && flag == '!') r.Add("set no " + name);
			r.AddRange(vals.Select(e => "set " + name + (e.V == "" ? "" : " " + e.V)));
		}
		return r;
	}

	public List<string> Dump() => Sections.SelectMany(s => Section(s.Name)).ToList();

	public List<string> PortStatus(string p) {
		var a = Get(p, "address")?.Split(' ');
		var r = new List<string> { $"{p,-10}Link encap:Ethernet  HWaddr {MacPlus(Mac, int.Parse(p[3..]))}" };
		if (a != null) r.Add($"          inet addr:{a[0]}  Bcast:{Broadcast(a[0], a[1])}  Mask:{a[1]}");
		r.AddRange(new[] { "          UP BROADCAST RUNNING MULTICAST  MTU:1500  Metric:1", "" });
		var gw = Get("eth0", "address")?.Split(' ');
		if (gw?.Length == 3) r.Add("default gateway: " + gw[2]);
		if (Get("", "domain-name") is string dn) r.Add("domain name: " + dn);
		return r;
	}

	public List<string> TargetConfig(string p) => new() {
		$"! configuration of the target on {p} (target-type {Get(p, "target-type") ?? "none"})", "hostname " + (Get(p, "description") ?? "target-" + p), "end", "ok" };

	static string Broadcast(string ip, string mask) => string.Join(".", ip.Split('.').Zip(mask.Split('.'), (i, m) => int.Parse(i) | ~int.Parse(m) & 255));

	public static string MacPlus(string mac, int n) {
		var v = Convert.ToUInt64(mac.Replace(":", ""), 16) + (ulong)n;
		return string.Join(":", Enumerable.Range(0, 6).Select(i => (v >> (40 - 8 * i) & 255).ToString("X2")));
	}
}
