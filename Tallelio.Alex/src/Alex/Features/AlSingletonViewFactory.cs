/*
 * Keeps at most one view per factory. The first CreateView builds the view through the subclass's
 * CreateFirst and stores it, and later requests return that stored view marked Ignored. Toggle
 * uses the stored view either to add it to the container the first time or to flip its pane
 * between hidden and shown.
 */
using Tallelio.Alex.Objects;
using Tallelio.Alex.Views;

namespace Tallelio.Alex.Features
{
	public abstract class AlSingletonViewFactory : AlViewFactory
	{
		protected IAlSingletonView _view;

		//最初の生成要求時に呼ばれる
		public abstract ViewCreationResult CreateFirst(AlexObject target);

		public bool Available
		{
			get{return _view!=null;}
		}

		public bool Visible
		{
			// Requires a created view; if _view is null, reading this property throws.
			get{return _view.ViewControl.Visible;}
		}

		public IAlSingletonView View
		{
			get{return _view;}
		}

		////////////////override メソッド群 ////////////////////////////
		public override ViewCreationResult CreateView(AlexObject target, string command_id)
		{
			if(_view!=null) return new ViewCreationResult(){view = _view, result = CommandResult.Ignored};//生成済みなら ignored を返す
			ViewCreationResult r = CreateFirst(target);	//一度も生成されていない
			// The view is stored even when the result is not Succeeded. It becomes null if the
			// created view is not an IAlSingletonView, in which case Available stays false.
			_view = r.view as IAlSingletonView;
			return r;
		}
		/// <summary>
		/// The default hide and show only report success, so Toggle always switches the pane. A
		/// subclass can override them and return another result to stop the switch.
		/// </summary>
		public virtual ViewCreationResult HideView(AlexObject target)
		{
			return new ViewCreationResult(){view = _view, result = CommandResult.Succeeded};
		}
		public virtual ViewCreationResult ShowView(AlexObject target)
		{
			return new ViewCreationResult(){view = _view, result = CommandResult.Succeeded};
		}
		///////////////メソッド群//////////////////////////////

		public void Toggle(AlexObject t, string cmd_id)
		{
			if(!Available)
			{
				ViewCreationResult r = CreateView(t,cmd_id);
				// Only a successful first creation is added to the container.
				if(r.result==CommandResult.Succeeded)
					AlEnv.AlexContainer.AddView(r);
			}
			else
			{
				if(Visible){
					ViewCreationResult r = this.HideView(t);
					if(r.result==CommandResult.Succeeded){
						AlEnv.AlexContainer.ShowPane(r.view.ViewControl, false);
					}
				}else{
					ViewCreationResult r = this.ShowView(t);
					if(r.result==CommandResult.Succeeded){
						AlEnv.AlexContainer.ShowPane(r.view.ViewControl, true);
					}
				}
			}
		}
	}
}
