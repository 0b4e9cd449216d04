/*
 * Sets up a local Firebird database file and hands out open connections wrapped in sessions.
 * InitializeDatabase must run first: it fixes the static file path and connection string that
 * every later connection, session and DAO uses. It then either creates the file and runs the DDL
 * list in order, or opens the existing file and upgrades its schema step by step from the stored
 * version. EncryptString and DecryptString wrap AlexCrypto with one static key, and the upgrade
 * also uses them to rewrite credential columns. AlexDBSession pairs one connection with at most
 * one open transaction.
 */
using System;
using System.ComponentModel;
using System.IO;
using Tallelio.Alex.Cryptography;
using FirebirdSql.Data.FirebirdClient;
using System.Data;

namespace Tallelio.Alex.Data
{
	/// <summary>
	/// AlexDB は Alex 情報 DB 制御用クラスです。
	/// </summary>
	public sealed class AlexDB
	{
		
/// <summary>
/// The DDL constants below run in the order listed in ddlSql. rmc, rmc_serial_port, rmc_ether_port
/// and alex_option each get a *_seq generator for their id, while rmc_model, rmc_connection_param
/// and rmc_tree_state have none.
/// </summary>
private const string rmcTableSql = "\r\nCREATE TABLE rmc (\r\n    rmc_sys_id  INTEGER  NOT NULL,\r\n    rmc_id  CHAR(12)  CHARACTER SET ISO8859_1  NOT NULL,\r\n    rmc_name  VARCHAR(255),\r\n    ip  VARCHAR(15),\r\n    rmc_model_id  INTEGER  NOT NULL,\r\n    software_version  VARCHAR(50),\r\n    hardware_version  VARCHAR(50),\r\n    updated_time  TIMESTAMP  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        rmc_sys_id\r\n    )\r\n\r\n);\r\n";
private const string rmc_sys_id_seqSequenceSql = "CREATE GENERATOR rmc_sys_id_seq;";
private const string rmc_modelTableSql = "\r\nCREATE TABLE rmc_model (\r\n    rmc_model_id  INTEGER  NOT NULL,\r\n    rmc_model_name  VARCHAR(100)  NOT NULL,\r\n    serial_port_count  INTEGER  NOT NULL,\r\n    ether_port_count  INTEGER  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        rmc_model_id\r\n    )\r\n\r\n);\r\n";
private const string rmc_serial_portTableSql = "\r\nCREATE TABLE rmc_serial_port (\r\n    rmc_serial_port_id  INTEGER  NOT NULL,\r\n    rmc_sys_id  INTEGER  NOT NULL,\r\n    port  INTEGER  NOT NULL,\r\n    status  INTEGER  NOT NULL,\r\n    device_id  INTEGER,\r\n    description  VARCHAR(255),\r\n    target_type  VARCHAR(20),\r\n    speed  INTEGER,\r\n    parity  INTEGER,\r\n    flow_control  INTEGER,\r\n    stop_bit  INTEGER,\r\n    csize  INTEGER,\r\n    use_type  INTEGER,\r\n\r\n    PRIMARY KEY (\r\n        rmc_serial_port_id\r\n    )\r\n\r\n);\r\n";
private const string rmc_serial_port_id_seqSequenceSql = "CREATE GENERATOR rmc_serial_port_id_seq;";
private const string rmc_ether_portTableSql = "\r\nCREATE TABLE rmc_ether_port (\r\n    rmc_ether_port_id  INTEGER  NOT NULL,\r\n    rmc_sys_id  INTEGER  NOT NULL,\r\n    port  INTEGER  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        rmc_ether_port_id\r\n    )\r\n\r\n);\r\n";
private const string rmc_ether_port_id_seqSequenceSql = "CREATE GENERATOR rmc_ether_port_id_seq;";
/// <summary>
/// The v2-to-v3 upgrade replaces login_account, login_password and enable_password of existing rows
/// with their EncryptString form.
/// </summary>
private const string rmc_connection_paramTableSql = "\r\nCREATE TABLE rmc_connection_param (\r\n    rmc_sys_id  INTEGER  NOT NULL,\r\n    authtype  VARCHAR(20)  NOT NULL,\r\n    ip  VARCHAR(15)  NOT NULL,\r\n    hostname  VARCHAR(255),\r\n    method  VARCHAR(20)  NOT NULL,\r\n    login_account  VARCHAR(100)  NOT NULL,\r\n    login_password  VARCHAR(100)  NOT NULL,\r\n    enable_password  VARCHAR(100)  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        rmc_sys_id\r\n    )\r\n\r\n);\r\n";
private const string rmc_tree_stateTableSql = "\r\nCREATE TABLE rmc_tree_state (\r\n    rmc_sys_id  INTEGER  NOT NULL,\r\n    expanded  SMALLINT  NOT NULL,\r\n    node_position  INTEGER  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        rmc_sys_id\r\n    )\r\n\r\n);\r\n";
private const string alex_optionTableSql = "\r\nCREATE TABLE alex_option (\r\n    alex_option_id  INTEGER  NOT NULL,\r\n    option_name  VARCHAR(200)  NOT NULL,\r\n    option_value  VARCHAR(200)  NOT NULL,\r\n\r\n    PRIMARY KEY (\r\n        alex_option_id\r\n    )\r\n\r\n);\r\n";
private const string alex_option_id_seqSequenceSql = "CREATE GENERATOR alex_option_id_seq;";
private const string alex_global_passwordTableSql = "\r\nCREATE TABLE alex_global_password (\r\n    global_password  VARCHAR(200)  NOT NULL\r\n);\r\n";
private const string alex_schemaTableSql = "\r\nCREATE TABLE alex_schema (\r\n    schema_version  INTEGER  NOT NULL\r\n);\r\n";
/// <summary>
/// A newly created file is stamped as version 4, so UpdateSchema, which acts only on versions 1 and
/// 2, leaves it unchanged on later starts.
/// </summary>
private const string alex_schema_insertSQL = "INSERT INTO alex_schema (schema_version) VALUES (4);";
		private static string _dbFile;
		private static string _connectionString;
		/// <summary>
		/// Key passed to both AlexCrypto.EncryptString and AlexCrypto.DecryptString, so every value
		/// written through EncryptString is tied to these bytes.
		/// </summary>
		private static byte[] _encryptionKey = System.Text.Encoding.ASCII.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
		
