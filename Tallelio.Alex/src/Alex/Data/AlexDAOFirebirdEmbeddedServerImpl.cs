/*
 * Stores and loads the application's persistent data in a Firebird database: an encrypted global
 * password, encrypted per-RMC connection parameters, name/value options, RMC records with their
 * serial ports, and per-RMC tree-view state. Each public method runs SQL through commands built by
 * CreateCommand. Writes go through InternalBeginTransaction, InternalCommit and InternalRollback,
 * which join the session's own transaction when it has one and leave its commit or rollback to the
 * session. Most saves check whether a keyed row exists and then insert or update. Enum-like values
 * are written either as their names or as small integer codes through paired conversion helpers,
 * and a database NULL reads back as -1 or Unknown.
 */
using System;
using System.Data;
using System.Net;
using System.Collections;
using FirebirdSql.Data.FirebirdClient;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.Data
{
	/// <summary>
	/// Instances only work against a session whose connection is an FbConnection; any other
	/// connection type is rejected in the constructor.
	/// </summary>
	public sealed class AlexDAOFirebirdEmbeddedServerImpl : IAlexDAO
	{
		/// <summary>
		/// Holds the session's connection after the type check. IsConnectionActive reads its state,
		/// and it is used for commands and transactions whenever the session has no transaction of
		/// its own.
		/// </summary>
		private FbConnection _conn = null;
		/// <summary>
		/// Its Transaction property decides, on every call, whether work joins an outer transaction
		/// or runs in a transaction started and ended here.
		/// </summary>
		private AlexDBSession _session = null;

		/// <summary>
		/// Only the session and its connection are stored. Nothing is opened here, so callers must
		/// open the connection before using the data methods, which check IsConnectionActive.
		/// </summary>
		public AlexDAOFirebirdEmbeddedServerImpl (AlexDBSession session)
		{
			_session = session;
			if (session.Connection is FbConnection) {
				_conn = (FbConnection) session.Connection;
			} else {
				throw new AlexDAOException (string.Format ("connection '{0}' is not supported", session.Connection.ToString ()));
			}
		}

		public AlexDBSession Session {
			get { return _session; }
		}

		/// <summary>
		/// ExecuteScalar returns the first column of the first row, so only one stored password is
		/// read even if the table holds several. The command joins the session transaction when
		/// there is one.
		/// </summary>
		public string LoadGlobalPassword ()
		{
			if (!IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			string sql = "SELECT global_password FROM alex_global_password;";
			FbCommand command = CreateCommand (sql);
			return (AlexDB.DecryptString ((string) command.ExecuteScalar ())) ;
		}

		/// <summary>
		/// Deleting every row and then inserting one, inside one transaction, replaces the password
		/// as a whole. After a commit the table holds exactly the one new encrypted row, and after
		/// a rollback it keeps its old rows.
		/// </summary>
		public void SaveGlobalPassword (string password)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			FbTransaction tx = null;
			try {
				tx = InternalBeginTransaction ();
				DeleteGlobalPassword (tx);
				InsertGlobalPassword (tx, password);
				InternalCommit (tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				throw new AlexDAOException ("database error", ex);
			}
		}

		/// <summary>
		/// This has no WHERE clause, so it clears the whole table. It must run before
		/// InsertGlobalPassword in the same transaction.
		/// </summary>
		private void DeleteGlobalPassword (FbTransaction tx)
		{
			string sql = " DELETE FROM alex_global_password;";

			FbCommand command = CreateCommand(sql, tx);
			command.ExecuteNonQuery();
		}

		private void InsertGlobalPassword (FbTransaction tx, string password)
		{
			string sql = " INSERT INTO alex_global_password (global_password) VALUES (@global_password);";

			FbCommand command = CreateCommand (sql, tx);
			// The password is stored only in encrypted form. LoadGlobalPassword applies the
			// matching DecryptString.
			command.Parameters.Add (new FbParameter ("@global_password", AlexDB.EncryptString (password)));
			command.ExecuteNonQuery ();
		}

		/// <summary>
		/// Returns null when no row matches the RMC's ObjectID. If several rows matched, each would
		/// overwrite param, and the last row read would win. Columns are read by ordinal, so their
		/// order must match the SELECT list.
		/// </summary>
		public RMCConnectionParam LoadRMCConnectionParam (RMC rmc)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException("connection is not active");
			}
			RMCConnectionParam param = null;
			string sql = null;
			FbCommand command = null;
			FbDataReader reader = null;

			sql = " SELECT rmc_sys_id, authtype, ip, hostname, method, login_account, login_password, enable_password FROM   rmc_connection_param WHERE  rmc_sys_id = @rmc_sys_id";
			command = CreateCommand(sql);
			command.Parameters.Add(new FbParameter("@rmc_sys_id", rmc.ObjectID));
			reader = command.ExecuteReader();
			while(reader.Read())
			{
				param = new RMCConnectionParam (rmc);
				// Enum.Parse expects the enum member name that Insert and Update store with
				// ToString. A stored name that is not a member makes it throw.
				param.AuthType = (AlexConnectionParam.SSHAuthType) Enum.Parse (typeof(AlexConnectionParam.SSHAuthType), reader.GetString (1));
				param.Address = IPAddress.Parse (reader.GetString (2));
				param.HostName = reader.GetString (3);
				param.Method = (AlexConnectionParam.ConnectionMethod) Enum.Parse (typeof (AlexConnectionParam.ConnectionMethod), reader.GetString (4));
				// The three credential columns are decrypted here, mirroring the EncryptString
				// calls in Insert and Update.
				param.LoginAccount = AlexDB.DecryptString (reader.GetString (5));
				param.Password = AlexDB.DecryptString (reader.GetString (6));
				param.EnablePassword = AlexDB.DecryptString (reader.GetString (7));
			}
			reader.Close();
			return param;
		}

		/// <summary>
		/// Does an upsert keyed on the RMC's ObjectID. The existence check and the write run in the
		/// same transaction.
		/// </summary>
		public void SaveRMCConnectionParam (RMCConnectionParam param)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}

			FbTransaction tx = null;
			try {
				tx = InternalBeginTransaction ();

				// Decides between insert and update using a COUNT query inside the same
				// transaction.
				if (! IsExistsRMCConnectionParam (tx, param)) {
					InsertRMCConnectionParam (tx, param);
				} else {
					UpdateRMCConnectionParam (tx, param);
				}

				InternalCommit(tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				throw new AlexDAOException("database error", ex);
			}
		}

		/// <summary>
		/// Returns true for any nonzero count. Duplicate rows for one RMC still count as existing.
		/// </summary>
		private bool IsExistsRMCConnectionParam (FbTransaction tx, RMCConnectionParam param)
		{
			string sql = " SELECT COUNT(*) FROM rmc_connection_param WHERE rmc_sys_id = @rmc_sys_id;";

			FbCommand command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", param.RMC.ObjectID));

			// COUNT(*) comes back as a 64-bit value. Any count above zero means the row exists.
			int count = Convert.ToInt32 (command.ExecuteScalar ());
			if (count > 0) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Enums and the IP address are stored as strings, and the account and passwords are
		/// encrypted. This is the inverse of the parsing in LoadRMCConnectionParam.
		/// </summary>
		private void InsertRMCConnectionParam (FbTransaction tx, RMCConnectionParam param)
		{
			string sql = null;
			FbCommand command = null;
			sql = " INSERT INTO rmc_connection_param (rmc_sys_id, authtype, ip, hostname, method, login_account, login_password, enable_password) VALUES (@rmc_sys_id, @authtype, @ip, @hostname, @method, @login_account, @login_password, @enable_password);";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", param.RMC.ObjectID));
			command.Parameters.Add (new FbParameter ("@authtype", param.AuthType.ToString ()));
			command.Parameters.Add (new FbParameter ("@ip", param.Address.ToString ()));
			command.Parameters.Add (new FbParameter ("@hostname", param.HostName));
			command.Parameters.Add (new FbParameter ("@method", param.Method.ToString ()));
			command.Parameters.Add (new FbParameter ("@login_account", AlexDB.EncryptString (param.LoginAccount)));
			command.Parameters.Add (new FbParameter ("@login_password", AlexDB.EncryptString (param.Password)));
			command.Parameters.Add (new FbParameter ("@enable_password", AlexDB.EncryptString (param.EnablePassword)));
			command.ExecuteNonQuery ();
		}

		/// <summary>
		/// Overwrites every column except the key rmc_sys_id, using the same encodings as the
		/// insert.
		/// </summary>
		private void UpdateRMCConnectionParam (FbTransaction tx, RMCConnectionParam param)
		{
			string sql = null;
			FbCommand command = null;
			sql = " UPDATE rmc_connection_param SET    authtype = @authtype, ip = @ip, hostname = @hostname, method = @method, login_account = @login_account,        login_password = @login_password, enable_password = @enable_password WHERE  rmc_sys_id = @rmc_sys_id;";
			command = CreateCommand(sql, tx);
			command.Parameters.Add(new FbParameter("@rmc_sys_id", param.RMC.ObjectID));
			command.Parameters.Add(new FbParameter("@authtype", param.AuthType.ToString ()));
			command.Parameters.Add(new FbParameter("@ip", param.Address.ToString ()));
			command.Parameters.Add(new FbParameter("@hostname", param.HostName));
			command.Parameters.Add(new FbParameter("@method", param.Method.ToString ()));
			command.Parameters.Add(new FbParameter("@login_account", AlexDB.EncryptString (param.LoginAccount)));
			command.Parameters.Add(new FbParameter("@login_password", AlexDB.EncryptString (param.Password)));
			command.Parameters.Add(new FbParameter("@enable_password", AlexDB.EncryptString (param.EnablePassword)));
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// The object is cleared only after ExecuteReader succeeds, so a failing query leaves the
		/// old options in place. Options that have no row in the table are gone after a successful
		/// load.
		/// </summary>
		public void LoadOptions (AlOptions options)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			string sql = null;
			FbCommand command = null;
			FbDataReader reader = null;

			sql = " SELECT option_name, option_value FROM   alex_option";
			command = CreateCommand (sql);
			reader = command.ExecuteReader ();
			options.Clear ();
			while (reader.Read ()) {
				// If a name appears in more than one row, each call to SetOption sees it again;
				// what SetOption does with a repeated name is decided by AlOptions.
				options.SetOption (reader.GetString (0), reader.GetString (1));
			}
			reader.Close ();
		}

		/// <summary>
		/// Does an upsert for each key currently in options. Rows whose names are not in options
		/// are left in the table. A DbException is rethrown as is, not wrapped in AlexDAOException.
		/// </summary>
		public void SaveOptions (AlOptions options)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			FbTransaction tx = null;
			try {
				tx = InternalBeginTransaction ();

				// Every key's existence check and write share one transaction, so a failure
				// part-way rolls back all earlier keys too, unless the session owns the
				// transaction.
				foreach (string name in options.OptionKeys) {
					if (! IsExistsOption (tx, name)) {
						InsertOption (tx, name, options.GetOptionValue (name));
					} else {
						UpdateOption (tx, name, options.GetOptionValue (name));
					}
				}

				InternalCommit (tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				throw ex;
			}
		}

		/// <summary>
		/// option_name serves as the lookup key here, and any count above zero means the option
		/// exists.
		/// </summary>
		private bool IsExistsOption (FbTransaction tx, string name)
		{
			string sql = " SELECT COUNT(*) FROM alex_option WHERE option_name = @option_name;";

			FbCommand command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@option_name", name));

			int count = Convert.ToInt32 (command.ExecuteScalar ());
			if (count > 0) return true; else return false;
		}

		private void InsertOption (FbTransaction tx, string name, string  value)
		{
			string sql = null;
			FbCommand command = null;
			// GEN_ID inside the INSERT advances the alex_option_id_seq generator by 1 and uses the
			// result as the surrogate id. Callers never see that id.
			sql = " INSERT INTO alex_option (alex_option_id, option_name, option_value) VALUES (GEN_ID(alex_option_id_seq, 1), @option_name, @option_value);";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@option_name", name));
			command.Parameters.Add (new FbParameter ("@option_value", value));
			command.ExecuteNonQuery ();
		}

		private void UpdateOption (FbTransaction tx, string name, string value)
		{
			string sql = null;
			FbCommand command = null;

			// Matches rows on option_name. Every row with that name gets the new value.
			sql = " UPDATE alex_option SET    option_value = @option_value WHERE  option_name = @option_name;";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@option_name", name));
			command.Parameters.Add (new FbParameter ("@option_value", value));
			command.ExecuteNonQuery ();
		}

		/// <summary>
		/// Builds all RMCs in rmc_sys_id order, then fills in their ports from a second query. Both
		/// queries use one transaction, which is committed here unless the session owns it.
		/// </summary>
		public ArrayList LoadAllRMC ()
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException("connection is not active");
			}
			ArrayList list = new ArrayList ();
			string sql = null;
			FbCommand command = null;
			FbDataReader reader = null;
			FbTransaction tx = InternalBeginTransaction ();
			sql = " SELECT rmc_sys_id, rmc_id, rmc_name, ip, rmc_model_id, software_version, hardware_version, updated_time FROM   rmc ORDER BY rmc_sys_id ASC;";
			command = CreateCommand (sql, tx);
			reader = command.ExecuteReader ();
			while (reader.Read ()) {
				RMC rmc = new RMC ();
				// Columns are read by ordinal in SELECT order. The updated_time column is selected
				// but never read.
				rmc.ObjectID = reader.GetInt32 (0);
				rmc.MAC = new Tallelio.Alex.Net.MACAddress (reader.GetString (1));
				rmc.Name = reader.GetString (2);
				rmc.IPAddress = System.Net.IPAddress.Parse (reader.GetString (3));
				// Stored model codes are turned into RMCModel values. A code with no mapping
				// becomes RMCModel.Unknown.
				rmc.Model = RMCModelID2Enum (reader.GetInt32 (4));
				rmc.SoftwareVersion = reader.GetString (5);
				rmc.HardwareVersion = reader.GetString (6);
				list.Add (rmc);
			}
			reader.Close ();
			// Port rows are read separately. Each one is attached to an RMC already in the list,
			// not to new objects.
			sql = " SELECT rmc_serial_port_id, rmc_sys_id, port, description, target_type,        speed, parity, flow_control, stop_bit, csize, use_type FROM   rmc_serial_port ORDER BY rmc_sys_id ASC, port ASC;";
			command = CreateCommand(sql, tx);
			reader = command.ExecuteReader();
			while(reader.Read())
			{
				int rmcId = reader.GetInt32 (1);
				// Finds the owning RMC by a linear scan for each port row. A port row whose
				// rmc_sys_id has no RMC in the list is skipped.
				foreach (RMC rmc in list) {
					if (rmc.ObjectID == rmcId) {
						// Only ports the RMC object already holds are filled in. A stored port
						// number it does not return (null) is ignored.
						RMCPort port = rmc.GetPortByPortNumber (reader.GetInt32(2));
						if (port != null) {
							port.ObjectID = reader.GetInt32 (0);
							// Empty or whitespace-only text from the database becomes null,
							// undoing NullToZeroString on save.
							port.Description = ZeroStringToNull (reader.GetString (3));
							port.TargetType = ZeroStringToNull (reader.GetString (4));
							// A NULL column becomes -1. For the enum columns the converters then
							// map -1 to Unknown; for example, a NULL parity gives -1 and then
							// Parity.Unknown, while a stored 2 gives Parity.Even.
							port.Speed = reader.IsDBNull (5) ? -1 : reader.GetInt32 (5);
							port.Parity = Int32ToParity (reader.IsDBNull (6) ? -1 : reader.GetInt32 (6));
							port.FlowControl = Int32ToFlowControl (reader.IsDBNull (7) ? -1 : reader.GetInt32 (7));
							port.StopBit = reader.IsDBNull (8) ? -1 : reader.GetInt32 (8);
							port.CSize = reader.IsDBNull (9) ? -1 : reader.GetInt32 (9);
							port.UseType = Int32ToUseType (reader.IsDBNull (10) ? -1 : reader.GetInt32 (10));
						}
					}
				}
			}
			reader.Close();
			InternalCommit (tx);
			return list;
		}

		/// <summary>
		/// Same two-query pattern as LoadAllRMC, limited to one rmc_sys_id. rmc stays null when no
		/// RMC row matches.
		/// </summary>
		public RMC LoadRMC (int objectID)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException("connection is not active");
			}
			RMC rmc = null;
			string sql = null;
			FbCommand command = null;
			FbDataReader reader = null;
			FbTransaction tx = InternalBeginTransaction ();
			sql = " SELECT rmc_sys_id, rmc_id, rmc_name, ip, rmc_model_id, software_version, hardware_version, updated_time FROM   rmc WHERE  rmc_sys_id = @rmc_sys_id";
			command = CreateCommand(sql, tx);
			command.Parameters.Add(new FbParameter ("@rmc_sys_id", objectID));
			reader = command.ExecuteReader ();
			while(reader.Read ())
			{
				rmc = new RMC ();
				rmc.ObjectID = reader.GetInt32 (0);
				rmc.MAC = new Tallelio.Alex.Net.MACAddress (reader.GetString (1));
				rmc.Name = reader.GetString (2);
				rmc.IPAddress = System.Net.IPAddress.Parse (reader.GetString (3));
				rmc.Model = RMCModelID2Enum (reader.GetInt32 (4));
				rmc.SoftwareVersion = reader.GetString (5);
				rmc.HardwareVersion = reader.GetString (6);
			}
			reader.Close ();
			sql = " SELECT rmc_serial_port_id, rmc_sys_id, port, description, target_type,        speed, parity, flow_control, stop_bit, csize, use_type FROM   rmc_serial_port WHERE  rmc_sys_id = @rmc_sys_id ORDER BY port ASC;";
			command = CreateCommand(sql, tx);
			command.Parameters.Add(new FbParameter ("@rmc_sys_id", objectID));
			reader = command.ExecuteReader ();
			while(reader.Read())
			{
				// Port rows are filtered to this RMC by the query itself, so no list lookup is
				// needed. A port number the RMC does not hold is skipped.
				RMCPort port = rmc.GetPortByPortNumber (reader.GetInt32(2));
				if (port != null) {
					port.ObjectID = reader.GetInt32 (0);
					port.Description = ZeroStringToNull (reader.GetString (3));
					port.TargetType = ZeroStringToNull (reader.GetString (4));
					port.Speed = reader.IsDBNull (5) ? -1 : reader.GetInt32 (5);
					port.Parity = Int32ToParity (reader.IsDBNull (6) ? -1 : reader.GetInt32 (6));
					port.FlowControl = Int32ToFlowControl (reader.IsDBNull (7) ? -1 : reader.GetInt32 (7));
					port.StopBit = reader.IsDBNull (8) ? -1 : reader.GetInt32 (8);
					port.CSize = reader.IsDBNull (9) ? -1 : reader.GetInt32 (9);
					port.UseType =	Int32ToUseType (reader.IsDBNull (10) ? -1 : reader.GetInt32 (10));
				}
			}
			reader.Close();
			InternalCommit (tx);
			return rmc;
		}

		/// <summary>
		/// The object's IsNewObject flag alone picks insert or update. Either path, including the
		/// port writes, runs in one transaction.
		/// </summary>
		public void SaveRMC (RMC rmc)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException("connection is not active");
			}
			FbTransaction tx = null;
			try {
				tx = InternalBeginTransaction ();
				if (rmc.IsNewObject) {
					InsertRMC (tx, rmc);
				} else {
					UpdateRMC (tx, rmc);
				}
				InternalCommit (tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				// The DbException may come from InsertRMC or UpdateRMC. It is wrapped after the
				// transaction is rolled back.
				throw new AlexDAOException("database error", ex);
			}
		}

		/// <summary>
		/// Takes the next rmc_sys_id_seq value first, so the id is known before the RMC row and its
		/// port rows are written.
		/// </summary>
		private void InsertRMC (FbTransaction tx, RMC rmc)
		{
			string sql = null;
			FbCommand command = null;

			try {
				sql = " SELECT GEN_ID(rmc_sys_id_seq, 1) FROM rdb$database;";
				command = CreateCommand (sql, tx);
				// GEN_ID yields a 64-bit value, boxed as long. It must be unboxed as long before
				// it is narrowed to int.
				rmc.ObjectID = (int) (long) command.ExecuteScalar ();

				sql = " INSERT INTO rmc (rmc_sys_id, rmc_id, rmc_name, ip, rmc_model_id, software_version, hardware_version, updated_time) VALUES (@rmc_sys_id, @rmc_id, @rmc_name, @ip, @rmc_model_id, @software_version, @hardware_version, @updated_time);";
				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
				command.Parameters.Add (new FbParameter ("@rmc_id", rmc.RMCID));
				command.Parameters.Add (new FbParameter ("@rmc_name", rmc.Name));
				command.Parameters.Add (new FbParameter ("@ip", rmc.IPAddress.ToString ()));
				command.Parameters.Add (new FbParameter ("@rmc_model_id", Enum2RMCModelID(rmc.Model)));
				command.Parameters.Add (new FbParameter ("@software_version", rmc.SoftwareVersion));
				command.Parameters.Add (new FbParameter ("@hardware_version", rmc.HardwareVersion));
				// updated_time is taken from the local clock at write time, not from the object.
				command.Parameters.Add (new FbParameter ("@updated_time", DateTime.Now));
				command.ExecuteNonQuery ();

				// Ports are inserted after the RMC row exists. Each insert reads its parent id
				// through port.Parent.ObjectID.
				foreach (RMCPort port in rmc.Ports) {
					InsertRMCPort (tx, port);
				}
			} catch (System.Data.Common.DbException ex) {
				// Sets ObjectID to -1 when the insert fails, so the object no longer carries the
				// generator value assigned above.
				rmc.ObjectID = -1;
				throw ex;
			}
		}

		/// <summary>
		/// Reads the stored model before overwriting it. A model change deletes all of this RMC's
		/// port rows before the ports are written again.
		/// </summary>
		private void UpdateRMC (FbTransaction tx, RMC rmc)
		{
			string sql = null;
			FbCommand command = null;

			sql = " SELECT rmc_model_id FROM rmc WHERE rmc_sys_id = @rmc_sys_id;";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
			// The stored model code is converted so it can be compared with the object's current
			// RMCModel.
			RMCModel oldRMCModel = RMCModelID2Enum ((int) command.ExecuteScalar ());

			sql = " UPDATE rmc SET    rmc_id = @rmc_id, rmc_name = @rmc_name, ip = @ip, rmc_model_id = @rmc_model_id,        software_version = @software_version, hardware_version = @hardware_version, updated_time = @updated_time WHERE  rmc_sys_id = @rmc_sys_id;";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
			command.Parameters.Add (new FbParameter ("@rmc_id", rmc.RMCID));
			command.Parameters.Add (new FbParameter ("@rmc_name", rmc.Name));
			command.Parameters.Add (new FbParameter ("@ip", rmc.IPAddress.ToString ()));
			command.Parameters.Add (new FbParameter ("@rmc_model_id", Enum2RMCModelID (rmc.Model)));
			command.Parameters.Add (new FbParameter ("@software_version", rmc.SoftwareVersion));
			command.Parameters.Add (new FbParameter ("@hardware_version", rmc.HardwareVersion));
			command.Parameters.Add (new FbParameter ("@updated_time", DateTime.Now));
			command.ExecuteNonQuery ();

			// A change of model drops every existing port row for this RMC. Rows are deleted only
			// when the model actually differs.
			if (oldRMCModel != rmc.Model) {
				sql = " DELETE FROM rmc_serial_port WHERE rmc_sys_id = @rmc_sys_id;";
				command = CreateCommand (sql, tx);
				command.Parameters.Add ("@rmc_sys_id", rmc.ObjectID);
				command.ExecuteNonQuery ();
			} 
			// Each port is inserted or updated according to its own IsNewObject flag.
			foreach (RMCPort port in rmc.Ports) {
				if (port.IsNewObject) {
					InsertRMCPort (tx, port);
				}
				else {
					UpdateRMCPort (tx, port);
				}
			}
		}

		/// <summary>
		/// Takes the next rmc_serial_port_id_seq value as the port's id, then inserts the row under
		/// port.Parent.ObjectID.
		/// </summary>
		private void InsertRMCPort (FbTransaction tx, RMCPort port)
		{
			string sql = null;
			FbCommand command = null;

			try {
				sql = " SELECT GEN_ID(rmc_serial_port_id_seq, 1) FROM rdb$database;";
				command = CreateCommand (sql, tx);
				port.ObjectID = (int) (long) command.ExecuteScalar ();

				sql = " INSERT INTO rmc_serial_port (rmc_serial_port_id, rmc_sys_id, port, status, description, target_type, speed, parity, flow_control, stop_bit, csize, use_type) VALUES (@rmc_serial_port_id, @rmc_sys_id, @port, @status, @description, @target_type, @speed, @parity, @flow_control, @stop_bit, @csize, @use_type);";

				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_serial_port_id", port.ObjectID));
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", port.Parent.ObjectID));
				command.Parameters.Add (new FbParameter ("@port", port.PortNumber));
				// status is always written as -1. No code here reads the status column back.
				command.Parameters.Add (new FbParameter ("@status", -1));
				// A null description is stored as an empty string and other text is trimmed. For
				// example, "  rack 4 " is stored as "rack 4", and null is stored as "" and read
				// back as null.
				command.Parameters.Add (new FbParameter ("@description", NullToZeroString (port.Description)));
				command.Parameters.Add (new FbParameter ("@target_type",  NullToZeroString (port.TargetType)));
				command.Parameters.Add (new FbParameter ("@speed", port.Speed));
				command.Parameters.Add (new FbParameter ("@parity", ParityToInt32 (port.Parity)));
				command.Parameters.Add (new FbParameter ("@flow_control", FlowControlToInt32 (port.FlowControl)));
				command.Parameters.Add (new FbParameter ("@stop_bit", port.StopBit));
				command.Parameters.Add (new FbParameter ("@csize", port.CSize));
				command.Parameters.Add (new FbParameter ("@use_type", UseTypeToInt32 (port.UseType)));
				command.ExecuteNonQuery ();
			} catch (System.Data.Common.DbException ex) {
				// Sets the port's ObjectID to -1 when the insert fails, then rethrows so the
				// caller's transaction handling runs.
				port.ObjectID = -1;
				throw ex;
			}
		}

		/// <summary>
		/// Matches on the port's own id and rewrites every other column, including parent id and
		/// port number, with the same encodings as InsertRMCPort.
		/// </summary>
		private void UpdateRMCPort (FbTransaction tx, RMCPort port)
		{
			string sql = null;
			FbCommand command = null;
			sql = " UPDATE rmc_serial_port SET    rmc_sys_id = @rmc_sys_id, port = @port, status = @status, description = @description,        target_type = @target_type, speed = @speed, parity = @parity, flow_control = @flow_control,        stop_bit = @stop_bit, csize = @csize, use_type = @use_type WHERE  rmc_serial_port_id = @rmc_serial_port_id;";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_serial_port_id", port.ObjectID));
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", port.Parent.ObjectID));
			command.Parameters.Add (new FbParameter ("@port", port.PortNumber));
			command.Parameters.Add (new FbParameter ("@status", -1));
			command.Parameters.Add (new FbParameter ("@description", NullToZeroString (port.Description)));
			command.Parameters.Add (new FbParameter ("@target_type", NullToZeroString (port.TargetType)));
			command.Parameters.Add (new FbParameter ("@speed", port.Speed));
			command.Parameters.Add (new FbParameter ("@parity", ParityToInt32 (port.Parity)));
			command.Parameters.Add (new FbParameter ("@flow_control", FlowControlToInt32 (port.FlowControl)));
			command.Parameters.Add (new FbParameter ("@stop_bit", port.StopBit));
			command.Parameters.Add (new FbParameter ("@csize", port.CSize));
			command.Parameters.Add (new FbParameter ("@use_type", UseTypeToInt32 (port.UseType)));
			command.ExecuteNonQuery ();
		}

		/// <summary>
		/// Deletes the RMC's connection parameters, ports, main row and tree state in one
		/// transaction. Unlike the other public methods, it does not check IsConnectionActive
		/// first.
		/// </summary>
		public void RemoveRMC (RMC rmc)
		{
			string sql = null;
			FbCommand command = null;
			FbTransaction tx = null;

			try {
				tx = InternalBeginTransaction ();
				// Dependent rows (connection parameters, then ports) are deleted before the rmc
				// row itself.
				sql = " DELETE FROM rmc_connection_param WHERE rmc_sys_id = @rmc_sys_id;";
				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
				command.ExecuteNonQuery ();

				sql = " DELETE FROM rmc_serial_port WHERE rmc_sys_id = @rmc_sys_id;";
				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
				command.ExecuteNonQuery ();

				sql = " DELETE FROM rmc WHERE rmc_sys_id = @rmc_sys_id;";
				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
				command.ExecuteNonQuery ();

				sql = " DELETE FROM rmc_tree_state WHERE rmc_sys_id = @rmc_sys_id;";
				command = CreateCommand (sql, tx);
				command.Parameters.Add (new FbParameter ("@rmc_sys_id", rmc.ObjectID));
				command.ExecuteNonQuery ();

				InternalCommit (tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				throw ex;
			}
		}

		/// <summary>
		/// Keys are boxed int rmc_sys_id values, and each value holds the expanded flag and
		/// position.
		/// </summary>
		public Hashtable LoadRMCTreeState ()
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			Hashtable treeState = new Hashtable ();
			string sql = null;
			FbCommand command = null;
			FbDataReader reader = null;

			sql = " SELECT rmc_sys_id, expanded, node_position FROM   rmc_tree_state;";
			command = CreateCommand (sql);
			reader = command.ExecuteReader ();
			while (reader.Read ()) {
				RMCTreeNodeState node = new RMCTreeNodeState ();
				// Any nonzero stored value counts as expanded.
				node.IsExpanded = (reader.GetInt32 (1) != 0);
				node.Position = reader.GetInt32 (2);
				// Hashtable.Add throws ArgumentException if two rows carry the same rmc_sys_id.
				treeState.Add (reader.GetInt32 (0), node);
			}
			reader.Close ();
			return treeState;
		}

		/// <summary>
		/// Does an upsert for each key in one transaction. The foreach casts every key to int, so a
		/// key of another type throws InvalidCastException. Rows for RMCs missing from the table
		/// are left alone.
		/// </summary>
		public void SaveRMCTreeState (Hashtable treeState)
		{
			if (! IsConnectionActive) {
				throw new AlexDAOException ("connection is not active");
			}
			FbTransaction tx = null;

			try {
				tx = InternalBeginTransaction ();

				foreach (int rmcTreeId in treeState.Keys) {
					if (! IsExistsRMCTreeState (tx, rmcTreeId)) {
						InsertRMCTreeState (tx, rmcTreeId, (RMCTreeNodeState) treeState[rmcTreeId]);
					} else {
						UpdateRMCTreeState (tx, rmcTreeId, (RMCTreeNodeState) treeState[rmcTreeId]);
					}
				}

				InternalCommit (tx);
			} catch (System.Data.Common.DbException ex) {
				InternalRollback (tx);
				throw ex;
			}
		}

		/// <summary>
		/// Any count above zero means tree state for this RMC already exists.
		/// </summary>
		private bool IsExistsRMCTreeState (FbTransaction tx, int objectID)
		{
			string sql = " SELECT COUNT(*) FROM rmc_tree_state WHERE rmc_sys_id = @rmc_sys_id;";

			FbCommand command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", objectID));

			int count = Convert.ToInt32 (command.ExecuteScalar ());
			if (count > 0) return true; else return false;
		}

		private void InsertRMCTreeState (FbTransaction tx, int objectID, RMCTreeNodeState tns)
		{
			// The flag is stored as 1 for expanded and 0 otherwise, matching the nonzero test in
			// LoadRMCTreeState.
			int expanded = (tns.IsExpanded ? 1 : 0);
			int position = tns.Position;

			string sql = null;
			FbCommand command = null;
			sql = " INSERT INTO rmc_tree_state (rmc_sys_id, expanded, node_position) VALUES (@rmc_sys_id, @expanded, @node_position);";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", objectID));
			command.Parameters.Add (new FbParameter ("@expanded", expanded));
			command.Parameters.Add (new FbParameter ("@node_position", position));
			command.ExecuteNonQuery ();
		}

		private void UpdateRMCTreeState (FbTransaction tx, int objectID, RMCTreeNodeState tns)
		{
			// Same encoding as the insert: 1 or 0 for expanded, and the position as given.
			int expanded = (tns.IsExpanded ? 1 : 0);
			int position = tns.Position;
			string sql = null;
			FbCommand command = null;
			sql = " UPDATE rmc_tree_state SET    expanded = @expanded, node_position = @node_position WHERE  rmc_sys_id = @rmc_sys_id;";
			command = CreateCommand (sql, tx);
			command.Parameters.Add (new FbParameter ("@rmc_sys_id", objectID));
			command.Parameters.Add (new FbParameter ("@expanded", expanded));
			command.Parameters.Add (new FbParameter ("@node_position", position));
			command.ExecuteNonQuery ();
		}

		/// <summary>
		/// Only ConnectionState.Open counts as active. A null connection, or any other state such
		/// as Closed or Broken, makes the public methods throw AlexDAOException.
		/// </summary>
		private bool IsConnectionActive {
			get {
				if (_conn != null && _conn.State == ConnectionState.Open) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// When the session has a transaction, the command is bound to it and to that transaction's
		/// connection, so reads see that transaction's uncommitted work. Otherwise it runs on _conn
		/// with no explicit transaction.
		/// </summary>
		private FbCommand CreateCommand (string cmdText)
		{
			if (_session.Transaction != null) {
				return new FbCommand (cmdText, ((FbTransaction) _session.Transaction).Connection, (FbTransaction) _session.Transaction);	
			} else {
				return new FbCommand (cmdText, _conn);
			}
		}
		
		/// <summary>
		/// Always binds to the given transaction and its connection. All writes here go through
		/// this overload.
		/// </summary>
		private FbCommand CreateCommand (string cmdText, FbTransaction tx)
		{
			return new FbCommand (cmdText, tx.Connection, tx);
		}

		/// <summary>
		/// Joins the session's transaction if there is one; otherwise it starts a new one on _conn
		/// that this class must commit or roll back.
		/// </summary>
		private FbTransaction InternalBeginTransaction ()
		{
			if (_session.Transaction != null) {
				return (FbTransaction) _session.Transaction;
			} else {
				return  _conn.BeginTransaction ();
			}
		}

		/// <summary>
		/// Does nothing for the session's own transaction, so the session decides when it is
		/// committed. A null tx is ignored.
		/// </summary>
		private void InternalCommit (FbTransaction tx)
		{
			if (_session.Transaction != null && _session.Transaction == tx) {
				return;
			} else {
				if (tx != null) {
					tx.Commit ();
				}
			}
		}

		/// <summary>
		/// Leaves the session's transaction for the session to roll back. tx is still null when
		/// InternalBeginTransaction itself threw, and that case is skipped.
		/// </summary>
		private void InternalRollback (FbTransaction tx)
		{
			if (_session.Transaction != null && _session.Transaction == tx) {
				return;
			} else { 
				if (tx != null) {
					tx.Rollback ();
				}
			}
		}

		/// <summary>
		/// Used on save. Null becomes "" and other text is trimmed, so text columns never receive
		/// NULL from here.
		/// </summary>
		private static string NullToZeroString (string str)
		{
			if (str == null) {
				return "";
			} else {
				return str.Trim ();
			}
		}

		/// <summary>
		/// Used on load. null, "" and whitespace-only strings all become null, and other text is
		/// returned trimmed.
		/// </summary>
		private static string ZeroStringToNull(string str) 
		{
			if (str == null) {
				return null;
			} else {
				if (str.Trim ().Length == 0) {
					return null;
				}
				return str.Trim ();
			}
		}

		/// <summary>
		/// Maps stored model codes to RMCModel: 1 and 2 to the MP models, 101 to 103 to the SX
		/// models. Any other code, including -1, becomes Unknown.
		/// </summary>
		private static RMCModel RMCModelID2Enum (int rmcModelID)
		{
			switch (rmcModelID)  {
				case 1: return RMCModel.MP200;
				case 2: return RMCModel.MP1200;
				case 101: return RMCModel.SX2400;
				case 102: return RMCModel.SX3200;
				case 103: return RMCModel.SX4800;
				default: return RMCModel.Unknown;
			}
		}

		/// <summary>
		/// This is the inverse of RMCModelID2Enum. Unknown and any unlisted member give -1, so for
		/// example a stored 7 loads as Unknown and is saved back as -1.
		/// </summary>
		private static int Enum2RMCModelID (RMCModel model)
		{
			switch (model) {
				case RMCModel.MP200: return 1;
				case RMCModel.MP1200: return 2;
				case RMCModel.SX2400: return 101;
				case RMCModel.SX3200: return 102;
				case RMCModel.SX4800: return 103;
				default: return -1;
			}
		}

		/// <summary>
		/// Codes 0, 1 and 2 map to None, Odd and Even. -1 and any other integer leave the default
		/// Unknown.
		/// </summary>
		private Parity Int32ToParity (int parity)
		{
			Parity value = Parity.Unknown;
			switch (parity) {
				case -1: value = Parity.Unknown; break;
				case 0: value = Parity.None; break;
				case 1: value = Parity.Odd; break;
				case 2: value = Parity.Even; break;
			}
			return value;
		}

		/// <summary>
		/// Unknown and any member not listed give -1, which Int32ToParity turns back into Unknown.
		/// </summary>
		private int ParityToInt32 (Parity parity)
		{
			int value = -1;
			switch (parity) {
				case Parity.Unknown: value = -1; break;
				case Parity.None: value = 0; break;
				case Parity.Odd: value = 1; break;
				case Parity.Even: value = 2; break;
			}
			return value;
		}

		/// <summary>
		/// Codes 0, 1 and 2 map to None, Software and Hardware. Any other value stays Unknown.
		/// </summary>
		private FlowControl Int32ToFlowControl (int flowControl)
		{
			FlowControl value = FlowControl.Unknown;
			switch (flowControl) {
				case -1: value = FlowControl.Unknown; break;
				case 0: value = FlowControl.None; break;
				case 1: value = FlowControl.Software; break;
				case 2: value = FlowControl.Hardware; break;
			}
			return value;
		}

		/// <summary>
		/// This is the inverse of Int32ToFlowControl, with -1 for Unknown and for unlisted members.
		/// </summary>
		private int FlowControlToInt32 (FlowControl flowControl)
		{
			int value = -1;
			switch (flowControl) {
				case FlowControl.Unknown: value = -1; break;
				case FlowControl.None: value = 0; break;
				case FlowControl.Software: value = 1; break;
				case FlowControl.Hardware: value = 2; break;
			}
			return value;
		}

		/// <summary>
		/// The codes start at 1, so a stored 0, like -1 or any unlisted value, reads as Unknown.
		/// </summary>
		private UseType Int32ToUseType (int useType)
		{
			UseType value = UseType.Unknown;
			switch (useType) {
			case -1:
				value = UseType.Unknown;
				break;
			case 1:
				value = UseType.DeviceConnection;
				break;
			case 2:
				value = UseType.SerialConsole;
				break;
			case 3:
				value = UseType.Modem;
				break;
			}
			return value;
		}

		/// <summary>
		/// This is the inverse of Int32ToUseType: DeviceConnection, SerialConsole and Modem map to
		/// 1, 2 and 3, and everything else to -1.
		/// </summary>
		private int UseTypeToInt32 (UseType useType)
		{
			int value = -1;
			switch (useType) {
			case UseType.Unknown:
				value = -1;
				break;
			case UseType.DeviceConnection:
				value = 1;
				break;
			case UseType.SerialConsole:
				value = 2;
				break;
			case UseType.Modem:
				value = 3;
				break;
			}
			return value;
		}
	}
}
