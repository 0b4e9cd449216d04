/*
 * Names four properties, each marked with a description key built from Enum.RMCProperty plus the
 * member name; the type-level attribute receives this enum's own type.
 */
using System;
using Tallelio.Alex.Resources;
using Tallelio.Alex.RMCCommander.Resources;

namespace Tallelio.Alex.RMCCommander.Views
{
	[CommanderEnumDesc(typeof(RMCProperty))]
	public enum RMCProperty
	{
		[EnumValue(Description="Enum.RMCProperty.Model")]
		Model,

		[EnumValue(Description="Enum.RMCProperty.Version")]
		Version,

		[EnumValue(Description="Enum.RMCProperty.Address")]
		Address,

		[EnumValue(Description="Enum.RMCProperty.MAC")]
		MAC
	}
}