		/// <summary>
		/// Columns added to reach version 2; they are the same columns the fresh-install DDL
		/// already declares in rmc_serial_port and rmc_tree_state, so an upgraded file ends with
		/// that column set.
		/// </summary>
		private static string[] updateV1toV2DdlSql = new string[]
		{
			"ALTER TABLE rmc_serial_port ADD target_type VARCHAR(20);",
			"ALTER TABLE rmc_serial_port ADD speed INTEGER;",
			"ALTER TABLE rmc_serial_port ADD parity INTEGER;",
			"ALTER TABLE rmc_serial_port ADD flow_control INTEGER;",
			"ALTER TABLE rmc_serial_port ADD stop_bit INTEGER;",
			"ALTER TABLE rmc_serial_port ADD csize INTEGER;",
			"ALTER TABLE rmc_serial_port ADD use_type INTEGER;",
			"ALTER TABLE rmc_tree_state ADD node_position INTEGER;"
		};
		/// <summary>
		/// CreateTables runs each entry as a single command on one connection, in this order. The
		/// version row is inserted last, after alex_schema exists.
		/// </summary>
		private static string[] ddlSql = new string[]
		{
			rmcTableSql, rmc_sys_id_seqSequenceSql, 
			rmc_modelTableSql, rmc_serial_portTableSql, 
			rmc_serial_port_id_seqSequenceSql, rmc_ether_portTableSql, 
			rmc_ether_port_id_seqSequenceSql, rmc_connection_paramTableSql, 
			rmc_tree_stateTableSql, alex_optionTableSql, 
			alex_option_id_seqSequenceSql, alex_global_passwordTableSql, 
			alex_schemaTableSql, alex_schema_insertSQL
		};
		private AlexDB()
		{
		}

