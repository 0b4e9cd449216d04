/*
 * Checks core parts that need no device: string tables and their fallbacks, the Japanese tables
 * under ja-JP, how IPAddressCtrl reads its four fields, and where Win32.SendMessage runs the
 * handler. CoreEnvTests does a first start through AlEnv.Init on an empty data folder chosen
 * through XDG_CONFIG_HOME. It checks the created database, the loaded features, the splash
 * password check and an options round trip. It then restores the variable and the cultures, and
 * points AlexDB back at the fixture's database.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Container;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.RMCCommander;
using Tallelio.Alex.Resources;
using Xunit;

namespace Tallelio.Tests
{
	public class CoreTests
	{
		[Fact]
		public void StringTablesFormatAndFallBackToTheKey()
		{
			// With an argument, the entry is formatted with it.
			Assert.Equal("Loading RNEnv.exe...", ContainerEnv.Strings.GetString("Message.Main.LoadingAssembly", "RNEnv.exe"));
			StringResources alex = new StringResources("Tallelio.Alex.Resources.strings", typeof(AlexUtil).Assembly);
			Assert.Equal("OK", alex.GetString("Common.OK"));
			// A key that is missing, and a table that is missing, both return the key itself.
			Assert.Equal("No.Such.Key", alex.GetString("No.Such.Key"));
			Assert.Equal("x", new StringResources("No.Such.Table", typeof(AlexUtil).Assembly).GetString("x"));
		}

		[Fact]
		public void StringTablesAnswerInJapaneseUnderJaJP()
		{
			// The UI culture is set on the shared test thread, so it is saved here and restored in
			// finally.
			CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
			try{
				Assert.Equal("パスワードが正しくありません。", ContainerEnv.Strings.GetString("Message.Main.InvalidPassword"));
				Assert.Equal("オプション(&O)...", AlEnv.Strings.GetString("Menu.AlexOptionDialog"));
				Assert.Equal("RMCの追加(&A)...", CommanderEnv.Strings.GetString("Menu.AddRMC"));
			}
			finally{
				Thread.CurrentThread.CurrentUICulture = saved;
			}
		}

		[Fact]
		public void IPAddressCtrlReadsAnEmptyFieldAsZeroAndABadOneAsNoAddress()
		{
			Tallelio.Alex.Controls.IPAddressCtrl ctrl = new Tallelio.Alex.Controls.IPAddressCtrl();
			// The four private TextBoxes are reached through reflection; with all of them empty,
			// Address is null.
			TextBox[] fields = (TextBox[])typeof(Tallelio.Alex.Controls.IPAddressCtrl).GetField("_fields", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl);
			Assert.Null(ctrl.Address);
			// Fields left empty read as zero: "127", "0", "" and "" give 127.0.0.0.
			fields[0].Text = "127"; fields[1].Text = "0";
			Assert.Equal("127.0.0.0", ctrl.Address.ToString());
			// A value outside 0 to 255, or text that is not a number, makes the whole address
			// null.
			fields[3].Text = "256";
			Assert.Null(ctrl.Address);
			fields[3].Text = "x";
			Assert.Null(ctrl.Address);
			ctrl.Dispose();
		}

		class Target : Form
		{
			/// <summary>
			/// Records the thread that handled message 0x0402 and the wParam it carried.
			/// </summary>
			public int Thread, Msg;
			protected override void WndProc(ref Message m)
			{
				if(m.Msg == 0x0402){ Thread = System.Threading.Thread.CurrentThread.ManagedThreadId; Msg = (int)m.WParam; }
				base.WndProc(ref m);
			}
		}

		[Fact]
		public void SendMessageRunsWndProcOnTheOwningThreadBeforeReturning()
		{
			Target t = new Target();
			// Reading Handle creates the window on the test thread, which makes this thread its
			// owner.
			IntPtr h = t.Handle;
			Thread worker = new Thread(delegate() { Win32.SendMessage(h, 0x0402, (IntPtr)5, IntPtr.Zero); });
			worker.Start();
			// The test thread keeps pumping messages until the worker ends. The worker's send is
			// handled here, so the handler must record this thread's id and wParam 5.
			while(worker.IsAlive)
				Application.DoEvents();
			Assert.Equal(5, t.Msg);
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, t.Thread);
			t.Dispose();
		}
	}

	/// <summary>
	/// A first start as Entry makes it, on a data folder of its own (AlexDB is static, so it runs in
	/// the AlexDB collection and points AlexDB back at the fixture's database afterwards).
	/// </summary>
	[Collection("AlexDB")]
	public class CoreEnvTests : IAlEnvInitializeEventListener
	{
		/// <summary>
		/// Fixture injected by the AlexDB collection; its folder is restored as AlexDB's database
		/// in finally.
		/// </summary>
		AlexDBFixture _db;
		ArrayList _messages = new ArrayList();
		public CoreEnvTests(AlexDBFixture db) { _db = db; }
		/// <summary>
		/// Collects the status messages that Init reports, in order.
		/// </summary>
		public void OnNotifyStatusMessage(string message) { _messages.Add(message); }

		/// <summary>
		/// Creates an Entry without running its constructor, sets the private _globalPassword as if
		/// it had been typed, and calls the private VerifyGlobalPassword, so the check runs without
		/// any splash window.
		/// </summary>
		static bool SplashPasswordAccepted(string password)
		{
			Type entry = typeof(ContainerEnv).Assembly.GetType("Tallelio.Alex.Container.Entry");
			object e = FormatterServices.GetUninitializedObject(entry);
			entry.GetField("_globalPassword", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, password);
			return (bool)entry.GetMethod("VerifyGlobalPassword", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(e, null);
		}

		[Fact]
		public void FirstStartOnAnEmptyDataFolderThenOptionsRoundTrip()
		{
			// A new folder named from a Guid, so Init always finds an empty data folder.
			string home = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
			string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			try{
				AlEnv.Init(this);
				Assert.True(File.Exists(Path.Combine(home, "RMCCommander/rmcc.fdb")));
				Assert.Equal("Opening the database...", _messages[0]);
				Assert.Empty(AlEnv.RMCTree.Children);
				AlEnv.LoadAssembly(typeof(AlEnv).Assembly);
				AlEnv.LoadAssembly(typeof(CommanderEnv).Assembly);
				System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
				foreach(AlFeature f in AlEnv.Features)
					names.Add(f.GetType().Name);
				Assert.Contains("AlexOptionDialogCommand", names);
				Assert.Contains("RMCTreeViewFactory", names);

				// With no global password saved, an empty entry is accepted; once "pw" is saved,
				// only "pw" is accepted.
				Assert.True(SplashPasswordAccepted(""));
				AlexDBSession s = AlexDB.CreateSession();
				AlexDB.CreateAlexDAO(s).SaveGlobalPassword("pw");
				s.Close();
				Assert.False(SplashPasswordAccepted(""));
				Assert.True(SplashPasswordAccepted("pw"));

				AlEnv.LoadConfiguration();
				ContainerEnv.AttachAlOptions(AlEnv.Options);
				// Defaults on a fresh store: a 640x480 frame at the origin, with the list view
				// shown.
				Assert.Equal(new Rectangle(0, 0, 640, 480), ContainerEnv.Options.FramePosition);
				Assert.True(ContainerEnv.Options.ShowRMCListView);
				ContainerEnv.Options.FramePosition = new Rectangle(10, 20, 800, 600);
				ContainerEnv.Options.ShowRMCListView = false;
				AlEnv.Language = "Japanese";
				AlEnv.SaveState();
				// Set back to true after SaveState, so the reload must bring back false from
				// storage, not from memory.
				ContainerEnv.Options.ShowRMCListView = true;
				AlEnv.LoadConfiguration();
				Assert.Equal(new Rectangle(10, 20, 800, 600), ContainerEnv.Options.FramePosition);
				Assert.False(ContainerEnv.Options.ShowRMCListView);
				// The language is stored in lower case, and loading it switches the thread's UI
				// culture to ja-JP.
				Assert.Equal("japanese", AlEnv.Language);
				Assert.Equal("ja-JP", Thread.CurrentThread.CurrentUICulture.Name);
			}
			finally{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
				Thread.CurrentThread.CurrentUICulture = culture;
				// Cleared as well, so no later test starts in Japanese.
				CultureInfo.DefaultThreadCurrentUICulture = null;
				AlexDB.InitializeDatabase(_db.Dir);
			}
		}
	}
}
