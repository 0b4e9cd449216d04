/*
 * Tests the data-access layer against a real database file. AlexDBFixture creates a temporary
 * folder, initialises the static AlexDB there and deletes the folder at the end. The "AlexDB"
 * collection shares one fixture across every class that touches AlexDB, and xunit does not run
 * those classes in parallel. Each test opens a session through WithDao, saves and loads through
 * IAlexDAO, and uses Scalar to read the stored rows directly with SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using Tallelio.Alex;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// Creates rmcc.fdb in a temporary folder; AlexDB is static, so tests using it share this collection.
	/// </summary>
	public class AlexDBFixture : IDisposable
	{
		/// <summary>
		/// The Guid makes the folder unique to each run.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "alexdb-" + Guid.NewGuid().ToString("N"));

		public AlexDBFixture()
		{
			Directory.CreateDirectory(Dir);
			AlexDB.InitializeDatabase(Dir);
		}

		public void Dispose()
		{
			// The recursive delete also removes the database created in the folder.
			Directory.Delete(Dir, true);
		}
	}

	/// <summary>
	/// Binds the name "AlexDB" to one shared fixture, which xunit passes to constructors that ask
	/// for it.
	/// </summary>
	[CollectionDefinition("AlexDB")]
	public class AlexDBCollection : ICollectionFixture<AlexDBFixture> { }

	[Collection("AlexDB")]
	public class DaoTests
	{
		/// <summary>
		/// The session is closed even when the action throws, including when an assertion fails.
		/// </summary>
		static void WithDao(Action<IAlexDAO, AlexDBSession> action)
		{
			AlexDBSession session = AlexDB.CreateSession();
			try {
				action(AlexDB.CreateAlexDAO(session), session);
			} finally {
				session.Close();
			}
		}

		/// <summary>
		/// Runs raw SQL on the session's connection, bypassing the DAO, and returns the first
		/// column of the first row, to show what is actually stored.
		/// </summary>
		static object Scalar(AlexDBSession session, string sql)
		{
			IDbCommand c = session.Connection.CreateCommand();
			c.CommandText = sql;
			return c.ExecuteScalar();
		}

		static RMC Saved(IAlexDAO dao, RMCModel model)
		{
			RMC rmc = new RMC();
			rmc.Name = "rmc01";
			rmc.IPAddress = IPAddress.Parse("192.0.2.10");
			rmc.MAC = new MACAddress("00:03:45:00:00:60");
			rmc.Model = model;
			// Saving assigns an ObjectID, and the RMC stops being new.
			dao.SaveRMC(rmc);
			return rmc;
		}

		/// <summary>
		/// Finds the record among all loaded RMCs by its ObjectID, and returns null once it has
		/// been removed.
		/// </summary>
		static RMC Reload(IAlexDAO dao, RMC rmc)
		{
			foreach (RMC r in dao.LoadAllRMC())
				if (r.ObjectID == rmc.ObjectID) return r;
			return null;
		}

		[Fact]
		public void RMCWithPortsRoundTripsAndModelChangeRebuildsPorts()
		{
			WithDao((dao, session) => {
				RMC rmc = Saved(dao, RMCModel.MP200);
				Assert.False(rmc.IsNewObject);
				RMCPort p = rmc.GetPortByPortNumber(1);
				// The spaces around the description are trimmed in the round trip; it reads back
				// as "router".
				p.Description = " router ";
				p.Speed = 9600;
				p.Parity = Parity.Even;
				p.FlowControl = FlowControl.Hardware;
				p.UseType = UseType.Modem;
				dao.SaveRMC(rmc);
				RMC r = Reload(dao, rmc);
				Assert.Equal("rmc01", r.Name);
				Assert.Equal(rmc.IPAddress, r.IPAddress);
				Assert.Equal(rmc.MAC, r.MAC);
				Assert.Equal(RMCModel.MP200, r.Model);
				RMCPort q = r.GetPortByPortNumber(1);
				Assert.Equal(p.ObjectID, q.ObjectID);
				Assert.Equal("router", q.Description);
				Assert.Equal(9600, q.Speed);
				Assert.Equal(Parity.Even, q.Parity);
				Assert.Equal(FlowControl.Hardware, q.FlowControl);
				Assert.Equal(UseType.Modem, q.UseType);
				// A port that was never set reads back with a null description and a speed of -1.
				Assert.Null(r.GetPortByPortNumber(2).Description);
				Assert.Equal(-1, r.GetPortByPortNumber(2).Speed);
				string count = "SELECT COUNT(*) FROM rmc_serial_port WHERE rmc_sys_id = " + rmc.ObjectID;
				// An MP200 has two port rows.
				Assert.Equal(2, Convert.ToInt32(Scalar(session, count)));

				// Saving the RMC as an MP1200 replaces its rows: there are then 12, port 1 has
				// lost its description, and port 12 is already saved.
				r.Model = RMCModel.MP1200;
				dao.SaveRMC(r);
				Assert.Equal(12, Convert.ToInt32(Scalar(session, count)));
				RMC r2 = Reload(dao, rmc);
				Assert.Equal(12, r2.PortCount);
				Assert.Null(r2.GetPortByPortNumber(1).Description);
				Assert.False(r2.GetPortByPortNumber(12).IsNewObject);

				// Removing the RMC also deletes its port rows.
				dao.RemoveRMC(r2);
				Assert.Null(Reload(dao, rmc));
				Assert.Equal(0, Convert.ToInt32(Scalar(session, count)));
			});
		}

		[Fact]
		public void FailedInsertRollsBackAndResetsTheID()
		{
			WithDao((dao, session) => {
				RMC rmc = new RMC();
				// A 300-character name fails the insert with AlexDAOException. The object stays
				// new, so the next save inserts it again.
				rmc.Name = new string('x', 300);
				rmc.IPAddress = IPAddress.Loopback;
				Assert.Throws<AlexDAOException>(() => dao.SaveRMC(rmc));
				Assert.True(rmc.IsNewObject);
				rmc.Name = "ok";
				dao.SaveRMC(rmc);
				Assert.Equal("ok", Reload(dao, rmc).Name);
				session.BeginTransaction();
				dao.RemoveRMC(rmc);
				session.Commit();
				// The test passes only if Rollback after a Commit does not throw.
				session.Rollback();
			});
		}

		[Fact]
		public void ConnectionParamsAreStoredEncrypted()
		{
			WithDao((dao, session) => {
				RMC rmc = Saved(dao, RMCModel.MP200);
				RMCConnectionParam cp = new RMCConnectionParam(rmc);
				cp.Address = rmc.IPAddress;
				cp.HostName = "host";
				cp.Method = AlexConnectionParam.ConnectionMethod.SSH1;
				cp.AuthType = AlexConnectionParam.SSHAuthType.PublicKey;
				cp.LoginAccount = "admin";
				cp.Password = new string('p', 47);
				dao.SaveRMCConnectionParam(cp);
				cp.EnablePassword = "enable";
				// The second save updates the same record with the enable password added.
				dao.SaveRMCConnectionParam(cp);
				RMCConnectionParam l = dao.LoadRMCConnectionParam(rmc);
				Assert.Equal(new object[] {rmc.IPAddress, "host", AlexConnectionParam.ConnectionMethod.SSH1, AlexConnectionParam.SSHAuthType.PublicKey, "admin", cp.Password, "enable"},
					new object[] {l.Address, l.HostName, l.Method, l.AuthType, l.LoginAccount, l.Password, l.EnablePassword});
				// The login name is stored in a form that does not contain the plain text.
				string stored = (string)Scalar(session, "SELECT login_account FROM rmc_connection_param WHERE rmc_sys_id = " + rmc.ObjectID);
				Assert.DoesNotContain("admin", stored);
				dao.RemoveRMC(rmc);
			});
		}

		[Fact]
		public void GlobalPasswordOptionsAndTreeStateRoundTrip()
		{
			WithDao((dao, session) => {
				// The empty default is checked only when no row exists, since the shared database
				// may already hold a password.
				if (Convert.ToInt32(Scalar(session, "SELECT COUNT(*) FROM alex_global_password")) == 0)
					Assert.Equal("", dao.LoadGlobalPassword());
				dao.SaveGlobalPassword("secret");
				dao.SaveGlobalPassword("secret2");
				Assert.Equal("secret2", dao.LoadGlobalPassword());
				// The last save wins, and the stored column does not hold the plain text.
				Assert.NotEqual("secret2", Scalar(session, "SELECT global_password FROM alex_global_password"));

				AlOptions o = new AlOptions();
				o.SetOption("a", "1");
				o.SetOption("b", "2");
				dao.SaveOptions(o);
				o.SetOption("a", "3");
				dao.SaveOptions(o);
				AlOptions l = new AlOptions();
				l.SetOption("stale", "x");
				// Loading replaces the whole set: "stale" is gone, and "a" has its last saved
				// value.
				dao.LoadOptions(l);
				Assert.Equal("3", l.GetOptionValue("a"));
				Assert.Equal("2", l.GetOptionValue("b"));
				Assert.Null(l.GetOptionValue("stale"));

				Hashtable state = new Hashtable();
				RMCTreeNodeState s = new RMCTreeNodeState();
				s.IsExpanded = true;
				s.Position = 4;
				state[7] = s;
				dao.SaveRMCTreeState(state);
				s.IsExpanded = false;
				// Saving again with the same key 7 updates the state instead of adding to it.
				dao.SaveRMCTreeState(state);
				RMCTreeNodeState t = (RMCTreeNodeState)dao.LoadRMCTreeState()[7];
				Assert.False(t.IsExpanded);
				Assert.Equal(4, t.Position);
			});
		}
	}
}
