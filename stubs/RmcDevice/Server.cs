// Stand-in for the RMC device (console server), written for tests: serves one Device over SSH2
// (Microsoft.DevTunnels.Ssh) with password and keyboard-interactive login and a pty shell.
using System.Diagnostics;
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.DevTunnels.Ssh;
using Microsoft.DevTunnels.Ssh.Algorithms;
using Microsoft.DevTunnels.Ssh.Events;
using Microsoft.DevTunnels.Ssh.IO;
using Microsoft.DevTunnels.Ssh.Messages;
using Microsoft.DevTunnels.Ssh.Tcp;
using SshBuffer = Microsoft.DevTunnels.Ssh.Buffer;

// The library names the key type of its RSA host key after the signature algorithm (rsa-sha2-512); SSH.NET wants ssh-rsa.
sealed class HostKey : Rsa.KeyPair, IKeyPair {
	public HostKey() : base(2048) { }
	SshBuffer IKeyPair.GetPublicKeyBytes(string algorithmName) => GetPublicKeyBytes(Rsa.KeyAlgorithmName);
}

/// <summary>
/// Reads the columns (discarded) and the rows of an RFC 4254 window-change request; the pixel width
/// and height that follow are not read.
/// </summary>
sealed class WindowChange : ChannelRequestMessage {
	public uint Rows;
	protected override void OnRead(ref SshDataReader reader) {
		base.OnRead(ref reader);
		reader.ReadUInt32();
		Rows = reader.ReadUInt32();
	}
}

static class Server {
	public static Task Serve(Device d, int port, IKeyPair key) {
		var config = new SshSessionConfiguration();
		config.PublicKeyAlgorithms.Clear();
		config.PublicKeyAlgorithms.Add(SshAlgorithms.PublicKey.RsaWithSha512);
		var server = new SshServer(config, new TraceSource("RmcDevice")) { Credentials = new SshServerCredentials(key) };
		server.SessionAuthenticating += (_, e) => Authenticate(d, e);
		server.ChannelOpening += (_, e) => Open(d, e.Channel);
		d.Rebooting = () => Task.Delay(1000).ContinueWith(_ => {
			foreach (var s in server.Sessions.ToList()) _ = s.CloseAsync(SshDisconnectReason.ByApplication, "reload");
		});
		return server.AcceptSessionsAsync(port, IPAddress.Parse(d.Address));
	}

	static void Authenticate(Device d, SshAuthenticatingEventArgs e) {
		bool ok = (e.Username ?? d.User) == d.User;
		if (e.AuthenticationType == SshAuthenticationType.ClientPassword) ok &= e.Password == d.Password;
		else if (e.AuthenticationType != SshAuthenticationType.ClientInteractive) ok = false;
		else if (e.InfoResponse == null) {
			e.InfoRequest = new AuthenticationInfoRequestMessage(d.Host);
			e.InfoRequest.AddPrompt("Password: ", false);
			return;
		} else ok &= e.InfoResponse.Responses.FirstOrDefault() == d.Password;
		if (ok) e.AuthenticationTask = Task.FromResult(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, d.User) }, "password")));
	}

	static void Open(Device d, SshChannel ch) {
		var stream = new SshStream(ch);
		var cli = new Cli(d, d.User);
		ch.Request += (_, e) => {
			e.IsAuthorized = true;
			if (e.RequestType == ChannelRequestTypes.Terminal) cli.Rows = (int)e.Request.ConvertTo<TerminalRequestMessage>().Rows;
			else if (e.RequestType == "window-change") cli.Rows = (int)e.Request.ConvertTo<WindowChange>().Rows;
			else if (e.RequestType == ChannelRequestTypes.Shell) e.ResponseContinuation = m => { _ = Task.Run(() => Shell(d, cli, stream, ch)); return Task.CompletedTask; };
			else e.IsAuthorized = false;
		};
	}

	static async Task Shell(Device d, Cli cli, SshStream stream, SshChannel ch) {
		var buf = new byte[4096];
		try {
			string o;
			lock (d) o = cli.Start();
			while (true) {
				if (o.Length > 0) await stream.WriteAsync(Encoding.Latin1.GetBytes(o));
				int n;
				if (cli.Closed || (n = await stream.ReadAsync(buf)) == 0) break;
				lock (d) o = cli.Input(Encoding.Latin1.GetString(buf, 0, n));
			}
		} catch (Exception) { }
		lock (d) d.Log("rmc", "logout " + d.User);
		await ch.CloseAsync().ContinueWith(t => t.Exception);
	}
}
