using System;
using System.Collections;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// Spy config data.
	/// </summary>
	public class SpyConfigData : ICloneable
	{
		// variable
		private ArrayList _spyEntries = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SpyConfigData()
		{
			// create
			_spyEntries = new ArrayList();
		}

		/// <summary>
		/// Gets the SpyEntries.
		/// </summary>
		public IEnumerable SpyEntries
		{
			// Exposed as IEnumerable so callers change the list only through Add, Remove and
			// RemoveAt.
			get { return _spyEntries; }
		}

		/// <summary>
		/// Add the spy entry.
		/// </summary>
		/// <param name="entry"></param>
		public void Add(SpyEntry entry)
		{
			_spyEntries.Add(entry);
		}

		/// <summary>
		/// Remove the spy entry.
		/// </summary>
		/// <param name="entry"></param>
		public void Remove(SpyEntry entry)
		{
			// ArrayList.Remove compares with Equals, which SpyEntry does not override, so only
			// this exact instance is removed, not an equal-looking one.
			_spyEntries.Remove(entry);
		}

		/// <summary>
		/// Remove the spy entry at specified index.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			_spyEntries.RemoveAt(index);
		}

		/// <summary>
		/// Clone.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// new
			SpyConfigData data = new SpyConfigData();

			// copy
			foreach (SpyConfigData.SpyEntry entry in SpyEntries)
			{
				// Every entry is cloned, so editing the copy leaves the original, for example the
				// loaded snapshot, unchanged.
				data.Add((SpyEntry)entry.Clone());
			}

			// return
			return data;
		}

		/// <summary>
		/// Spy entry class.
		/// </summary>
		public class SpyEntry : ICloneable
		{
			/// <summary>
			/// Port type.
			/// </summary>
			public enum PortType : int
			{
				/// <summary>
				/// These numeric values are only used in memory here; GetPortString decides the
				/// text sent to the device.
				/// </summary>
				COM = 0x00,
				RMC = 0x01,
				TARGET = 0x02,
				MAIL = 0x03,
				SYSLOG = 0x04
			};

			// variable.
			private PortType _srcType;
			/// <summary>
			/// Fields start at -1 until set; a COM entry whose number was never set formats as
			/// "com-1".
			/// </summary>
			private int _srcComPortNumber = -1;
			private string _srcTargetType;
			private string _srcDescription;
			private bool _isFilterEnabled;
			private int _filterNumber = -1;
			private PortType _destType;
			private int _destMailPortNumber = -1;
			private string _destMailAddress;
			private string _destHost;

			/// <summary>
			/// Gets the port string.
			/// </summary>
			/// <param name="type"></param>
			/// <param name="portNumber"></param>
			/// <returns></returns>
			protected string GetPortString(PortType type, int portNumber)
			{
				// Port number 3 gives "com3", "ml3" or "target3"; RMC ignores the number. SYSLOG
				// is handled by the host overload and yields "unknown" here.
				switch (type)
				{
					case PortType.COM:
						return string.Format("com{0}", portNumber);
					case PortType.RMC:
						return "rmc";
					case PortType.MAIL:
						return string.Format("ml{0}", portNumber);
					case PortType.TARGET:
						return string.Format("target{0}", portNumber);
					default:
						return "unknown";
				}
			}

			/// <summary>
			/// Gets the port string.
			/// </summary>
			/// <param name="type"></param>
			/// <param name="host"></param>
			/// <returns></returns>
			protected string GetPortString(PortType type, string host)
			{
				switch (type)
				{
					case PortType.SYSLOG:
						return string.Format("syslog:{0}", host);
					default:
						return "unknown";
				}
			}

			/// <summary>
			/// Gets the SourceType.
			/// </summary>
			public PortType SourceType
			{
				get { return _srcType; }
				set { _srcType = value; }
			}

			/// <summary>
			/// Gets the DestinationType.
			/// </summary>
			public PortType DestinationType
			{
				get { return _destType; }
				set { _destType = value; }
			}

			/// <summary>
			/// Gets the SourcePortNumber.
			/// </summary>
			public int SourcePortNumber
			{
				get { return _srcComPortNumber; }
				set { _srcComPortNumber = value; }
			}

			/// <summary>
			/// Gets the DestinationPortNumber.
			/// </summary>
			public int DestinationPortNumber
			{
				get { return _destMailPortNumber; }
				set { _destMailPortNumber = value; }
			}

			/// <summary>
			/// Gets the SourceTargetType.
			/// </summary>
			public string SourceTargetType
			{
				get { return _srcTargetType; }
				set { _srcTargetType = value; }
			}

			/// <summary>
			/// Gets the SourceDescription.
			/// </summary>
			public string SourceDescription
			{
				get { return _srcDescription; }
				set { _srcDescription = value; }
			}

			/// <summary>
			/// Gets the DestinationMailAddress.
			/// </summary>
			public string DestinationMailAddress
			{
				get { return _destMailAddress; }
				set { _destMailAddress = value; }
			}

			/// <summary>
			/// Gets the destination host.
			/// </summary>
			public string DestinationHost
			{
				get { return _destHost; }
				set { _destHost = value; }
			}

			/// <summary>
			/// Gets the IsFilterEnabled.
			/// </summary>
			public bool IsFilterEnabled
			{
				get { return _isFilterEnabled; }
				set { _isFilterEnabled = value; }
			}
	
			/// <summary>
			/// Gets the FilterNumber.
			/// </summary>
			public int FilterNumber
			{
				get { return _filterNumber; }
				set { _filterNumber = value; }
			}

			/// <summary>
			/// Gets the SourcePortString.
			/// </summary>
			public string SourcePortString
			{
				// The source is always formatted from the number, so a SYSLOG source comes out as
				// "unknown".
				get { return GetPortString(SourceType, SourcePortNumber); }
			}

			/// <summary>
			/// Gets the DestinationPortString.
			/// </summary>
			public string DestinationPortString
			{
				get 
				{
					// SYSLOG destinations are identified by host, every other type by port number.
					if (DestinationType == PortType.SYSLOG)
						return GetPortString(DestinationType, DestinationHost);

					return GetPortString(DestinationType, DestinationPortNumber); 
				}
			}

			/// <summary>
			/// Gets the FilterString.
			/// </summary>
			public string FilterString
			{
				// FilterNumber 2 gives "tfl2"; with the default -1 it gives "tfl-1", so it is only
				// used when IsFilterEnabled is true.
				get { return string.Format("tfl{0}", FilterNumber); }
			}

			/// <summary>
			/// Clone.
			/// </summary>
			/// <returns></returns>
			public object Clone()
			{
				// new entry
				SpyEntry entry = new SpyEntry();

				// clone
				entry.SourceType = SourceType;
				entry.DestinationType = DestinationType;
				entry.SourcePortNumber = SourcePortNumber;
				// Null checks are needed because string.Copy throws on null.
				entry.SourceTargetType = SourceTargetType == null ? null : string.Copy(SourceTargetType);
				entry.SourceDescription = SourceDescription == null ? null : string.Copy(SourceDescription);
				entry.IsFilterEnabled = IsFilterEnabled;
				entry.FilterNumber = FilterNumber;
				entry.DestinationPortNumber = DestinationPortNumber;
				entry.DestinationMailAddress = DestinationMailAddress == null ? null : string.Copy(DestinationMailAddress);
				entry.DestinationHost = DestinationHost == null ? null : string.Copy(DestinationHost);

				// return
				return entry;
			}
		}
	}
}
