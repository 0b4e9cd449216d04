/*
 * Tests the configuration jobs' Get and Set tasks end to end, plus the model, text-conversion and
 * script-building rules those jobs use. Run stands in for a task's window. It reads the task's
 * private target, connection parameters, script and resolver by reflection, and takes a connection
 * from the shared connection manager. It then starts a ScriptEngine whose Host forwards every
 * callback to the task's own ScriptExecutor. Each write test follows the same sequence: read into
 * fresh data, clone and edit it, run the Set task with the edited and the originally read data,
 * and read back into new data to compare. A final Set puts the device back as it was found.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;
using Tallelio.Alex.Objects;
using Tallelio.Alex.RMCCommander;
using Tallelio.Alex.RMCCommander.Commands;
using Tallelio.Alex.Scripting;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// The configuration jobs' Get/Set tasks against the stand-in device at $RMC_DEVICE, and the rules they rest on.
	/// </summary>
	[Collection("AlexDB")]
	public class ConfigJobTests
	{
		/// <summary>
		/// Runs a task's script as its window would (ScriptExecutor posting the end to the task's WndProc), pumping messages here.
		/// </summary>
		class Host : IScriptingHost
		{
			/// <summary>
			/// The executor that the task itself holds; every callback is passed on to it so the
			/// task's own status handling runs.
			/// </summary>
			public ScriptExecutor Inner;
			/// <summary>
			/// Set by the engine's end callbacks and polled by Run's loop; volatile makes each pass
			/// of that loop read the current value.
			/// </summary>
			public volatile bool Done;
			public void Proceeding(ScriptCommandResult r) { Inner.Proceeding(r); }
			/// <summary>
			/// Error, FinishedAll and Aborted end the run; Proceeding alone leaves Done false.
			/// </summary>
			public void Error(ScriptCommandResult r) { Inner.Error(r); Done = true; }
			public void FinishedAll() { Inner.FinishedAll(); Done = true; }
			public void Aborted() { Inner.Aborted(); Done = true; }
		}

		/// <summary>
		/// The device record shared by the tests in this class, created on first use through Rmc.
		/// </summary>
		static RMC _rmc;

		/// <summary>
		/// Saves a new RMC named "dev" and its SSH2 connection parameters to the database; the
		/// login account and password are both "rmc", and only the enable password varies between
		/// callers.
		/// </summary>
		static RMC Device(string enablePassword, RMCModel model = RMCModel.MP1200)
		{
			RMC rmc = new RMC();
			rmc.Name = "dev";
			rmc.Model = model;
			// Falls back to loopback when RMC_DEVICE is unset.
			rmc.IPAddress = IPAddress.Parse(Environment.GetEnvironmentVariable("RMC_DEVICE") ?? "127.0.0.1");
			AlexDBSession s = AlexDB.CreateSession();
			try {
				IAlexDAO dao = AlexDB.CreateAlexDAO(s);
				dao.SaveRMC(rmc);
				RMCConnectionParam p = new RMCConnectionParam(rmc);
				p.Address = rmc.IPAddress;
				p.Method = AlexConnectionParam.ConnectionMethod.SSH2;
				p.LoginAccount = p.Password = "rmc";
				p.EnablePassword = enablePassword;
				dao.SaveRMCConnectionParam(p);
			} finally {
				// Closed in finally, so a failing save does not leave the session open.
				s.Close();
			}
			return rmc;
		}

		/// <summary>
		/// The shared device always has the enable password "rmc"; the wrong-password test saves a
		/// device of its own instead.
		/// </summary>
		static RMC Rmc { get { return _rmc ?? (_rmc = Device("rmc")); } }

		static SyncScriptTaskWindow Run(SyncScriptTaskWindow t)
		{
			BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
			Type ty = typeof(SyncScriptTaskWindow);
			RMC rmc = (RMC)ty.GetProperty("TargetRMC", f).GetValue(t, null);
			AlConnection con = AlEnv.ConnectionManager.GetOrCreateConnection(null, rmc, (RMCConnectionParam)ty.GetProperty("ConnectionParam", f).GetValue(t, null));
			Host h = new Host();
			h.Inner = new ScriptExecutor(t, con, 0);
			// Stores the executor in the task's private field, where the task expects to find its
			// own executor.
			ty.GetField("_executor", f).SetValue(t, h.Inner);
			ScriptEngine e = new ScriptEngine(con, (AlexScript)ty.GetProperty("Script", f).GetValue(t, null));
			e.Host = h;
			e.Resolver = (ArgumentResolver)ty.GetProperty("Resolver", f).GetValue(t, null);
			e.AsyncExecute();
			// Polls every 10 ms for at most 30 s. DoEvents delivers the messages the executor
			// posts to the task, so the task's Status has been updated by the time the caller
			// reads it.
			for (DateTime end = DateTime.Now.AddSeconds(30); !h.Done && DateTime.Now < end; Thread.Sleep(10))
				Application.DoEvents();
			// A run that has not ended within 30 s fails here instead of returning a task whose
			// status is unset.
			Assert.True(h.Done);
			return t;
		}

		[Fact]
		public void BasicConfigWritesChangesAndReadsThemBack()
		{
			BasicConfigData d = new BasicConfigData();
			Assert.Equal(SyncScriptTaskWindow.TaskStatus.Finished, Run(new BasicConfigGetTask(d, Rmc)).Status);
			Assert.Equal("en-ascii", d.Language);
			// Working on a clone leaves d holding the values read, which the Set task gets as the
			// old data and which the last step writes back.
			BasicConfigData changed = (BasicConfigData)d.Clone();
			// TickCount makes the banner differ from anything an earlier run left on the device.
			changed.Banner = "hello " + Environment.TickCount;
			changed.ExecTimeout = d.ExecTimeout + 5;
			Run(new BasicConfigSetTask(changed, d, Rmc));
			BasicConfigData back = new BasicConfigData();
			Run(new BasicConfigGetTask(back, Rmc));
			Assert.Equal(changed.Banner, back.Banner);
			Assert.Equal(changed.ExecTimeout, back.ExecTimeout);
			// A field that was not edited must come back unchanged.
			Assert.Equal(d.HostName, back.HostName);
			// Restores the starting values, with back as the current state, so later tests and
			// reruns see the same device.
			Run(new BasicConfigSetTask(d, back, Rmc));
		}

		[Fact]
		public void NetworkConfigWritesDomainAndHost()
		{
			// Sized for two interfaces; only indices 0 and 1 are used.
			NetworkConfigData d = new NetworkConfigData(2);
			Run(new NetworkConfigGetTask(d, Rmc));
			Assert.Equal("3.6.1", d.SoftwareVersion);
			Assert.NotNull(d.Interfaces[0].Address);
			Assert.StartsWith("Link encap:Ethernet", d.Interfaces[0].Status);
			NetworkConfigData changed = (NetworkConfigData)d.Clone();
			changed.DomainName = "test" + Environment.TickCount + ".example";
			NetworkConfigData.HostsInfo host = new NetworkConfigData.HostsInfo();
			host.HostName = "jobhost";
			host.Address = IPAddress.Parse("192.0.2.77");
			changed.AddHostsInfo(host);
			Run(new NetworkConfigSetTask(changed, d, Rmc));
			NetworkConfigData back = new NetworkConfigData(2);
			Run(new NetworkConfigGetTask(back, Rmc));
			Assert.Equal(changed.DomainName, back.DomainName);
			Assert.True(back.ContainsHostsInfo(host));
			Assert.Equal(d.Interfaces[0].Address, back.Interfaces[0].Address);
			NetworkConfigData moved = (NetworkConfigData)back.Clone();	// the same host name at a new address
			moved.RemoveHostsInfo(host);
			// The same HostsInfo object is edited and added again, so the later ContainsHostsInfo
			// check looks for jobhost at .78.
			host.Address = IPAddress.Parse("192.0.2.78");
			moved.AddHostsInfo(host);
			Run(new NetworkConfigSetTask(moved, back, Rmc));
			back = new NetworkConfigData(2);
			Run(new NetworkConfigGetTask(back, Rmc));
			Assert.True(back.ContainsHostsInfo(host));
			// The original data is written against the latest read, undoing both the domain and
			// the hosts changes.
			Run(new NetworkConfigSetTask(d, back, Rmc));
		}

		[Fact]
		public void SerialConfigWritesSpeedAndDescription()
		{
			// Twelve serial ports, the MP1200 port count that ModelRules checks.
			SerialConfigData d = new SerialConfigData(12);
			Run(new SerialConfigGetTask(d, Rmc));
			Assert.Equal(8, d.Ports[11].CSize);
			SerialConfigData changed = (SerialConfigData)d.Clone();
			// Toggles between two speeds so the new value always differs from the one read; for
			// example, 19200 read gives 38400.
			changed.Ports[2].Speed = d.Ports[2].Speed == 19200 ? 38400 : 19200;
			changed.Ports[2].Description = "sw " + Environment.TickCount;
			changed.Ports[2].Parity = Parity.Even;
			Run(new SerialConfigSetTask(changed, d, Rmc));
			SerialConfigData back = new SerialConfigData(12);
			Run(new SerialConfigGetTask(back, Rmc));
			Assert.Equal(changed.Ports[2].Speed, back.Ports[2].Speed);
			Assert.Equal(changed.Ports[2].Description, back.Ports[2].Description);
			Assert.Equal(Parity.Even, back.Ports[2].Parity);
			// Port 3 was not edited, so its speed must survive the write.
			Assert.Equal(d.Ports[3].Speed, back.Ports[3].Speed);
			Run(new SerialConfigSetTask(d, back, Rmc));
		}

		[Fact]
		public void TargetConfigWritesLoginNameAndConnectLog()
		{
			TargetConfigData d = new TargetConfigData(12);
			Run(new TargetConfigGetTask(d, Rmc));
			Assert.Contains("cisco", d.TargetTypes.Cast<string>());
			TargetConfigData changed = (TargetConfigData)d.Clone();
			// The modulo keeps the suffix to at most three digits.
			changed.Ports[0].TargetLoginName = "admin" + Environment.TickCount % 1000;
			// Toggled so that a change is written whatever the current setting is.
			changed.Ports[0].IsConnectLogEnabled = !d.Ports[0].IsConnectLogEnabled;
			Run(new TargetConfigSetTask(changed, d, Rmc));
			TargetConfigData back = new TargetConfigData(12);
			Run(new TargetConfigGetTask(back, Rmc));
			Assert.Equal(changed.Ports[0].TargetLoginName, back.Ports[0].TargetLoginName);
			Assert.Equal(changed.Ports[0].IsConnectLogEnabled, back.Ports[0].IsConnectLogEnabled);
			Run(new TargetConfigSetTask(d, back, Rmc));
		}

		[Fact]
		public void MailAndSpyConfigWriteAndReadBack()
		{
			MailConfigData d = new MailConfigData(16);
			Run(new MailConfigGetTask(d, Rmc));
			Assert.True(d.Ports[1].MaxNumOfLine > 0);
			MailConfigData changed = (MailConfigData)d.Clone();
			changed.Ports[1].ToAddress = "ops" + Environment.TickCount % 1000 + "@example.com";
			// Toggles between 50 and 60, as for the serial speed.
			changed.Ports[1].MaxNumOfLine = d.Ports[1].MaxNumOfLine == 50 ? 60 : 50;
			Run(new MailConfigSetTask(changed, d, Rmc));
			MailConfigData mail = new MailConfigData(16);
			Run(new MailConfigGetTask(mail, Rmc));
			Assert.Equal(changed.Ports[1].ToAddress, mail.Ports[1].ToAddress);
			Assert.Equal(changed.Ports[1].MaxNumOfLine, mail.Ports[1].MaxNumOfLine);

			// The spy Get task also takes the target and mail data, so both are read first; mail
			// holds the address just written.
			TargetConfigData target = new TargetConfigData(12);
			Run(new TargetConfigGetTask(target, Rmc));
			SpyConfigData spy = new SpyConfigData();
			// The entry added below forwards serial port 2 to mail port 1.
			Run(new SpyConfigGetTask(spy, Rmc, target, mail));
			SpyConfigData.SpyEntry e = new SpyConfigData.SpyEntry();
			e.SourceType = SpyConfigData.SpyEntry.PortType.COM;
			e.SourcePortNumber = 2;
			e.DestinationType = SpyConfigData.SpyEntry.PortType.MAIL;
			e.DestinationPortNumber = 1;
			SpyConfigData added = (SpyConfigData)spy.Clone();
			added.Add(e);
			Run(new SpyConfigSetTask(added, spy, Rmc));
			SpyConfigData back = new SpyConfigData();
			Run(new SpyConfigGetTask(back, Rmc, target, mail));
			// The mail destination is reported as mail port 1's address, as set earlier in this
			// test.
			Assert.Contains(back.SpyEntries.Cast<SpyConfigData.SpyEntry>(), x => x.SourcePortString == "com2" && x.DestinationMailAddress == mail.Ports[1].ToAddress);
			// Undoes the spy change before the mail change, in the reverse order of the writes.
			Run(new SpyConfigSetTask(spy, back, Rmc));
			Run(new MailConfigSetTask(d, mail, Rmc));
		}

		[Fact]
		public void WrongEnablePasswordEndsTheTaskInError()
		{
			// A device saved with the enable password "wrong" must end the task with Error status,
			// not hang or finish.
			Assert.Equal(SyncScriptTaskWindow.TaskStatus.Error, Run(new BasicConfigGetTask(new BasicConfigData(), Device("wrong"))).Status);
		}

		/// <summary>
		/// Builds a task's script without running it and formats each command after the first four,
		/// joined by "|", so the expected strings hold only the commands that follow them.
		/// </summary>
		static string Script(SyncScriptTaskWindow t)
		{
			AlexScript s = (AlexScript)typeof(SyncScriptTaskWindow).GetProperty("Script", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t, null);
			return string.Join("|", s.Cast<ScriptCommand>().Skip(4).Select(c => c.Format(null)).ToArray());
		}

		[Fact]
		public void NetworkAddressRules()
		{
			NetworkConfigData d = new NetworkConfigData(2);
			// Every value here is set by hand; no device is read.
			d.SoftwareVersion = "3.4.0";
			d.PrimaryDNS = IPAddress.Parse("192.0.2.53");
			d.SecondaryDNS = IPAddress.Parse("192.0.2.54");
			d.DefaultGateway = IPAddress.Parse("192.0.2.1");
			d.Interfaces[0].Address = IPAddress.Parse("192.0.2.10");
			d.Interfaces[0].SubnetMask = d.Interfaces[1].SubnetMask = IPAddress.Parse("255.255.255.0");
			NetworkConfigData c = (NetworkConfigData)d.Clone();
			c.SecondaryDNS = null;
			c.Interfaces[0].Address = IPAddress.Parse("192.0.2.20");
			c.Interfaces[1].IsDHCPEnabled = true;
			c.Interfaces[1].Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_FULL_DUPLEX;
			// Only the name-server that remains is set. eth0 gets its new address with mask and
			// gateway, and eth1's switch to DHCP clears its address and sets its speed.
			Assert.Equal("set name-servers 192.0.2.53|set port eth0|set address 192.0.2.20 255.255.255.0 192.0.2.1|end"
				+ "|set port eth1|set dhcp|set no address|set speed 100 full|end", Script(new NetworkConfigSetTask(c, d, Rmc)));
			// With an MP200 target, the same change yields only the name-server line and no
			// interface commands.
			Assert.Equal("set name-servers 192.0.2.53", Script(new NetworkConfigSetTask(c, d, Device("rmc", RMCModel.MP200))));
			c.Interfaces[1].IsDHCPEnabled = false;
			c.Interfaces[0].Address = null;
			c.PrimaryDNS = null;
			// With both name-servers now null, each old one is removed by its own command. A null
			// address becomes "set no address", and eth1 with DHCP off still gets no address plus
			// its speed.
			Assert.Equal("set no name-servers 192.0.2.53|set no name-servers 192.0.2.54|set port eth0|set no address|end"
				+ "|set port eth1|set no address|set speed 100 full|end", Script(new NetworkConfigSetTask(c, d, Rmc)));
		}

		[Fact]
		public void ModelRules()
		{
			// Parsing ignores case, surrounding spaces and a trailing comma; a name outside the
			// known models gives Unknown.
			Assert.Equal(RMCModel.MP1200, AlexUtil.ParseRMCModel(" mp1200,"));
			Assert.Equal(RMCModel.Unknown, AlexUtil.ParseRMCModel("RMC900"));
			Assert.Equal(12, AlexUtil.GetRMCPortCount(RMCModel.MP1200));
			Assert.Equal(0, AlexUtil.GetRMCEtherPortCount(RMCModel.Unknown));
			Assert.Equal(2, AlexUtil.GetRMCEtherPortCount(RMCModel.MP200));
		}

		[Fact]
		public void SerialTextConversions()
		{
			Assert.Equal(Parity.Even, ComPortUtil.StringToParity("even"));
			// Unrecognised parity text maps to Unknown, which formats back as "none".
			Assert.Equal(Parity.Unknown, ComPortUtil.StringToParity("mark"));
			Assert.Equal("none", ComPortUtil.ParityToString(Parity.Unknown));
			Assert.Equal(FlowControl.Hardware, ComPortUtil.StringToFlowControl("hardware"));
			Assert.Equal("software", ComPortUtil.FlowControlToString(FlowControl.Software));
			Assert.Equal("none", ComPortUtil.FlowControlToString(FlowControl.Unknown));
			SerialConfigData d = new SerialConfigData(2);
			d.Ports[1].Description = "router";
			// The clone is deep: editing c's description leaves d's unchanged, as the last
			// assertion checks.
			SerialConfigData c = (SerialConfigData)d.Clone();
			c.Ports[1].Description = "switch";
			// Port numbers start at 1, so index 1 is port 2.
			Assert.Equal(2, c.Ports[1].PortNumber);
			Assert.Equal(UseType.DeviceConnection, c.Ports[0].UseType);
			Assert.Equal("router", d.Ports[1].Description);
		}

		[Fact]
		public void MailEncryptionText()
		{
			// Every encryption value must survive formatting and parsing. None formats as "-", and
			// unknown text throws ArgumentException.
			foreach (MailPortConstants.Encryption e in Enum.GetValues(typeof(MailPortConstants.Encryption)))
				Assert.Equal(e, MailPortUtil.StringToEncryption(MailPortUtil.EncryptionToString(e)));
			Assert.Equal("-", MailPortUtil.EncryptionToString(MailPortConstants.Encryption.None));
			Assert.Throws<ArgumentException>(() => MailPortUtil.StringToEncryption("pgp"));
		}
	}
}
