using System;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex
{
	/// <summary>
	/// Model-dependent facts about an RMC.
	/// </summary>
	public static partial class AlexUtil
	{
		/// <summary>
		/// Serial ports: the model's value is its port count (Unknown has none).
		/// </summary>
		public static int GetRMCPortCount(RMCModel m)
		{
			return (int)m;
		}

		/// <summary>
		/// Every known model has eth0 and eth1; Unknown has none, so its network dialog is refused.
		/// </summary>
		public static int GetRMCEtherPortCount(RMCModel m)
		{
			return m == RMCModel.Unknown ? 0 : 2;
		}

		/// <summary>
		/// IL16 index 2, the RMC icon.
		/// </summary>
		public static int GetImageIndexForRMC(RMC rmc)
		{
			return 2;
		}

		public static string GetRMCModelString(RMCModel m)
		{
			return m == RMCModel.Unknown ? "Unknown" : "RouteMagic Controller " + m;
		}

		public static string GetRMCModelShortString(RMCModel m)
		{
			return m == RMCModel.Unknown ? "-" : m.ToString();
		}

		/// <summary>
		/// The text after "Hardware model      :", e.g. "MP1200"; unknown names give Unknown.
		/// </summary>
		public static RMCModel ParseRMCModel(string hwModelText)
		{
			string name = hwModelText == null ? "" : hwModelText.Trim().TrimEnd(',');
			foreach (RMCModel m in Enum.GetValues(typeof(RMCModel)))
				if (m != RMCModel.Unknown && string.Equals(m.ToString(), name, StringComparison.OrdinalIgnoreCase))
					return m;
			return RMCModel.Unknown;
		}
	}
}
