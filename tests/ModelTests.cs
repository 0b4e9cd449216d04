/*
 * Unit tests for the object model. An RMC builds its port array from its model, and an RMCTree
 * tells its listeners only when Refresh is called. The tree finds its members by name or by MAC,
 * and a visitor can walk every port under it. MACAddress reads three input forms and maps address
 * ranges to a model. AlOptions returns a caller's default for keys it lacks. Each test builds its
 * own objects, so the tests share no state.
 */
using System.Collections;
using Tallelio.Alex;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;
using Xunit;

namespace Tallelio.Tests
{
	public class ModelTests
	{
		/// <summary>
		/// Updated is counted, and the sender must be the tree itself, so a notification raised by
		/// a child RMC would fail the test.
		/// </summary>
		class Listener : IAlObjectListener
		{
			public int Count;
			public void Updated(AlexObject obj) { Assert.IsType<RMCTree>(obj); Count++; }
		}

		/// <summary>
		/// Only RMCPort is overridden, so the visitor counts every port it reaches while walking
		/// the tree.
		/// </summary>
		class PortCounter : DefaultVisitor
		{
			public int Ports;
			public override object RMCPort(RMCPort target) { Ports++; return null; }
		}

		/// <summary>
		/// A null mac leaves MAC null, which gives the tree test an RMC that can only be found by
		/// name.
		/// </summary>
		static RMC NewRMC(string name, string mac, RMCModel model)
		{
			RMC rmc = new RMC();
			rmc.Name = name;
			rmc.MAC = mac == null ? null : new MACAddress(mac);
			rmc.Model = model;
			return rmc;
		}

		[Fact]
		public void ModelSetterRebuildsPortsOnlyOnChange()
		{
			RMC rmc = new RMC();
			Assert.True(rmc.IsNewObject);
			Assert.Equal("000000000000", rmc.RMCID);
			Assert.Equal(0, rmc.PortCount);
			// Setting a model builds its ports. MP200 gives two, numbered from 1, each parented to
			// the RMC and with speed -1.
			rmc.Model = RMCModel.MP200;
			RMCPort[] ports = rmc.Ports;
			Assert.Equal(2, rmc.PortCount);
			Assert.Same(rmc, ports[1].Parent);
			Assert.Equal(2, ports[1].PortNumber);
			Assert.Equal(-1, ports[0].Speed);
			// Port numbers are 1-based, so both 0 and one past the count give null.
			Assert.Null(rmc.GetPortByPortNumber(0));
			Assert.Null(rmc.GetPortByPortNumber(3));
			// Assigning the same model again keeps the existing port objects. Only a different
			// model replaces them, and MP1200 gives 12 new ones.
			rmc.Model = RMCModel.MP200;
			Assert.Same(ports[0], rmc.GetPortByPortNumber(1));
			rmc.Model = RMCModel.MP1200;
			Assert.Equal(12, rmc.Ports.Length);
			Assert.NotSame(ports[0], rmc.GetPortByPortNumber(1));
			rmc.MAC = new MACAddress("00:03:45:02:00:0a");
			Assert.Equal("00034502000A", rmc.RMCID);
		}

		[Fact]
		public void TreeNotifiesOnlyOnRefreshAndFindsByNameAndMac()
		{
			RMCTree tree = new RMCTree();
			Listener l = new Listener();
			tree.AddEventListener(l);
			// The trailing blank in the first name still lets FindRMC("rmc01") match it below. The
			// second RMC has no MAC.
			RMC a = NewRMC("rmc01 ", "000345000060", RMCModel.MP200), b = NewRMC("rmc02", null, RMCModel.MP1200);
			tree.AddChild(a);
			tree.AddChild(b);
			// AddChild notifies no one. The single Refresh below gives one notification for both
			// additions.
			Assert.Equal(0, l.Count);
			tree.Refresh();
			Assert.Equal(1, l.Count);
			Assert.Same(a, tree.FindRMC("rmc01"));
			Assert.Same(a, tree.FindRMC(new MACAddress("00:03:45:00:00:60")));
			Assert.Null(tree.FindRMC((MACAddress)null));
			// Neither a null MACAddress nor a zero one matches, not even the RMC whose MAC is
			// null.
			Assert.Null(tree.FindRMC(new MACAddress(0)));
			Assert.Null(tree.FindRMC("rmc03"));
			PortCounter v = new PortCounter();
			tree.ApplyVisitor(v);
			// 14 is the 2 ports of the MP200 plus the 12 of the MP1200.
			Assert.Equal(14, v.Ports);
			tree.RemoveChild(a);
			tree.RemoveEventListener(l);
			tree.Refresh();
			// The count stays at 1 because the listener was removed before this Refresh.
			Assert.Equal(1, l.Count);
			Assert.Null(tree.FindRMC("rmc01"));
		}

		[Fact]
		public void MacAddressParsesAndTellsTheRMCModel()
		{
			MACAddress m = new MACAddress("00:03:45:00:00:60");
			// LongVal holds the six bytes big-endian in the low 48 bits. The colon form, the bare
			// hex form and the byte array all give an equal value.
			Assert.Equal(0x000345000060UL, m.LongVal);
			Assert.Equal(m, new MACAddress("000345000060"));
			Assert.Equal(m, new MACAddress(new byte[] {0, 3, 0x45, 0, 0, 0x60}));
			Assert.Equal("00:03:45:00:00:60", m.StrVal);
			Assert.Equal("000345000060", m.HexString);
			Assert.True(m.IsRMCAddress);
			Assert.Equal(RMCModel.MP200, m.GetRMCModel());
			Assert.Equal(RMCModel.MP200, new MACAddress("000345000400").GetRMCModel());
			Assert.Equal(RMCModel.MP1200, new MACAddress("000345020000").GetRMCModel());
			Assert.Equal(RMCModel.Unknown, new MACAddress("000345000100").GetRMCModel());
			Assert.Equal(RMCModel.Unknown, new MACAddress("000345030000").GetRMCModel());
			MACAddress other = new MACAddress("001122000060");
			Assert.False(other.IsRMCAddress);
			Assert.Equal(RMCModel.Unknown, other.GetRMCModel());
		}

		[Fact]
		public void OptionsFallBackToTheDefault()
		{
			AlOptions o = new AlOptions();
			o.SetOption("a", "1");
			Assert.Equal("1", o.GetOptionValue("a", "x"));
			Assert.Equal("x", o.GetOptionValue("b", "x"));
			Assert.Null(o.GetOptionValue("b"));
			o.Clear();
			Assert.Empty(o.OptionKeys);
		}
	}
}
