using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Features;
using Tallelio.Alex.Data;
using Tallelio.Alex.Objects;
using Tallelio.Alex.RMCCommander.Commands;
using Tallelio.Guevara;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// The CSV import wizard, page by page as its Next button drives it, on a data folder of its own (this
	/// class hosts the views), against the stand-in devices at $RMC_DEVICE and $RMC_DEVICE2.
	/// </summary>
	[Collection("AlexDB")]
	public class ImportTests : IAlEnvInitializeEventListener, IAlexContainer
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		AlexDBFixture _db;
		public ImportTests(AlexDBFixture db) { _db = db; }
		public void OnNotifyStatusMessage(string message) {}
		public void AddView(ViewCreationResult r) {}
		public void ShowPane(Control c, bool show) {}
		public IEnumerable InnerControls { get { return null; } }
		public IEnumerable DockingControls { get { return null; } }
		public void AsyncShowPane(Control c, bool show) {}
		public void SetStatusBarText(string text) {}
		public void SetWindowCaption(string text) {}
		public void SetMouseCursor(Cursor cursor) {}
		public void ShowTerminalContextMenu(System.Drawing.Point pt) {}

		static void Next(RMCImportWizard w)
		{
			CancelEventArgs e = new CancelEventArgs();
			typeof(RMCImportWizard).GetMethod("wizardControl_NextClick", Private).Invoke(w, new object[] {w.WizardControl, e});
			if(!e.Cancel)
				w.WizardControl.SelectedIndex += 1;
		}

		[Fact, Trait("Category", "Device")]
		public void CsvImportAddsGoodRowsFilledFromTheirDevicesOnceByMacAndReportsTheBadRow()
		{
			string home = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
			string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
			SynchronizationContext context = SynchronizationContext.Current;
			Form frame = AlEnv.Frame;
			AlEnv.Frame = null;	// the tasks' owner; another test may have left its own, disposed
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			ArrayList boxes = new ArrayList();
			System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
			closer.Interval = 100;
			closer.Tick += delegate {
				foreach(Form f in new ArrayList(Application.OpenForms))
					if(f.GetType().Name == "MessageBoxForm") { boxes.Add(f.Text); f.Close(); }
			};
			try{
				AlEnv.Init(this);
				AlEnv.LoadAssembly(typeof(AlEnv).Assembly);
				AlEnv.LoadAssembly(typeof(RMCImportWizard).Assembly);
				AlEnv.AlexContainer = this;
				Directory.CreateDirectory(home);
				string csv = Path.Combine(home, "rmcs.csv");
				File.WriteAllText(csv, "name,address,account,password,enable-password\na," + (Environment.GetEnvironmentVariable("RMC_DEVICE") ?? "127.0.0.1")
					+ ",rmc,rmc,rmc\n\"b\"," + (Environment.GetEnvironmentVariable("RMC_DEVICE2") ?? "127.0.0.2") + ",rmc,rmc,rmc\nbad,\"10.0.0.1,rmc,rmc,rmc\n");
				closer.Start();
				for(int run=0; run<2; run++) {
					RMCImportWizard w = new RMCImportWizard();
					w.Show();
					((TextBox)typeof(RMCImportWizard).GetField("_txtCsvFile", Private).GetValue(w)).Text = csv;
					Next(w);	// to the file page
					Next(w);	// reads the file: the bad row is reported
					Next(w);	// imports the checked rows
					w.Close();
				}
				Assert.Equal(2, boxes.Count);
				ArrayList found = new ArrayList();
				AlexDBSession s = AlexDB.CreateSession();
				foreach(RMC r in AlEnv.RMCTree.Children) {
					RMCConnectionParam p = AlexDB.CreateAlexDAO(s).LoadRMCConnectionParam(r);
					found.Add(r.Name + " " + r.Model + " " + r.MAC + " " + r.SoftwareVersion + " " + p.Method + " " + p.Port);
				}
				s.Close();
				found.Sort();
				Assert.Equal(new object[] {"a MP1200 00:03:45:02:00:01 3.6.1 SSH1 22", "b MP1200 00:03:45:02:00:11 3.6.1 SSH1 22"}, found.ToArray());
			}
			finally{
				// The import's connections are closed here, on the thread that made their views.
				Hashtable open = (Hashtable)typeof(AlConnectionManager).GetField("_alConnectionToTag", Private).GetValue(AlEnv.ConnectionManager);
				foreach(AlConnection c in new ArrayList(open.Keys))
					new ConnectionCommandTarget(c.ConnectionTag.Connection).Disconnect();
				for(int i=0; i<50 && open.Count>0; i++) { Application.DoEvents(); Thread.Sleep(100); }
				AlEnv.AlexContainer = null;
				AlEnv.Frame = frame;
				closer.Dispose();
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
				Thread.CurrentThread.CurrentUICulture = culture;
				AlexDB.InitializeDatabase(_db.Dir);
				// The controls made here install a WinForms context on this thread; the next test on it would
				// hang in FbConnection.ClearAllPools, whose sync-over-async posts to that context.
				SynchronizationContext.SetSynchronizationContext(context);
			}
		}
	}
}
