// Stand-in written for this project in place of the Crownwood.DotNetMagic library (toolbar), on a WinForms ToolStrip.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls.Command;

namespace Crownwood.DotNetMagic.Controls.Command
{
	public class CommandBase : Component
	{
		internal CommandBase(ToolStripItem item)
		{
			Item = item;
		}

		internal ToolStripItem Item { get; private set; }
		public string Tooltip { set { Item.ToolTipText = value; } }
	}

	public class ButtonCommand : CommandBase
	{
		public ButtonCommand(Image image, string text) : base(new ToolStripButton(text, image))
		{
		}

		// Only the tool bar button kind exists.
		public ButtonStyle ButtonStyle { set { } }
	}

	public class SeparatorCommand : CommandBase
	{
		public SeparatorCommand() : base(new ToolStripSeparator())
		{
		}
	}

	public class CommandControl : ToolStrip
	{
		readonly CommandBaseCollection _commands;

		public CommandControl()
		{
			_commands = new CommandBaseCollection(this);
		}

		public CommandBaseCollection Commands { get { return _commands; } }
		/// <summary>
		/// Style and Office2003GradBack are ignored in this stub, unlike DotNetMagic, where they
		/// change how the bar is drawn.
		/// </summary>
		public VisualStyle Style { set { } }
		public bool Office2003GradBack { set { } }
	}
}

namespace Crownwood.DotNetMagic.Controls
{
	public class ToolControl : CommandControl
	{
	}

	public class CommandBaseCollection : CollectionBase
	{
		readonly ToolStrip _owner;

		internal CommandBaseCollection(ToolStrip owner)
		{
			_owner = owner;
		}

		public CommandBase this[int index] { get { return (CommandBase)List[index]; } }

		public void AddRange(CommandBase[] values)
		{
			foreach (CommandBase c in values)
				List.Add(c);
		}

		protected override void OnInsertComplete(int index, object value) { _owner.Items.Insert(index, ((CommandBase)value).Item); }
	}
}
