/*
 * Declares the storage contract for the application's data: a global password, per-RMC connection
 * parameters, options, RMC objects and the tree state, each with paired load and save calls, plus
 * the session they use.
 */
using System.Collections;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Data
{
	/// <summary>
	/// access to the stored settings, options and RMC objects
	/// </summary>
	public interface IAlexDAO
	{
		AlexDBSession Session
		{
			get;
		}
		string LoadGlobalPassword();
		void SaveGlobalPassword(string password);
		RMCConnectionParam LoadRMCConnectionParam(RMC rmc);
		void SaveRMCConnectionParam(RMCConnectionParam param);
		void LoadOptions(AlOptions options);
		void SaveOptions(AlOptions options);
		RMC LoadRMC(int objectID);
		void SaveRMC(RMC rmc);
		void RemoveRMC(RMC rmc);
		ArrayList LoadAllRMC();
		Hashtable LoadRMCTreeState();
		void SaveRMCTreeState(Hashtable treeState);
	}
}
