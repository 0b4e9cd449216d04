/*
 * Names nine properties, each tagged with a description key under Enum.SerialPortProperty; the
 * type-level attribute is given this enum's own type, as in the sibling property enum.
 */
using System;
using Tallelio.Alex.Resources;
using Tallelio.Alex.RMCCommander.Resources;

namespace Tallelio.Alex.RMCCommander.Views
{
	[CommanderEnumDesc(typeof(SerialPortProperty))]
	public enum SerialPortProperty
	{
		/// <summary>
		/// Members take implicit values 0 to 8 in declaration order, and each key is a literal, so
		/// renaming a member leaves its key unchanged.
		/// </summary>
		[EnumValue(Description="Enum.SerialPortProperty.BaudRate")]
		BoudRate,

		[EnumValue(Description="Enum.SerialPortProperty.Parity")]
		Parity,

		[EnumValue(Description="Enum.SerialPortProperty.DataSize")]
		DataSize,

		[EnumValue(Description="Enum.SerialPortProperty.FlowControl")]
		FlowControl,

		[EnumValue(Description="Enum.SerialPortProperty.StopBits")]
		StopBits,

		[EnumValue(Description="Enum.SerialPortProperty.TargetType")]
		TargetType,

		[EnumValue(Description="Enum.SerialPortProperty.Description")]
		Description,
		
		[EnumValue(Description="Enum.SerialPortProperty.NetworkInfoTime")]
		NetworkInfoTime,

		[EnumValue(Description="Enum.SerialPortProperty.TargetCheckTime")]
		TargetCheckTime
	}
}
