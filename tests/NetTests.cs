/*
 * Network tests. The Netns tests depend on a namespace with one veth adapter and a peer that
 * answers ping: they read the adapter list, read an ARP entry and run RMCDetector over the
 * adapter's subnet. The CSV test needs no network. It feeds one string through CSVParser twice and
 * records every event in the order it arrives.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Parser;
using Tallelio.NetUtil;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// Category Netns runs only inside namespace rmcd-pc of stubs/iphlpapi/netns.sh (run-tests.sh does that).
	/// </summary>
	public class NetTests
	{
		/// <summary>
		/// GetAddressBytes gives the bytes in network order, and BitConverter packs them into a
		/// uint without reordering them in memory. SendArp is given that form.
		/// </summary>
		static uint NetOrder(string ip)
		{
			return BitConverter.ToUInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
		}

		[Fact, Trait("Category", "Netns")]
		public void AdapterListHasTheVethWithoutLoopback()
		{
			// Loopback is not listed, so index 0 is the veth. A null at index 1 shows the list
			// ends there.
			NetworkAdapterInfo a = LocalNetworkInfo.GetAdapter(0);
			Assert.Equal("rmcd0", a.Name);
			Assert.Equal("10.253.0.1", a.IPAddress);
			Assert.Equal("255.255.255.240", a.NetMask);
			Assert.Equal(new byte[] {2, 0, 0, 0, 0, 1}, a.Address);
			Assert.Null(LocalNetworkInfo.GetAdapter(1));
		}

		[Fact, Trait("Category", "Netns")]
		public void SendArpReadsThePeerAfterPingAndFailsForAbsentHosts()
		{
			byte[] mac = new byte[6];
			// The ping comes first so that a neighbour entry for the peer exists when SendArp
			// reads it.
			Assert.Equal(IPStatus.Success, new System.Net.NetworkInformation.Ping().Send("10.253.0.2", 1000).Status);
			Assert.Equal(0, NetCommand.SendArp(NetOrder("10.253.0.2"), 0, mac));
			Assert.Equal(new byte[] {0, 3, 0x45, 2, 0, 1}, mac);
			// A host that is not on the segment gives a nonzero result, and the MAC is not read.
			Assert.Equal(67, NetCommand.SendArp(NetOrder("10.253.0.9"), 0, mac));
		}

		[Fact, Trait("Category", "Netns")]
		public void DetectorFindsTheRMCOnTheSegment()
		{
			SynchronizationContext.SetSynchronizationContext(null); // events then come in order, on the detector's threads
			RMCDetector d = new RMCDetector(5, 50);
			// The /28 mask gives 16 addresses. Without the network and broadcast addresses, 14
			// hosts remain, so the scan covers .1 to .14.
			Assert.Equal("10.253.0.1 - 10.253.0.14", d.FirstAddress + " - " + d.LastAddress);
			ArrayList found = new ArrayList();
			int percent = 0;
			ManualResetEvent finished = new ManualResetEvent(false);
			// Detect can fire on several detector threads at once, hence the lock around the
			// shared list.
			d.Detect += delegate(object s, DetectEventArgs e) { lock(found) found.Add(e.Address + " " + e.MAC + " " + e.MAC.GetRMCModel()); };
			d.Progress += delegate(object s, DetectProgressEventArgs e) { percent = e.Percent; };
			d.Finish += delegate { finished.Set(); };
			d.AsyncExecute();
			// The wait for Finish is capped at 10 s. Progress must reach 100 by then.
			Assert.True(finished.WaitOne(10000));
			Assert.Equal(new object[] {"10.253.0.2 00:03:45:02:00:01 " + RMCModel.MP1200}, found.ToArray());
			Assert.Equal(100, percent);
		}

		/// <summary>
		/// Each schema row is recorded as its column names joined by "|", each row as name|address,
		/// and each bad row as "error". With abortOnSchema set, Abort is called from inside the
		/// schema handler.
		/// </summary>
		static ArrayList Parse(string csv, bool abortOnSchema)
		{
			ArrayList seen = new ArrayList();
			CSVParser p = new CSVParser(new StringReader(csv));
			p.FetchSchemaRow += delegate(object s, FetchSchemaRowEventArgs e) {
				seen.Add(String.Join("|", e.ColumnNames));
				if(abortOnSchema)
					((CSVParser)s).Abort();
			};
			p.FetchRow += delegate(object s, FetchRowEventArgs e) { seen.Add(e.Row["name"] + "|" + e.Row["address"]); };
			p.FetchRowError += delegate(object s, FetchRowErrorEventArgs e) { seen.Add("error"); };
			p.Parse();
			return seen;
		}

		[Fact]
		public void CsvParserReadsHeaderRowsAndQuotedFieldsAndReportsMalformedRows()
		{
			// The expected list shows the header trimmed of the blank after its comma. Doubled
			// quotes inside a quoted field are read as one quote, and the blank line adds nothing.
			// Malformed lines each raise an error event, and "e," gives an empty address.
			string csv = "name, address\n\"a, \"\"b\"\"\",10.0.0.1\n\nc,10.0.0.2,extra\n\"open,10.0.0.3\nd\"x,10.0.0.4\ne,\n";
			Assert.Equal(new object[] {"name|address", "a, \"b\"|10.0.0.1", "error", "error", "error", "e|"}, Parse(csv, false).ToArray());
			// Aborting while the header is handled stops the parse before any data row.
			Assert.Equal(new object[] {"name|address"}, Parse(csv, true).ToArray());
		}
	}
}
