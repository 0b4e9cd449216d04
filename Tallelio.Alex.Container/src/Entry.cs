/*
 * Starts the application under a mutex named after the product, so that only one instance runs. It
 * shows a splash window on its own thread and holds startup until the user enters the global
 * password or cancels. Meanwhile the main thread loads assemblies, configuration and string
 * resources, posting progress to the splash. It then polls for the password, checks it against the
 * database, runs the main frame and saves state when the frame closes. The two threads share the
 * password, cancel and authorized flags.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.RMCCommander;



namespace Tallelio.Alex.Container
{
	internal class Entry : ISplashWindowOwner, IAlEnvInitializeEventListener
	{
		private AlFrame _frame;
		internal AlFrame Frame
		{
			get{ return _frame; }
		}

#region SplashWindow

		/// <summary>
		/// Runs on the splash thread and pumps messages every 10 ms until the main thread sets
		/// _authorized or the splash reports cancel, then disposes the window.
		/// </summary>
		public void SplashWindowThreadFunc()
		{
			_splashWindow = new SplashWindow(this);
			_splashWindow.Activated +=new EventHandler(_splashWindow_Activated);
			_splashWindow.Show();

			while(!_authorized && !_cancelled){
				Application.DoEvents();
				Thread.Sleep(10);
			}
			_splashWindow.Dispose();
			Application.DoEvents();
		}
		internal void RetryPasswordInput(){
			AlexUtil.Warning(_splashWindow, ContainerEnv.Strings.GetString("Message.Main.InvalidPassword"));
			_splashWindow.RetryPasswordInput();
		}

		/// <summary>
		/// Status messages sent before the splash is activated are dropped; Invoke marshals the
		/// call onto the splash thread, which owns the window.
		/// </summary>
		internal void SetStatusMessage(string message){
			if(_splashWindowActivated)
				_splashWindow.Invoke(new SetStatusMessageDelegate(_splashWindow.SetStatusMessage), new object[]{message});
		}
		private string _globalPassword = null;
		private bool _cancelled = false;
		private bool _authorized = false;
		private SplashWindow _splashWindow = null;
		private bool _splashWindowActivated = false;
		public delegate void SetStatusMessageDelegate(string message);

		private void _splashWindow_Activated(object sender, EventArgs e)
		{
			_splashWindowActivated = true;
		}

#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.DoEvents();
			// Mono posts every WindowsFormsSynchronizationContext to the thread that made the first one:
			// this one, not the splash window's thread, which ends after login (RMCDetector posts through it).
			new WindowsFormsSynchronizationContext();

			Mutex processControl = new Mutex(false, Application.ProductName);
			// A zero timeout returns at once; false means another process already holds the mutex.
			if(processControl.WaitOne(0, false)) {
				new Entry();
			} else {
				MessageBox.Show( "Cannot run multiple instances of RMC Commander.", "RMC Commander", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
			//http://www.microsoft.com/japan/msdn/library/ja/?url=/library/ja/cpref/html/frlrfsystemgcclassdisposetopic.aspx
			GC.KeepAlive(processControl);
			processControl.Close();
		}

		public Entry()
		{
			try{
				Thread splashWindowThread = new Thread(new ThreadStart(this.SplashWindowThreadFunc));
				splashWindowThread.Start();

				InitEnv();

				while(!_authorized){
					// Polls every 500 ms for OnNotifyPassword or OnCancelPassword to be called
					// from the splash thread.
					while(_globalPassword==null && !_cancelled){
						Application.DoEvents();
						Thread.Sleep(500);
					}
					if(_cancelled){
						return;
					}
					if(!VerifyGlobalPassword()){
						// Clearing the password makes the inner loop wait again for the next
						// entry.
						_globalPassword = null;
						// The warning and the retry touch splash controls, so they must run on the
						// splash thread.
						_splashWindow.Invoke(new MethodInvoker(RetryPasswordInput));
					}else{
						_authorized = true;
					}
				}
				// Run blocks until the frame closes, so SaveEnv runs only after a normal exit; an
				// exception skips it and is shown in a dialog instead.
				Run();
				SaveEnv();
			}
			catch(Exception x){
				MessageBox.Show(x.ToString(), "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void InitEnv()
		{
			// Only a Japanese installed UI culture is kept; any other falls back to the invariant
			// culture for both formatting and UI text.
			if(CultureInfo.InstalledUICulture.Equals( new CultureInfo("ja-JP")) ){
				Thread.CurrentThread.CurrentCulture  =CultureInfo.InstalledUICulture;
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
			}else{
				Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			}

			Tallelio.Guevara.ThemeUtil.Init();
			AlEnv.Init(this);
			// Loaded this early so the status messages below can be looked up; it is reloaded once
			// configuration is attached.
			ContainerEnv.ReloadStringResource();

			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.LoadingAssembly","RNEnv.exe"));
			AlEnv.LoadAssembly(Assembly.GetExecutingAssembly());
			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.LoadingAssembly","Tallelio.Alex.dll"));
			AlEnv.LoadAssembly(Assembly.Load("Tallelio.Alex"));
			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.LoadingAssembly","Tallelio.Alex.RMCCommander.dll"));
			AlEnv.LoadAssembly(Assembly.Load("Tallelio.Alex.RMCCommander"));
			
			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.LoadingPreferences"));
			AlEnv.LoadConfiguration();
			ContainerEnv.AttachAlOptions(AlEnv.Options);
			CommanderEnv.AttachAlOptions(AlEnv.Options);

			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.LoadingResources"));
			AlEnv.ReloadStringResource();
			ContainerEnv.ReloadStringResource();
			CommanderEnv.ReloadStringResource();
			Tallelio.Guevara.GEnv.ReloadStringResource();

			SetStatusMessage(ContainerEnv.Strings.GetString("Message.Main.InitializingWindow"));
			_frame = new AlFrame();
			AlEnv.Frame = _frame;
			AlEnv.AlexContainer = _frame;

			_frame.InitializeUI();

			SetStatusMessage("");
		}

		private bool VerifyGlobalPassword()
		{
			AlexDBSession session = null;
			try{
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				string pass = dao.LoadGlobalPassword();
				// Ordinal string equality; the session is closed in finally even when loading the
				// stored password throws.
				if(pass== _globalPassword)
					return true;
				else
					return false;
			}
			finally{
				if(session!=null)
					session.Close();
			}
		}

		private void Run()
		{
			_frame.Show();
			_frame.Activate();

			Application.Run(_frame);
		}


		private void SaveEnv()
		{
			AlEnv.SaveState();
		}


		//ISplashWindowOwner Members
		//	Called by SplashWindow to send password

		#region ISplashWindowOwner メンバ

		public void OnNotifyPassword(string password)
		{
			// Called from the splash thread; the constructor's loop picks up the new value on its
			// next poll.
			lock(this){
				_globalPassword = password;
			}
		}

		#endregion

		//	Called by SplashWindow to send 'cancelled' status

		#region ISplashWindowOwner メンバ

		public void OnCancelPassword()
		{
			lock(this){
				_cancelled = true;
			}
		}

		#endregion

		#region IAlEnvInitializeEventListener メンバ

		/// <summary>
		/// Forwards AlEnv initialization progress to the splash window.
		/// </summary>
		public void OnNotifyStatusMessage(string message)
		{
			SetStatusMessage(message);
		}

		#endregion
	}

}
