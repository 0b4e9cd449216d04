/*
 * Extends the DotNetMagic menu command with the feature that owns it, a fixed command ID, a sort
 * order and the Alex objects it acts on. MenuComparer sorts these items by that order, lowest
 * first.
 */
using System;
using System.Collections;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Menus;

using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Menus
{
	/// <summary>
	/// MenuCommand にInformationを付加した物
	/// </summary>
	public class AlMenuItem : MenuCommand
	{
		AlFeature _owner;
		AlexObject[] _target;
		string _commandID;
		/// <summary>
		/// Sort key read by MenuComparer; lower values come first.
		/// </summary>
		int _order;
		
		public AlMenuItem(AlFeature f, string id)
		{
			_commandID = id;
			_owner = f;
		}

		public AlMenuItem(AlFeature f, string id, string text) : this(f, id)
		{
			this.Text = text;
		}
		
		public AlFeature Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}

		public string CommandID
		{
			get { return _commandID; }
		}
		
		public AlexObject[] TargetObject
		{
			get { return _target; }
			set { _target = value; }
		}
	}
	
	class MenuComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			// Returns a negative value when x sorts first; for example, orders 3 and 5 give -2.
			// Both arguments must be AlMenuItem, or the cast throws.
			return ((AlMenuItem)x).Order - ((AlMenuItem)y).Order;
		}
	}
	
	public class AlPopupMenu : PopupMenu
	{
		public AlPopupMenu()
		{
		}
	}
}
