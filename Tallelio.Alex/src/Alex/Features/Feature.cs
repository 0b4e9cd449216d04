/*
 * Sets the contract for features: each builds its menu item, adjusts it for the selected objects
 * and names where it attaches, while commands also run through Exec.
 */
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;


namespace Tallelio.Alex.Features
{
	/// <summary>
	/// A baseclass for every feature of ALEX
	/// </summary>
	public abstract class AlFeature
	{
		public AlFeature(){}
		public abstract AlMenuItem ConstructMenu();
		public abstract void AdjustMenu(AlexObject[] target, AlMenuItem menu);
		public abstract FeatureTarget Target{
			get;
		}		
	}

	public abstract class AlCommand : AlFeature
	{
		public abstract CommandResult Exec(AlexObject[] target,string command_id);

	}
}