		#region static メンバ
		/// <summary>
		/// DB を初期化します。
		/// </summary>
		/// <param name="appDataPath"></param>
		public static void InitializeDatabase(string appDataPath)
		{
			// The path is joined with a forward slash; for example, "/home/u/app" gives
			// "/home/u/app/rmcc.fdb".
			_dbFile = string.Format("{0}/rmcc.fdb", appDataPath);
			// These settings are used both to create the file and for every later connection. With
			// Pooling=false, each Close releases the physical connection.
			_connectionString = "Database=" + _dbFile + ";" + "User=SYSDBA;Password=masterkey;" + "Dialect=3;ServerType=1;Charset=UNICODE_FSS;ClientLibrary=libfbclient.so.2;Pooling=false";

			// The existence of the file alone chooses the path. A new file gets the full DDL, and
			// an existing file only gets the version upgrade, which expects alex_schema to be
			// there.
			if (!File.Exists(_dbFile)) 
			{
				// CreateDatabase reads ConnectionString, so _connectionString must be set before
				// this call.
				CreateDatabase();

				// A plain connection is opened only for the DDL and closed afterwards. If a
				// statement throws, the exception propagates before Close is reached.
				FbConnection conn = new FbConnection(ConnectionString);
				conn.Open();
				CreateTables(conn);
				conn.Close();
			}
			else
			{
				// DB スキーマ更新処理
				UpdateSchema();
			}
		}

		/// <summary>
		/// 指定されたコネクションを生成し、オープンします。
		/// </summary>
		/// <returns></returns>
		private static IDbConnection CreateAndOpenConnection()
		{
			// Each call opens a new connection from ConnectionString. The caller owns it and must
			// close it; for sessions, AlexDBSession.Close does this.
			FbConnection connection = new FbConnection(ConnectionString);
			connection.Open();

			return connection;
		}

		/// <summary>
		/// AlexDBSessionを生成する。
		/// </summary>
		/// <returns></returns>
		public static AlexDBSession CreateSession()
		{
			// The session receives an already open connection. No transaction exists until
			// BeginTransaction is called on it.
			return new AlexDBSession(CreateAndOpenConnection());
		}

		/// <summary>
		/// AlexDAOを生成する。
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		public static IAlexDAO CreateAlexDAO(AlexDBSession session)
		{
			// Every DAO handed out is the Firebird implementation, built around the given session.
			return new AlexDAOFirebirdEmbeddedServerImpl(session);
		}

		/// <summary>
		/// コネクションストリングを取得します。
		/// </summary>
		public static string ConnectionString {
			get {
				// Null until InitializeDatabase has run.
				return _connectionString;
			}
		}

		/// <summary>
		/// データベースファイルのパスを取得します。
		/// </summary>
		public static string DatabaseFilePath {
			get {
				return _dbFile;
			}
		}
		#endregion

		/// <summary>
		/// 文字列を暗号化します。
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		internal static string EncryptString(string s) 
		{
			// Null is treated as the empty string, so AlexCrypto never receives null from here.
			if (s == null)
				return AlexCrypto.EncryptString("", _encryptionKey);
			else		
				return AlexCrypto.EncryptString(s, _encryptionKey);
		}

		/// <summary>
		/// 文字列を復号化します。
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		internal static string DecryptString(string s) 
		{
			// Null or empty input returns "" without calling AlexCrypto, so an empty stored value
			// reads back as "".
			if (s == null || s.Length == 0)
				return "";
			else
				return AlexCrypto.DecryptString(s, _encryptionKey);
		}

		/// <summary>
		/// DBを作成する。
		/// </summary>
		private static void CreateDatabase() 
		{
			// Creates only the database file at the Database path of the connection string;
			// CreateTables adds the tables afterwards.
			FbConnection.CreateDatabase(ConnectionString);
		}

