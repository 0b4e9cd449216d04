/*
 * Provides the view-menu entry for the single background session view and creates it docked at the
 * bottom. EnsureVisiblity creates and adds the view on first use, shows the pane again if it is
 * hidden, and otherwise returns Ignored. Get looks up the registered instance of this factory.
 */
using System.Windows.Forms;

using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Connection;

using Tallelio.Alex.Views;

namespace Tallelio.Alex.Views
{
	/// <summary>
	/// Summary description for SessionViewFactory.
	/// </summary>
	public class SessionViewFactory : AlSingletonViewFactory
	{
		public SessionViewFactory()
		{
		}

		public override AlMenuItem ConstructMenu(){
            AlMenuItem mi = new AlMenuItem(this,"session-view");
			mi.Text = AlEnv.Strings.GetString("Menu.BackgroundSessionView");
			mi.Order = 3040;
			return mi;
		}
        
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu){}
		
		public override FeatureTarget Target{
			get{return FeatureTarget.ViewMenu;}
		}
        
		public override ViewCreationResult CreateFirst(AlexObject target){
			ViewCreationResult vr = new ViewCreationResult();
			vr.view = new BackgroundSessionView();
			vr.result = CommandResult.Succeeded;
            vr.title = AlEnv.Strings.GetString("Form.BackgroundSessionView.Title");
			vr.position = ViewPosition.DockBottom;
			return vr;
		}

        public BackgroundSessionView ViewControl{
			get{return (BackgroundSessionView)_view;}
		}
	
		/// <summary>
		/// Returns the result of creation when the view is new, Succeeded when it was hidden and is
		/// shown again, and Ignored when it is already visible.
		/// </summary>
		public CommandResult EnsureVisiblity(){
			if(_view==null){
				ViewCreationResult vr = CreateView(null,"session-view"); //null may be ok but anyway
                if(vr.result==CommandResult.Succeeded){
					AlEnv.AlexContainer.AddView(vr);
                }
				return vr.result;
			}else{
				if(!_view.ViewControl.Visible){
					AlEnv.AlexContainer.ShowPane(_view.ViewControl,true);
					return CommandResult.Succeeded;
				}else{
					return CommandResult.Ignored;
				}
			}
		}

		public static SessionViewFactory Get(){
			return (SessionViewFactory)(AlEnv.Features.GetFeature(typeof(SessionViewFactory)));
		}
	}
}
