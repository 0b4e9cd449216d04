/*
 * Drives RMC management through the application's own commands, dialogs and views, with the main
 * frame built as at startup. xunit makes one instance per test, so each test gets its own data
 * folder through XDG_CONFIG_HOME. Dispose restores that variable and points AlexDB back at the
 * fixture's database. Ui answers dialogs and message boxes with a Windows Forms timer, which ticks
 * on this thread while a command's modal loop pumps messages; message-box texts collect in _boxes
 * for counting. Tests in the Device category need the devices at RMC_DEVICE and RMC_DEVICE2; the
 * last two tests use only controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Container;
using Tallelio.Alex.Controls;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;
using Tallelio.Alex.RMCCommander;
using Tallelio.Alex.RMCCommander.Commands;
using Tallelio.Alex.RMCCommander.Views;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// RMC management through the real commands, dialogs and views, on the main window as Entry makes it, with
	/// a data folder of its own; devices at $RMC_DEVICE and $RMC_DEVICE2 (run-tests.sh starts them).
	/// </summary>
	[Collection("AlexDB")]
	public class ManagementJobTests : IAlEnvInitializeEventListener, IDisposable
	{
		static readonly string Dev1 = Environment.GetEnvironmentVariable("RMC_DEVICE") ?? "127.0.0.1";
		static readonly string Dev2 = Environment.GetEnvironmentVariable("RMC_DEVICE2") ?? "127.0.0.2";
		readonly AlexDBFixture _db;
		/// <summary>
		/// Captured before the constructor replaces the variable, so Dispose can put it back.
		/// </summary>
		readonly string _oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		readonly List<string> _boxes = new List<string>();
		public void OnNotifyStatusMessage(string message) {}

		public ManagementJobTests(AlexDBFixture db)
		{
			_db = db;
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N")));
			Start();
		}

		/// <summary>
		/// The order matters: Init, features from both assemblies, configuration, and options
		/// attached to the container and the commander. Only then is AlFrame created through its
		/// non-public constructor and registered as Frame and AlexContainer before its UI is built.
		/// </summary>
		void Start()
		{
			AlEnv.Init(this);
			AlEnv.LoadAssembly(typeof(AlEnv).Assembly);
			AlEnv.LoadAssembly(typeof(CommanderEnv).Assembly);
			AlEnv.LoadConfiguration();
			ContainerEnv.AttachAlOptions(AlEnv.Options);
			CommanderEnv.AttachAlOptions(AlEnv.Options);
			Form frame = (Form)Activator.CreateInstance(typeof(ContainerEnv).Assembly.GetType("Tallelio.Alex.Container.AlFrame"), true);
			AlEnv.Frame = frame;
			AlEnv.AlexContainer = (IAlexContainer)frame;
			frame.GetType().GetMethod("InitializeUI").Invoke(frame, null);
		}

		/// <summary>
		/// Force-disconnects every RMC so that no connection outlives the frame; Start can follow,
		/// to reload from the same data folder.
		/// </summary>
		void Stop()
		{
			foreach (RMC r in AlEnv.RMCTree.Children)
				new ForceDisconnectCommand().Exec(new AlexObject[] {r}, null);
			AlEnv.Frame.Dispose();
		}

		public void Dispose()
		{
			Stop();
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldHome);
			AlexDB.InitializeDatabase(_db.Dir);
		}

		/// <summary>
		/// Looks only at fields declared on the runtime type of o; private fields of base classes
		/// are not found.
		/// </summary>
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// Runs act while a timer answers what opens: message boxes (text kept, button answer or OK) and, once
		/// each, dialogs of the given type handed to fill.
		/// </summary>
		void Ui(Action act, Action<Form> fill = null, string answer = "Yes", Type dialog = null)
		{
			// Each form is handled once, since the timer ticks every 100 ms for as long as a form
			// stays open.
			ArrayList seen = new ArrayList();
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += delegate {
				// A copy of OpenForms, since answering a form can close it while the list is being
				// walked.
				foreach (Form f in new ArrayList(Application.OpenForms)) {
					if (seen.Contains(f) || !f.Visible)
						continue;
					// A form is taken as a message box when it has a private msgbox_text field.
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text != null) {
						seen.Add(f);
						_boxes.Add((string)text.GetValue(f));
						// Clicks the button named by answer, or else OK; First throws if the box
						// has neither.
						Button b = f.Controls.OfType<Button>().First(c => c.Text == answer || c.Text == "OK");
						// BeginInvoke makes the click run from the form's own loop after the tick
						// has returned.
						f.BeginInvoke((MethodInvoker)b.PerformClick);
					} else if (fill != null && f.GetType() == dialog) {
						seen.Add(f);
						f.BeginInvoke((MethodInvoker)delegate { fill(f); });
					}
				}
			};
			t.Start();
			try {
				// act runs on this thread, and the modal loops it opens deliver the timer ticks.
				act();
			} finally {
				// The timer is disposed even when act throws, so it cannot answer forms in a later
				// step.
				t.Dispose();
			}
		}

		/// <summary>
		/// Fills the Add dialog with the address, the name and the passphrase and enable password
		/// "rmc", then presses OK. If the dialog is still visible after OK, its check has refused
		/// the input, so Cancel is pressed and the command returns Cancelled.
		/// </summary>
		CommandResult Add(string ip, string name)
		{
			CommandResult r = CommandResult.Failed;
			Ui(() => r = new AddRMCCommand().Exec(new AlexObject[] {AlEnv.RMCTree}, "add-rmc"), f => {
				Field<IPAddressCtrl>(f, "_ipAddress").Address = IPAddress.Parse(ip);
				Field<TextBox>(f, "_txtHostName").Text = name;
				Field<TextBox>(f, "_txtPassphrase").Text = "rmc";
				Field<TextBox>(f, "_txtEnablePassword").Text = "rmc";
				Field<Button>(f, "_btnOK").PerformClick();
				if (f.Visible)
					Field<Button>(f, "_btnCancel").PerformClick();
			}, "Yes", typeof(AddRMCDialog));
			return r;
		}

		static RMC Find(string ip)
		{
			// Single throws unless exactly one RMC in the tree has that address.
			return AlEnv.RMCTree.Children.Cast<RMC>().Single(r => r.IPAddress.ToString() == ip);
		}

		void Multicast(string text, params RMC[] targets)
		{
			// Enters text as the multicast body and presses OK; the command must succeed.
			Ui(() => Assert.Equal(CommandResult.Succeeded, new MulticastCommand().Exec(targets, null)), f => {
				((MulticastCommandDialog)f).CommandBody = text;
				Field<Button>(f, "_okButton").PerformClick();
			}, "Yes", typeof(MulticastCommandDialog));
		}

		CommandResult Run(AlCommand c, RMC target, string answer = "Yes")
		{
			CommandResult r = CommandResult.Failed;
			// Nothing is filled in: only message boxes are answered, with answer.
			Ui(() => r = c.Exec(new AlexObject[] {target}, null), null, answer);
			return r;
		}

		static string View(AlViewFactory factory, AlexObject target, string id)
		{
			// Fails unless the view is created, and the cast fails unless the view is an
			// RMCTextView.
			ViewCreationResult v = factory.CreateView(target, id);
			Assert.Equal(CommandResult.Succeeded, v.result);
			return ((RMCTextView)v.view).Text;
		}

		[Fact]
		[Trait("Category", "Device")]
		public void AddMulticastUpdateInfoAndDelete()
		{
			Assert.Equal(CommandResult.Succeeded, Add(Dev1, ""));
			Assert.Equal(CommandResult.Succeeded, Add(Dev2, "second"));
			RMC a = Find(Dev1), b = Find(Dev2);
			// An empty name makes the address the RMC's name.
			Assert.Equal(Dev1, a.Name);
			foreach (RMC r in new[] {a, b}) {
				Assert.Equal(RMCModel.MP1200, r.Model);
				Assert.StartsWith("000345", r.MAC.HexString);
				Assert.Equal("3.6.1", r.SoftwareVersion);
				Assert.Equal("MP1200", r.HardwareVersion);
				Assert.Equal(12, r.Ports.Length);
			}
			Assert.NotEqual(a.MAC.HexString, b.MAC.HexString);
			// the address as default name, and a used name, are refused by the dialog's own check
			Assert.Equal(CommandResult.Cancelled, Add(Dev1, ""));
			Assert.Equal(CommandResult.Cancelled, Add(Dev2, "second"));
			Assert.Equal(2, _boxes.Count);
			Assert.Equal(2, AlEnv.RMCTree.Children.Cast<object>().Count());

			string banner = "mc" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Multicast("set banner " + banner + "\r\n\r\n", a, b);
			foreach (RMC r in new[] {a, b})
				Assert.Contains("set banner " + banner, View(new RunningConfigViewFactory(), r, "running-config-view"));

			// Setting the hostname to lab1.example gives the name "lab1"; a later change to myrmc
			// leaves the name at "lab1".
			Multicast("set hostname lab1.example", a);
			Assert.Equal(CommandResult.Succeeded, Run(new UpdateRMCInfoCommand(), a));
			Assert.Equal("lab1", a.Name);
			Multicast("set hostname myrmc", a);
			Assert.Equal(CommandResult.Succeeded, Run(new UpdateRMCInfoCommand(), a));
			Assert.Equal("lab1", a.Name);

			// Answering No still counts as Succeeded but keeps both RMCs; answering Yes then
			// deletes b.
			Assert.Equal(CommandResult.Succeeded, Run(new RMCDeleteCommand(), b, "No"));
			Assert.Equal(2, AlEnv.RMCTree.Children.Cast<object>().Count());
			Assert.Equal(CommandResult.Succeeded, Run(new RMCDeleteCommand(), b));
			// a rename in the tree (F2) is kept over a restart
			Control tree = Field<Control>(Field<object>(AlEnv.Features.GetFeature(typeof(RMCTreeViewFactory)), "_view"), "_treeView");
			object node = ((Crownwood.DotNetMagic.Controls.TreeControl)tree).Nodes[0].Nodes[0];
			object edit = Activator.CreateInstance(typeof(Crownwood.DotNetMagic.Controls.LabelEditEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] {node, "renamed"}, null);
			// A LabelEditEventArgs built through its non-public constructor is passed to the
			// private AfterLabelEdit handler, as if "renamed" had been typed into the tree.
			tree.Parent.GetType().GetMethod("_treeView_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree.Parent, new object[] {tree, edit});
			Stop();
			// Restarting in the same data folder means the name is read back from storage.
			Start();
			Assert.Equal("renamed", Find(Dev1).Name);
			Assert.Single(AlEnv.RMCTree.Children);
		}

		[Fact]
		[Trait("Category", "Device")]
		public void ConnectionSettingsWrongPasswordForceDisconnectAndLogs()
		{
			Assert.Equal(CommandResult.Succeeded, Add(Dev1, "cs"));
			RMC a = Find(Dev1);
			// Adding leaves a connection open; ForceDisconnect drops it.
			Assert.NotNull(AlEnv.ConnectionManager.GetConnection(a));
			Assert.Equal(CommandResult.Succeeded, Run(new ForceDisconnectCommand(), a));
			Assert.Null(AlEnv.ConnectionManager.GetConnection(a));

			// Saves the wrong passphrase first and tries an update with it, then saves the right
			// one.
			foreach (string pass in new[] {"wrong", "rmc"}) {
				Ui(() => new ConnectionSettingCommand().Exec(new AlexObject[] {a}, null), f => {
					Field<TextBox>(f, "_txtPassphrase").Text = pass;
					Field<CheckBox>(f, "_chkExecShowVersion").Checked = true;
					Field<Button>(f, "_btnOK").PerformClick();
				}, "Yes", typeof(ConnectionSettingDialog));
				Assert.Equal(pass, CommanderUtil.GetRMCConnectionParam(a).Password);
				if (pass == "wrong")
					Run(new UpdateRMCInfoCommand(), a);
			}
			// the failed login asked whether to keep the settings, and the update was confirmed and then reported as failed
			Assert.Equal(3, _boxes.Count);
			Assert.NotNull(AlEnv.ConnectionManager.GetConnection(a));

			Assert.Contains("login rmc", View(new RMCLogViewFactory(), a, "rmc"));
			// The port log view only has to open; View asserts that it was created.
			View(new ComPortLogViewFactory(), a.Ports[0], "comport-show-log");
			Assert.NotEmpty(View(new TargetDeviceConfigViewFactory(), a.Ports[0], "comport-show-target-device-config"));
			StatusInfoGetTask status = new StatusInfoGetTask(0, a);
			// The status task is shown modally and must close with OK, holding interface status
			// text.
			Assert.Equal(DialogResult.OK, status.ShowDialog(AlEnv.Frame));
			Assert.Contains("HWaddr", status.StatusInfo);
		}

		[Fact]
		[Trait("Category", "Device")]
		public void MulticastGoesOnPastAnRMCThatCannotBeReached()
		{
			// nothing listens on this loopback address, so its connection fails
			Assert.Equal(CommandResult.Succeeded, Add("127.0.0.9", "gone"));
			Assert.Equal(CommandResult.Succeeded, Add(Dev1, "up"));
			string banner = "g" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A 60-second timer, started once OK is pressed, closes the multicast dialog if it is
			// still open, so an address that cannot be reached cannot stall the test forever.
			Timer limit = new Timer();
			limit.Interval = 60000;
			Ui(() => Assert.Equal(CommandResult.Succeeded, new MulticastCommand().Exec(new AlexObject[] {Find("127.0.0.9"), Find(Dev1)}, null)), f => {
				((MulticastCommandDialog)f).CommandBody = "set banner " + banner;
				Field<Button>(f, "_okButton").PerformClick();
				limit.Tick += delegate { limit.Stop(); f.Close(); };
				limit.Start();
			}, "Yes", typeof(MulticastCommandDialog));
			limit.Dispose();
			// The reachable RMC still received the banner.
			Assert.Contains("set banner " + banner, View(new RunningConfigViewFactory(), Find(Dev1), "running-config-view"));
		}

		[Fact]
		[Trait("Category", "Device")]
		public void WriteMemoryThenReloadRestoresTheSavedCopy()
		{
			Assert.Equal(CommandResult.Succeeded, Add(Dev2, "wm"));
			RMC a = Find(Dev2);
			string kept = "k" + Guid.NewGuid().ToString("N").Substring(0, 8), lost = "l" + kept;
			Multicast("set banner " + kept, a);
			// Saves the configuration holding kept; the later banner lost is only in the running
			// configuration.
			Assert.Equal(CommandResult.Succeeded, Run(new WriteMemoryCommand(), a));
			Multicast("set banner " + lost, a);
			// After the reload, the running configuration shows kept, and lost is gone.
			Assert.Equal(CommandResult.Succeeded, Run(new ReloadCommand(), a));
			string config = View(new RunningConfigViewFactory(), a, "running-config-view");
			Assert.Contains("set banner " + kept, config);
			Assert.DoesNotContain(lost, config);
		}

		[Fact]
		public void ColumnEditorAndColumnSets()
		{
			RMCColumnSet set = new RMCColumnSet();
			// By default the set shows Model and Address; the editor lists Model, Address, Version
			// and MAC.
			set.Init();
			set.FindColumn(RMCProperty.Address).Width = 80;
			ColumnEditor ed = new ColumnEditor();
			ed.EnumType = typeof(RMCProperty);
			ed.ColumnSet = set;
			ed.Show();
			ListView lv = Field<ListView>(ed, "_listView");
			Assert.Equal(new[] {"Model", "Address", "Version", "MAC"}, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
			// Unchecks Model, checks MAC, and moves MAC up one place.
			lv.Items[0].Checked = false;
			lv.Items[3].Checked = true;
			lv.Items[3].Selected = true;
			Field<Button>(ed, "_upButton").PerformClick();
			Field<Button>(ed, "_okButton").PerformClick();
			AlColumnSet got = ed.ColumnSet;
			// The result holds Address at its 80 width and MAC at the default 120, while the
			// original set is unchanged, so the editor works on a copy.
			Assert.Equal(new Enum[] {RMCProperty.Address, RMCProperty.MAC}, got.Targets);
			Assert.Equal(new[] {80, 120}, got.Columns.Cast<AlColumn>().Select(c => c.Width));
			Assert.Equal(new Enum[] {RMCProperty.Model, RMCProperty.Address}, set.Targets);
			ed.Dispose();

			SerialPortColumnSet ports = new SerialPortColumnSet();
			ports.Init();
			// Clone is deep: a width changed on the copy leaves the original at 120. StopBits is
			// not in the default five columns.
			SerialPortColumnSet copy = (SerialPortColumnSet)ports.Clone();
			copy.FindColumn(SerialPortProperty.Parity).Width = 10;
			Assert.Equal(120, ports.FindColumn(SerialPortProperty.Parity).Width);
			Assert.Equal(5, copy.Count);
			Assert.Null(ports.FindColumn(SerialPortProperty.StopBits));
		}

		[Fact]
		public void RMCListSortsByTheClickedColumnAndFlips()
		{
			string[,] rows = {{"b", "10.0.0.1", "MP200"}, {"a", "9.0.0.2", "MP1200"}, {"c", "9.0.0.10", "MP200"}};
			for (int i = 0; i < 3; i++) {
				RMC r = new RMC();
				r.Name = rows[i, 0];
				r.IPAddress = IPAddress.Parse(rows[i, 1]);
				r.Model = (RMCModel)Enum.Parse(typeof(RMCModel), rows[i, 2]);
				// The last digit of each MAC is the row index, so every MAC is different.
				r.MAC = new MACAddress("00:03:45:00:00:0" + i);
				AlEnv.RMCTree.AddChild(r);
			}
			RMCListView view = new RMCListView();
			// CreateControl builds and fills the list without showing it.
			view.CreateControl();
			ListView lv = Field<ListView>(view, "_listView");
			Func<int, string> click = col => {
				// Calls the private header-click handler directly, as if the column had been
				// clicked, and returns the names in list order.
				view.GetType().GetMethod("_listView_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] {lv, new ColumnClickEventArgs(col)});
				return string.Concat(lv.Items.Cast<ListViewItem>().Select(i => i.Text));
			};
			// Column 2 is the model: a, the MP1200, comes first, and a second click on the same
			// column reverses the order.
			Assert.Equal("acb", click(2));
			Assert.Equal("bca", click(2));
			Assert.Equal("bca", click(1));
			// Column 0 is the name: a, b, c, then reversed on the next click.
			Assert.Equal("abc", click(0));
			Assert.Equal("cba", click(0));
		}
	}
}