		/// <summary>
		/// DBテーブルを作成する。
		/// </summary>
		/// <param name="conn"></param>
		private static void CreateTables(FbConnection conn) 
		{
			// A failing statement throws out of the loop, and the tables created before it remain.
			foreach (string sql in ddlSql) 
			{
				FbCommand command = new FbCommand(sql, conn);
				command.ExecuteNonQuery();
			}
		}
		/// <summary>
		/// スキーマバージョンを取得する
		/// </summary>
		/// <param name="conn"></param>
		/// <returns></returns>
		private static int GetSchemaVersion(FbConnection conn) 
		{
			FbCommand command = new FbCommand("SELECT schema_version FROM alex_schema;", conn);
			// Reads the value from the first row; the cast expects an Int32 from the INTEGER
			// column.
			return (int)command.ExecuteScalar();
		}
		/// <summary>
		/// スキーマバージョンの更新処理
		/// </summary>
		private static void UpdateSchema() 
		{
			// 情報DBオープン
			FbConnection conn = (FbConnection)CreateAndOpenConnection();
			
			// Upgrades are chained. Version 1 runs v1-to-v2 and then v2-to-v3, while version 2
			// runs only v2-to-v3. Each step writes its own version number, so the next start sees
			// the updated value.
			int version = GetSchemaVersion(conn);

			switch(version)
			{
				case 1:
					UpdateV1toV2(conn);
					UpdateV2toV3(conn);
					break;
				case 2:
					UpdateV2toV3(conn);
					break;
				// Versions 3 and 4, and any other value, need no change here.
				default: 
					break;  //処理を行わない
			}
			// 情報DBクローズ
			conn.Close();
		}

		/// <summary>
		/// バージョンアップ処理（v1 -> v2）
		/// </summary>
		/// <param name="conn"></param>
		private static void UpdateV1toV2(FbConnection conn) 
		{
			FbCommand command = null;

			// V1 -> V2 DDL スクリプト実行
			foreach (string sql in updateV1toV2DdlSql) 
			{
				// Each ALTER runs as its own command, in list order.
				command = new FbCommand(sql, conn);
				command.ExecuteNonQuery();
			}

			// DMLスクリプト実行			
			int node = 0;		// ツリーノードの位置計算用変数
			// Rows are read in ascending rmc_sys_id order, so node positions follow id order.
			const string TREE_STATE_SQL = "SELECT rmc_sys_id FROM rmc_tree_state ORDER BY rmc_sys_id ASC;";
			command = new FbCommand(TREE_STATE_SQL, conn);
			FbDataReader reader = command.ExecuteReader();

			
			while (reader.Read()) 
			{
				const string UPDATE_NODE_POSITION_SQL = "UPDATE rmc_tree_state SET node_position = @node_position WHERE rmc_sys_id = @rmc_sys_id;";
				command = new FbCommand(UPDATE_NODE_POSITION_SQL, conn);
				// Pre-increment makes positions start at 1. For example, three rows with ids 5, 9
				// and 12 get node_position 1, 2 and 3.
				command.Parameters.Add("@node_position", ++node);	//計算して代入
				command.Parameters.Add("@rmc_sys_id", reader.GetInt32(0));
				command.ExecuteNonQuery();
			}
			reader.Close();

			// スキーマを v2へ更新
			const string UPDATE_SCHEMA_SQL = "UPDATE alex_schema SET schema_version = 2;";
			// The version is written last, after the new columns and positions are in place.
			command = new FbCommand(UPDATE_SCHEMA_SQL, conn);
			command.ExecuteNonQuery();
		}

		/// <summary>   
		/// v2 -> v3
		/// </summary>
		/// <param name="conn"></param>
		private static void UpdateV2toV3(FbConnection conn) 
		{
			FbCommand command = null;
			string sql = null;
			
			//グローバルパスワードテーブルのデータを初期化
			sql = "DELETE FROM alex_global_password;";
			// The table is emptied and then given one row holding the encrypted empty string, so
			// it holds exactly one row after this step.
			command = new FbCommand(sql, conn);
			command.ExecuteNonQuery();

			sql = "INSERT INTO alex_global_password (global_password) VALUES (@global_password);";
			command = new FbCommand(sql, conn);
			command.Parameters.Add("@global_password", EncryptString(""));
			command.ExecuteNonQuery();

			//rmc_connection_param テーブル
			sql = " SELECT rmc_sys_id, login_account, login_password, enable_password " +
				"FROM   rmc_connection_param " + "ORDER BY rmc_sys_id ASC;";
			// Each connection row is read in rmc_sys_id order, and its three credential columns
			// are rewritten through EncryptString.
			command = new FbCommand(sql, conn);
			FbDataReader reader = command.ExecuteReader();

			while (reader.Read()) 
			{
				sql = " UPDATE rmc_connection_param " +
					"SET    login_account = @login_account, " +
					"login_password = @login_password, " +
					"enable_password = @enable_password " +
					"WHERE  rmc_sys_id = @rmc_sys_id;";

				command = new FbCommand(sql, conn);
				command.Parameters.Add("@rmc_sys_id", reader.GetInt32(0));
				// The EncryptString output has to fit the VARCHAR(100) columns, because the update
				// fails on longer values.
				command.Parameters.Add("@login_account", EncryptString(reader.GetString(1)));
				command.Parameters.Add("@login_password", EncryptString(reader.GetString(2)));
				command.Parameters.Add("@enable_password", EncryptString(reader.GetString(3)));
				command.ExecuteNonQuery();
			}
			reader.Close();

			// スキーマを v3へ更新
			const string UPDATE_SCHEMA_SQL = "UPDATE alex_schema SET schema_version = 3;";
			// Set last, after the password table and every connection row have been rewritten.
			command = new FbCommand(UPDATE_SCHEMA_SQL, conn);
			command.ExecuteNonQuery();
		}
	}


