/*
 * Holds one RMC's per-port target settings, its software version and its list of target type
 * names, and makes deep copies of them. The constructor builds one PortInfo per port, numbered
 * from 1. The get task fills those objects and the list from the device's show output. The set
 * task compares an edited copy against the loaded instance field by field. Clone copies every port
 * and every string, so edits to a copy never reach the instance it came from, and strings left
 * untouched still compare equal by value.
 */
using System;
using System.Collections;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// RMCターゲット構成情報クラスです。
	/// </summary>
	public class TargetConfigData : ICloneable
	{
#region -- フィールド --
		 /// <summary>
		/// ポート単位のターゲット構成情報領域
		/// </summary>
		private PortInfo[] _ports = null;

		/// <summary>
		/// ソフトウエアバージョン領域
		/// </summary>
		private string _softwareVersion = null;

		/// <summary>
		/// ターゲットタイプのリスト領域
		/// </summary>
		private ArrayList _targetTypes = null;
#endregion

#region -- コンストラクタ --
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="portCount">RMCのポートの数</param>
		public TargetConfigData(int portCount)
		{
			// A portCount of zero gives an empty array and a negative one throws from the array
			// allocation; every slot is filled on the next line, so no slot is null when the
			// constructor returns.
			_ports = new PortInfo[portCount];
			// Port numbers are one-based: slot i holds port i + 1, so a 4-port unit gets ports 1
			// to 4 in slots 0 to 3. The get task relies on this when it looks a port up with
			// Ports[portNumber - 1].
			for (int i = 0; i < _ports.Length; i++) _ports[i] = new PortInfo(i + 1);
			// Starts empty; the get task appends the built-in type names chosen from the software
			// version and any user-defined types it reads.
			_targetTypes = new ArrayList();
		} // TargetConfigData(int)
#endregion

#region -- プロパティ --
		/// <summary>
		/// ポート単位のターゲット構成情報を取得します。
		/// </summary>
		public PortInfo[] Ports
		{
			// Returns the internal array itself, so callers replace or change port entries in
			// place; Clone fills the new instance's slots this way.
			get{ return _ports; }
		} // Ports

		/// <summary>
		/// RMCのソフトウェアバージョンを取得および設定します。
		/// </summary>
		public string SoftwareVersion
		{
			// Stays null until the get task parses a version line; that handler stores at most
			// five characters and pads a short value with ".0".
			get{ return _softwareVersion; }
			set{ _softwareVersion = value; }
		} // SoftwareVersion

		/// <summary>
		/// ターゲットタイプのリストを取得します。
		/// </summary>
		public ArrayList TargetTypes
		{
			// Only a getter is exposed, but the list itself is mutable and callers add to it
			// directly.
			get{ return _targetTypes; }
		} // TargetTypes
#endregion

#region -- ICloneable メンバ --
		/// <summary>
		/// クローン処理を実行します。
		/// </summary>
		/// <returns>クローンインスタンス</returns>
		public object Clone()
		{
			// Constructing with the same port count creates placeholder PortInfo objects that the
			// loop below replaces with clones, so port numbers come from the source rather than
			// from the constructor's numbering.
			TargetConfigData data = new TargetConfigData(this.Ports.Length);
			for (int i = 0; i < data.Ports.Length; i++) data.Ports[i] = (PortInfo)Ports[i].Clone();
			// string.Copy throws on null, hence the explicit check; a null version stays null in
			// the copy.
			data.SoftwareVersion = (this.SoftwareVersion == null) ? null : string.Copy(this.SoftwareVersion);
			// The foreach casts each element to string, so every entry in TargetTypes must be a
			// string or this line throws InvalidCastException.
			foreach (string type in this.TargetTypes) data.TargetTypes.Add(string.Copy(type));
			return(data);
		} // Clone()
#endregion

#region -- ポート情報クラス --
		/// <summary>
		/// ポート情報クラスです。
		/// </summary>
		public class PortInfo : ICloneable
		{
#region -- フィールド --
			/// <summary>
			/// ポートのポート番号領域
			/// </summary>
			private int _portNumber;

			/// <summary>
			/// ターゲットタイプ領域
			/// </summary>
			private string _targetType;

			/// <summary>
			/// ターゲットタイプの引数領域
			/// </summary>
			private string _targetTypeArgument;

			/// <summary>
			/// ターゲットログイン名領域
			/// </summary>
			private string _targetLoginName;

			/// <summary>
			/// ターゲットログインパスワード領域
			/// </summary>
			private string _targetLoginPassword;
			
			/// <summary>
			/// ターゲットイネーブルパスワード領域
			/// </summary>
			private string _targetEnablePassword;
			
			/// <summary>
			/// 説明領域
			/// </summary>
			private string _description;

			/// <summary>
			/// ターゲットログインパスワードブランク設定領域
			/// </summary>
			private bool _isBlankLoginPassword;

			/// <summary>
			/// ターゲットイネーブルパスワードブランク設定領域
			/// </summary>
			private bool _isBlankEnablePassword;

			/// <summary>
			/// ターゲットの生存監視有効/無効フラグ領域
			/// </summary>
			private bool _isTargetCheckEnabled;
			
			/// <summary>
			/// DSR種別のターゲット生存監視有効/無効フラグ領域
			/// </summary>
			private bool _isDSRCheckEnabled;
			
			/// <summary>
			/// ターゲットの生存監視のインターバル領域
			/// </summary>
			private int _targetCheckInterval;
			
			
			/// <summary>
			/// ターゲットのPING監視有効/無効フラグ領域
			/// </summary>
			private bool _isPingCheckEnabled;

			/// <summary>
			/// ターゲットのPING監視のターゲット領域
			/// </summary>
			private string _pingTarget;

			/// <summary>
			/// ターゲットのPING監視のインターバル領域
			/// </summary>
			private int _pingInterval;

			/// <summary>
			/// ターゲットのPINGカウント領域
			/// </summary>
			private int _pingCount;

			/// <summary>
			/// ターゲットのPING成功カウント領域
			/// </summary>
			private int _pingSuccessCount;

			/// <summary>
			/// 接続ログ取得有効/無効フラグ領域
			/// </summary>
			private bool _isConnectLogEnabled;

			/// <summary>
			/// ネットワーク情報取得時刻設定有効/無効フラグ領域
			/// </summary>
			private bool _isNetworkInfoEnabled;

			/// <summary>
			/// ネットワーク情報取得時刻設定の時の領域
			/// </summary>
			private string _networkInfoHours;

			/// <summary>
			/// ネットワーク情報取得時刻設定の分の領域
			/// </summary>
			private string _networkInfoMinutes;
#endregion
			
#region -- コンストラクタ --
			/// <summary>
			/// コンストラクタです。
			/// </summary>
			private PortInfo()
			{
			} // PortInfo()

			/// <summary>
			/// コンストラクタです。
			/// </summary>
			/// <param name="portNumber">ポート番号</param>
			public PortInfo(int portNumber)
			{
				// Strings start null, flags false and numeric settings -1. The get task overwrites
				// a field only when the matching line appears in the device output, so these
				// values remain for settings the device did not report.
				_portNumber = portNumber;
				_targetType = null;
				_targetTypeArgument = null;
				_targetLoginName = null;
				_targetLoginPassword = null;
				_targetEnablePassword = null;
				_description = null;
				_isBlankLoginPassword = false;
				_isBlankEnablePassword = false;
				_isTargetCheckEnabled = false;
				_isDSRCheckEnabled = false;
				_targetCheckInterval = -1;
				_isPingCheckEnabled = false;
				_pingTarget = null;
				// The three ping numbers move together: the get task sets all of them only from a
				// ping-check line with exactly four terms, and the set task writes all four back
				// in one command.
				_pingInterval = -1;
				_pingCount = -1;
				_pingSuccessCount = -1;
				_isConnectLogEnabled = false;
				_isNetworkInfoEnabled = false;
				// Hours and minutes are kept as text; the get task stores the two terms as they
				// appear and the set task writes them back unchanged into set network-info-time.
				_networkInfoHours = null;
				_networkInfoMinutes = null;
			} // PortInfo(int)
#endregion

#region -- プロパティ --
			/// <summary>
			/// ポート番号を取得および設定します。
			/// </summary>
			public int PortNumber
			{
				get{ return _portNumber; }
				set{ _portNumber = value; }
			} // PortNumber

			/// <summary>
			/// ターゲットタイプを取得および設定します。
			/// </summary>
			public string TargetType
			{
				get{ return _targetType; }
				set{ _targetType = value; }
			} // TargetType

			/// <summary>
			/// ターゲットタイプの引数を取得および設定します。
			/// </summary>
			public string TargetTypeArgument
			{
				get{ return _targetTypeArgument; }
				set{ _targetTypeArgument = value; }
			} // TargetTypeArgument

			/// <summary>
			/// ターゲットのログイン名を取得および設定します。
			/// </summary>
			public string TargetLoginName
			{
				get{ return _targetLoginName; }
				set{ _targetLoginName = value; }
			} // TargetLoginName

			/// <summary>
			/// ターゲットのログインパスワードを取得および設定します。
			/// </summary>
			public string TargetLoginPassword
			{
				get{ return _targetLoginPassword; }
				set{ _targetLoginPassword = value; }
			} // TargetLoginPassword

			/// <summary>
			/// ターゲットのイネーブルパスワードを取得および設定します。
			/// </summary>
			public string TargetEnablePassword
			{
				get{ return _targetEnablePassword; }
				set{ _targetEnablePassword = value; }
			} // TargetEnablePassword

			/// <summary>
			/// ポートの説明を取得および設定します。
			/// </summary>
			public string Description
			{
				get{ return _description; }
				set{ _description = value; }
			} // Description

			/// <summary>
			/// ターゲットのログインパスワードブランク設定かどうかを取得および設定します。
			/// </summary>
			public bool IsBlankLoginPassword
			{
				// Set by the get task when a set no target-login-password line appears. In the set
				// task this flag takes precedence over TargetLoginPassword and emits the
				// no-password command whatever the password text holds.
				get{ return _isBlankLoginPassword; }
				set{ _isBlankLoginPassword = value; }
			} // IsBlankLoginPassword

			/// <summary>
			/// ターゲットのイネーブルパスワードブランク設定かどうかを取得および設定します。
			/// </summary>
			public bool IsBlankEnablePassword
			{
				get{ return _isBlankEnablePassword; }
				set{ _isBlankEnablePassword = value; }
			} // IsBlankEnablePassword

			/// <summary>
			/// ターゲットの生存監視が有効かどうかを取得および設定します。
			/// </summary>
			public bool IsTargetCheckEnabled
			{
				get{ return _isTargetCheckEnabled; }
				set{ _isTargetCheckEnabled = value; }
			} // IsTargetCheckEnabled

			/// <summary>
			/// DSR種別のターゲット生存監視が有効かどうかを取得および設定します。
			/// </summary>
			public bool IsDSRCheckEnabled
			{
				// True only when the device reported a dsr target check. The set task uses it to
				// choose between the set target-check dsr N and set target-check N forms, and it
				// counts only while IsTargetCheckEnabled is true.
				get{ return _isDSRCheckEnabled; }
				set{ _isDSRCheckEnabled = value; }
			} // IsDSRCheckEnabled

			/// <summary>
			/// ターゲットの生存監視のインターバルを取得および設定します。
			/// </summary>
			public int TargetCheckInterval
			{
				get{ return _targetCheckInterval; }
				set{ _targetCheckInterval = value; }
			} // TargetCheckInterval

			/// <summary>
			/// ターゲットのPING監視が有効かどうかを取得および設定します。
			/// </summary>
			public bool IsPingCheckEnabled
			{
				get{ return _isPingCheckEnabled; }
				set{ _isPingCheckEnabled = value; }
			} // IsPingCheckEnabled

			/// <summary>
			/// ターゲットのPING監視のターゲットを取得および設定します。
			/// </summary>
			public string PingTarget
			{
				get{ return _pingTarget; }
				set{ _pingTarget = value; }
			} // PingTarget

			/// <summary>
			/// ターゲットのPING監視のインターバルを取得および設定します。
			/// </summary>
			public int PingInterval
			{
				get{ return _pingInterval; }
				set{ _pingInterval = value; }
			} // PingInterval

			/// <summary>
			/// ターゲットのPING監視のPINGカウントを取得および設定します。
			/// </summary>
			public int PingCount
			{
				get{ return _pingCount; }
				set{ _pingCount = value; }
			} // PingCount

			/// <summary>
			/// ターゲットのPING監視のPING成功カウントを取得および設定します。
			/// </summary>
			public int PingSuccessCount
			{
				get{ return _pingSuccessCount; }
				set{ _pingSuccessCount = value; }
			} // PingSuccessCount

			/// <summary>
			/// 接続ログ取得が有効かどうかを取得および設定します。
			/// </summary>
			public bool IsConnectLogEnabled
			{
				get{ return _isConnectLogEnabled; }
				set{ _isConnectLogEnabled = value; }
			} // IsConnectLogEnabled

			/// <summary>
			/// ネットワーク情報取得が有効かどうかを取得および設定します。
			/// </summary>
			public bool IsNetworkInfoEnabled
			{
				get{ return _isNetworkInfoEnabled; }
				set{ _isNetworkInfoEnabled = value; }
			} // IsNetworkInfoEnabled

			/// <summary>
			/// ネットワーク情報取得の時を取得および設定します。
			/// </summary>
			public string NetworkInfoHours
			{
				get{ return _networkInfoHours; }
				set{ _networkInfoHours = value; }
			} // NetworkInfoHours

			/// <summary>
			/// ネットワーク情報取得の分を取得および設定します。
			/// </summary>
			public string NetworkInfoMinutes
			{
				get{ return _networkInfoMinutes; }
				set{ _networkInfoMinutes = value; }
			} // NetworkInfoMinutes
#endregion

#region -- ICloneable メンバ --
			/// <summary>
			/// クローン処理を実行します。
			/// </summary>
			/// <returns>クローンインスタンス</returns>
			public object Clone()
			{
				// The parameterless private constructor leaves fields at their type defaults; each
				// field, PortNumber included, is then assigned below, so the clone matches the
				// source field for field.
				PortInfo info = new PortInfo();
				info.PortNumber = this.PortNumber;
				// Each string is copied only when non-null, because string.Copy rejects null. The
				// copies hold the same text, so the set task's != comparisons treat them as
				// unchanged.
				info.TargetType = (this.TargetType == null) ? null : string.Copy(this.TargetType);
				info.TargetTypeArgument = (this.TargetTypeArgument == null) ? null : string.Copy(this.TargetTypeArgument);
				info.TargetLoginName = (this.TargetLoginName == null) ? null : string.Copy(this.TargetLoginName);
				info.TargetLoginPassword = (this.TargetLoginPassword == null) ? null : string.Copy(this.TargetLoginPassword);
				info.TargetEnablePassword = (this.TargetEnablePassword == null) ? null : string.Copy(this.TargetEnablePassword);
				info.Description = (this.Description == null) ? null : string.Copy(this.Description);
				info.IsBlankLoginPassword = this.IsBlankLoginPassword;
				info.IsBlankEnablePassword = this.IsBlankEnablePassword;
				info.IsTargetCheckEnabled = this.IsTargetCheckEnabled;
				info.IsDSRCheckEnabled = this.IsDSRCheckEnabled;
				info.TargetCheckInterval = this.TargetCheckInterval;
				info.IsPingCheckEnabled = this.IsPingCheckEnabled;
				info.PingTarget = (this.PingTarget == null) ? null : string.Copy(this.PingTarget);
 				info.PingInterval = this.PingInterval;
				info.PingCount = this.PingCount;
				info.PingSuccessCount = this.PingSuccessCount;
				info.IsConnectLogEnabled = this.IsConnectLogEnabled;
				info.IsNetworkInfoEnabled = this.IsNetworkInfoEnabled;
				info.NetworkInfoHours = (this.NetworkInfoHours == null) ? null : string.Copy(this.NetworkInfoHours);
 				info.NetworkInfoMinutes = (this.NetworkInfoMinutes == null) ? null : string.Copy(this.NetworkInfoMinutes);
				return(info);
			} // Clone()
#endregion
		} // PortInfo
#endregion
	} // TargetConfigData
}
