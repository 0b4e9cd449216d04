// Stand-in for the RMC device (console server), written for tests: starts one SSH2 device per --address.
// Options before the first --address apply to every device; options after an --address to that device only.
const string Usage = "usage: RmcDevice [--port 22] --address IP [--user rmc] [--password rmc] [--enable-password rmc] [--hostname myrmc]\n"
	+ "  [--model MP1200] [--mac 00:03:45:02:00:01] [--version 3.6.1] [--com N] [--eth 2] [--ml N] [--paging on|off] [--address IP ...]";
string[] known = { "port", "address", "user", "password", "enable-password", "hostname", "model", "mac", "version", "com", "eth", "ml", "paging" };
var shared = new Dictionary<string, string>();
var own = new List<Dictionary<string, string>>();
var cur = shared;
for (int i = 0; i < args.Length; i += 2) {
	var k = args[i].StartsWith("--") ? args[i][2..] : null;
	if (!known.Contains(k) || i + 1 == args.Length) {
		Console.Error.WriteLine(Usage);
		return 2;
	}
	if (k == "address") own.Add(cur = new());
	cur[k] = args[i + 1];
}
if (own.Count == 0) {
	Console.Error.WriteLine(Usage);
	return 2;
}
var key = new HostKey();
var tasks = new List<Task>();
for (int i = 0; i < own.Count; i++) {
	var o = own[i];
	Func<string, string, string> opt = (k, def) => o.GetValueOrDefault(k) ?? shared.GetValueOrDefault(k, def);
	var d = new Device(opt, i, o.GetValueOrDefault("mac") ?? Device.MacPlus(opt("mac", "00:03:45:02:00:01"), 16 * i));
	tasks.Add(Server.Serve(d, int.Parse(opt("port", "22")), key));
	Console.WriteLine($"{d.Address}:{opt("port", "22")} {d.Host} {d.Model} {d.Mac} {d.Version} user {d.User}");
}
await Task.Delay(500);
foreach (var t in tasks.Where(t => t.IsFaulted)) {
	Console.Error.WriteLine("cannot listen: " + t.Exception.InnerException.Message);
	return 1;
}
Console.WriteLine("ready");
await Task.WhenAny(tasks);
return 1;
