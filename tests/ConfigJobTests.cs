using System;
using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.RMCCommander.Commands;
using Xunit;

namespace Tallelio.Tests
{
	public class ConfigJobTests
	{
		[Fact]
		public void ModelRules()
		{
			Assert.Equal(RMCModel.MP1200, AlexUtil.ParseRMCModel(" mp1200,"));
			Assert.Equal(RMCModel.Unknown, AlexUtil.ParseRMCModel("RMC900"));
			Assert.Equal(12, AlexUtil.GetRMCPortCount(RMCModel.MP1200));
			Assert.Equal(0, AlexUtil.GetRMCEtherPortCount(RMCModel.Unknown));
			Assert.Equal(2, AlexUtil.GetRMCEtherPortCount(RMCModel.MP200));
		}

		[Fact]
		public void SerialTextConversions()
		{
			Assert.Equal(Parity.Even, ComPortUtil.StringToParity("even"));
			Assert.Equal(Parity.Unknown, ComPortUtil.StringToParity("mark"));
			Assert.Equal("none", ComPortUtil.ParityToString(Parity.Unknown));
			Assert.Equal(FlowControl.Hardware, ComPortUtil.StringToFlowControl("hardware"));
			Assert.Equal("software", ComPortUtil.FlowControlToString(FlowControl.Software));
			Assert.Equal("none", ComPortUtil.FlowControlToString(FlowControl.Unknown));
			SerialConfigData d = new SerialConfigData(2);
			d.Ports[1].Description = "router";
			SerialConfigData c = (SerialConfigData)d.Clone();
			c.Ports[1].Description = "switch";
			Assert.Equal(2, c.Ports[1].PortNumber);
			Assert.Equal(UseType.DeviceConnection, c.Ports[0].UseType);
			Assert.Equal("router", d.Ports[1].Description);
		}

		[Fact]
		public void MailEncryptionText()
		{
			foreach (MailPortConstants.Encryption e in Enum.GetValues(typeof(MailPortConstants.Encryption)))
				Assert.Equal(e, MailPortUtil.StringToEncryption(MailPortUtil.EncryptionToString(e)));
			Assert.Equal("-", MailPortUtil.EncryptionToString(MailPortConstants.Encryption.None));
			Assert.Throws<ArgumentException>(() => MailPortUtil.StringToEncryption("pgp"));
		}
	}
}