	/// <summary>
	/// DAO実装クラスのセッション情報を格納するクラス
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class AlexDBSession 
	{
		/// <summary>
		/// The connection given at construction. Close closes it but keeps the reference, so
		/// IsClosed then reports true from its state.
		/// </summary>
		private IDbConnection _conn = null;
		/// <summary>
		/// Null while no transaction is open. BeginTransaction sets it, and a successful Commit or
		/// Rollback clears it.
		/// </summary>
		private IDbTransaction _tx = null;
		
		/// <summary>
		/// IDbConnectionオブジェクトを受け取る、インスタンス取得メソッド
		/// </summary>
		/// <param name="conn"></param>
		public AlexDBSession(IDbConnection conn) 
		{ 
			Connection = conn; 
		}

		/// <summary>
		/// IDbConnectionオブジェクトを取得します。
		/// </summary>
		public IDbConnection Connection 
		{ 
			get 
			{ 
				return _conn; 
			} 
			set 
			{ 
				_conn = value; 
			} 
		}
		
		/// <summary>
		/// IDbTransactionオブジェクトを取得します。
		/// </summary>
		public IDbTransaction Transaction 
		{ 
			get 
			{ 
				return _tx; 
			} 
		}
		
		/// <summary>
		/// 指定された接続がクローズしているか判定します。
		/// </summary>
		public bool IsClosed 
		{ 
			get 
			{ 
				// A missing connection counts as closed, as does one in the Closed state; any
				// other state reports false.
				if (_conn == null)
					return true;
				if (_conn.State == ConnectionState.Closed) 
					return true;
				else 
					return false;
			} 
		}
		/// <summary>
		/// 指定された接続をクローズします。
		/// </summary>
		public void Close() 
		{
			// Calling this again, or with no connection, does nothing.
			if (_conn != null && _conn.State != ConnectionState.Closed) 
				_conn.Close();
		}
		/// <summary>
		/// 指定された接続でトランザクションを開始します。
		/// </summary>
		public void BeginTransaction() 
		{
			if (_conn == null)
				throw new Exception("connection is null");
			// A session allows one transaction at a time; calling Begin a second time before
			// Commit or Rollback throws.
			if (_tx != null)
				throw new Exception("transaction already started");
			
			// The connection must already be open; the transaction object is kept until Commit or
			// Rollback succeeds.
			_tx = _conn.BeginTransaction();
		}
		
		/// <summary>
		/// 指定された接続でトランザクションをコミットします。
		/// </summary>
		public void Commit() 
		{
			if (_tx == null) 
			{
				throw new Exception("transaction not started");
			}
			try
			{
				// _tx is cleared only after Commit returns. An InvalidOperationException, raised
				// for a transaction that is already finished, is swallowed and leaves _tx as it
				// was. Any other exception propagates.
				_tx.Commit();
				_tx = null;
			}
			catch (InvalidOperationException)
			{
				// 当該トランザクションは完了している
			}
		}
		
		/// <summary>
		/// 指定された接続でトランザクションをロールバックします。
		/// </summary>
		public void Rollback() 
		{
			// Unlike Commit, a missing transaction is not an error here, so Rollback can be called
			// unconditionally during cleanup.
			if (_tx == null) 
			{
				return;
			}
			try
			{
				_tx.Rollback();
				_tx = null;
			}
			catch (InvalidOperationException)
			{
				// 当該トランザクションは完了している
			}
		}

	}
}
