/*
 * Declares an attribute allowed only on enums, which passes its Type argument to EnumDescAttribute
 * unchanged.
 */
using System;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.RMCCommander.Resources {
    /// <summary>
	/// Enum用の属性
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum)]
	public class CommanderEnumDescAttribute : EnumDescAttribute{		
		public CommanderEnumDescAttribute(Type t):base(t) {
		}
	}
}
