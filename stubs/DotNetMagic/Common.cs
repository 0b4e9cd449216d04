// Stand-in written for this project in place of the Crownwood.DotNetMagic library (Common).
namespace Crownwood.DotNetMagic.Common
{
	// Look-and-feel selector; this stand-in has a single look.
	public enum VisualStyle { Office2003 }

	public enum ButtonStyle { ToolBarButton }
}
