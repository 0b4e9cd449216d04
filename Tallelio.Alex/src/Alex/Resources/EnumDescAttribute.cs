/*
 * Two attributes: one for enums, which also holds one StringResources shared by the whole process,
 * and one for enum fields that carries a Description string.
 */
using System;

namespace Tallelio.Alex.Resources
{
	/// <summary>
	/// Marks an enum whose [EnumValue] descriptions are keys into StringResources.
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum)]
	public class EnumDescAttribute : Attribute
	{
		/// <summary>
		/// Static, so every reader sees the one instance last assigned through StringResources; it
		/// is null until something sets it.
		/// </summary>
		private static StringResources _stringResources;

		public EnumDescAttribute(Type t) {}

		public static StringResources StringResources
		{
			get { return _stringResources; }
			set { _stringResources = value; }
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class EnumValueAttribute : Attribute
	{
		private string _description;

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
	}
}
