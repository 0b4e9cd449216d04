using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex
{
	/// <summary>
	/// The environment hub: database, features, connections, options, images, the RMC tree, strings
	/// and the main window.
	/// </summary>
	public static class AlEnv
	{
		private static FeatureCollection _features;
		private static AlConnectionManager _connectionManager = new AlConnectionManager();
		private static AlOptions _options;
		private static AlImageList _imageList;
		private static RMCTree _rmcTree;
		private static StringResources _strings;
		private static Form _frame;
		private static IAlexContainer _alexContainer;

		/// <summary>
		/// Opens (or creates) {ApplicationData}/RMCCommander/rmcc.fdb and loads the RMC tree from it.
		/// </summary>
		public static void Init(IAlEnvInitializeEventListener l)
		{
			l.OnNotifyStatusMessage(Strings.GetString("Message.AlEnv.InitializingDatabase"));
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RMCCommander");
			Directory.CreateDirectory(path);
			AlexDB.InitializeDatabase(path);
			_features = new FeatureCollection();
			_options = new AlOptions();
			_imageList = new AlImageList();
			_rmcTree = new RMCTree();
			l.OnNotifyStatusMessage(Strings.GetString("Message.AlEnv.LoadingRMC"));
			AlexDBSession session = AlexDB.CreateSession();
			try{
				foreach(RMC rmc in AlexDB.CreateAlexDAO(session).LoadAllRMC())
					_rmcTree.AddChild(rmc);
			}
			finally{
				session.Close();
			}
		}

		public static void LoadAssembly(Assembly asm)
		{
			_features.AddFromAssembly(asm);
		}

		/// <summary>
		/// Loads the options; a stored language then decides the culture the string tables use.
		/// </summary>
		public static void LoadConfiguration()
		{
			AlexDBSession session = AlexDB.CreateSession();
			try{
				AlexDB.CreateAlexDAO(session).LoadOptions(_options);
			}
			finally{
				session.Close();
			}
			if(_options.GetOptionValue("alex.language", null) != null){
				Thread.CurrentThread.CurrentUICulture = Language == "japanese" ? new CultureInfo("ja-JP") : CultureInfo.InvariantCulture;
				// Threads of their own (the start window's, the tasks') follow the same choice.
				CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			}
		}

		public static void SaveState()
		{
			AlexDBSession session = AlexDB.CreateSession();
			try{
				AlexDB.CreateAlexDAO(session).SaveOptions(_options);
			}
			finally{
				session.Close();
			}
			_connectionManager.Clear();
		}

		public static void ReloadStringResource()
		{
			_strings = new StringResources("Tallelio.Alex.Resources.strings", typeof(AlEnv).Assembly);
		}

		public static StringResources Strings
		{
			get {
				if(_strings == null)
					ReloadStringResource();
				return _strings;
			}
		}

		/// <summary>
		/// "japanese" or "english", always lower case; until one is chosen it follows the UI culture.
		/// </summary>
		public static string Language
		{
			get {
				string def = Thread.CurrentThread.CurrentUICulture.Name.StartsWith("ja") ? "japanese" : "english";
				return _options.GetOptionValue("alex.language", def).ToLower();
			}
			set { _options.SetOption("alex.language", value.ToLower()); }
		}

		public static Form Frame
		{
			get { return _frame; }
			set { _frame = value; }
		}

		public static IAlexContainer AlexContainer
		{
			get { return _alexContainer; }
			set { _alexContainer = value; }
		}

		public static FeatureCollection Features { get { return _features; } }
		public static AlConnectionManager ConnectionManager { get { return _connectionManager; } }
		public static AlOptions Options { get { return _options; } }
		public static AlImageList ImageList { get { return _imageList; } }
		public static RMCTree RMCTree { get { return _rmcTree; } }
	}
}
