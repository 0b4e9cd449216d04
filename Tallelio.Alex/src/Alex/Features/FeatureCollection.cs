/*
 * Loads features from assembly attributes and builds menus from them: global menu items and
 * per-target context menus, with items grouped by Order and separated at every hundred. Context
 * menus are built once per target and cached, so later calls only re-adjust the cached items for
 * the new objects. Every item gets one click handler, which dispatches on the item's Owner to a
 * command, a singleton view toggle, or a view factory whose successful views go to the container.
 * Features added after a target's menu is cached do not appear in that menu.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using Tallelio.Alex.Views;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Controls;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Features
{
	//////////////////////////////////////////////
	//ここからはalex内で使われるFeatures
	public class FeatureCollection:System.Collections.IEnumerable
	{
		private ArrayList _features;
		/// <summary>
		/// Keyed by FeatureTarget; entries are added but never removed here.
		/// </summary>
		private Hashtable _popupMenuCache;

		public FeatureCollection()
		{
			_features = new ArrayList();
			_popupMenuCache=new Hashtable();
		}

		public int Count
		{
			get{ return _features.Count; }
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _features.GetEnumerator();
		}
		
		public AlFeature GetFeatureAt(int index)
		{
			return (AlFeature)_features[index];
		}
		
		public AlFeature GetFeature(Type featuretype)
		{
			foreach(AlFeature f in _features) {
				// Exact type match only, so a subclass of featuretype is not found; the first
				// match wins.
				if(f.GetType()==featuretype)
					return f;
			}
			return null;
		}

		public void CreateGlobalMenuItems(MenuCommand menu, FeatureTarget target){
			ArrayList temp = new ArrayList();
			AlMenuItem child;
			AlexObject[] objs;
			foreach(AlFeature f in _features){
				// Each global item gets its own one-element array holding the tree object.
				objs = new AlexObject[1];
				objs[0] = AlEnv.RMCTree;
				if(f.Target == target){
					child = f.ConstructMenu();
					child.TargetObject = objs;
					SetClickEventHandler(child, objs);
					temp.Add(child);
				}
			}

			temp.Sort(new MenuComparer());
			InsertMenus(menu.MenuCommands, temp);
		}

		private void SetClickEventHandler(AlMenuItem menu, AlexObject[] targets){
			// Removing first keeps the handler attached once even when cached items pass through
			// here again.
			menu.Click-=new EventHandler(OnMenu);
			menu.Click+=new EventHandler(OnMenu); 
			menu.TargetObject=targets;
			foreach(MenuCommand child in menu.MenuCommands){
				if(child is AlMenuItem){
					SetClickEventHandler((AlMenuItem)child, targets);
				}
			}
		}

		public AlPopupMenu CreateContextMenu(FeatureTarget target, AlexObject[] obj)
		{
			AlPopupMenu ret=null;
			//キャッシュされていないとき
			if(!_popupMenuCache.ContainsKey(target)){ 
				ArrayList temp=new ArrayList();
				AlMenuItem child;
				ret=new AlPopupMenu();
				ret.Style=VisualStyle.Office2003;
				ret.Animate = Animate.No;
				foreach(AlFeature f in _features) {
					if(f.Target==target) {
						child = f.ConstructMenu();
						// Targets are null at build time; AdjustMenu supplies them later.
						SetClickEventHandler(child, null);
						f.AdjustMenu(obj, child);
						temp.Add(child);
					}
				}
				temp.Sort(new MenuComparer());
				InsertMenus(ret.MenuCommands, temp);
				_popupMenuCache.Add(target, ret);
			}else{ //キャッシュされているとき 
				// Only top-level items are re-adjusted here; their TargetObject is left unchanged.
				ret = (AlPopupMenu)_popupMenuCache[target];
				foreach(MenuCommand m in ret.MenuCommands){
					AlMenuItem child = m as AlMenuItem;
					if(child != null){
						child.Owner.AdjustMenu(obj, child);
					}
				}
			}
			return ret;
		}
		private void InsertMenus(MenuCommandCollection parent, ArrayList children){
			int lastGroup = 0;
			for (int i = 0; i < children.Count; i++){
				AlMenuItem child = (AlMenuItem)children[i];
				// Group is Order/100, e.g. orders 105, 110, 230 give groups 1, 1, 2, so one
				// separator goes before 230; a separator appears only when the group rises, so
				// this relies on the sorted input.
				if(i > 0 && lastGroup < child.Order/100){
					MenuCommand separator = new MenuCommand("-");
					parent.Add(separator);
				}	
				parent.Add(child);
				lastGroup = child.Order/100;
			}
		}

		public void AdjustMenu(AlPopupMenu popupMenu, AlexObject[] obj)
		{
			foreach(MenuCommand m in popupMenu.MenuCommands){
				AlMenuItem child = m as AlMenuItem;
				if(child != null){
					child.TargetObject = obj;
					child.Owner.AdjustMenu(obj, child);
					// Submenu items get the new targets and the click handler recursively.
					foreach(MenuCommand mm in child.MenuCommands){
						if(mm is AlMenuItem){
							SetClickEventHandler((AlMenuItem)mm, obj);
						}
					}	
				}
			}
		}

		private void OnMenu(object sender, EventArgs args)
		{
			try{
				AlMenuItem mi = (AlMenuItem)sender;
				if(mi.Owner is AlCommand){
					((AlCommand)mi.Owner).Exec(mi.TargetObject, mi.CommandID);
				}else if(mi.Owner is AlSingletonViewFactory){
					AlSingletonViewFactory f = (AlSingletonViewFactory)mi.Owner;
					// A singleton view toggles on the first target only, or on null when there are
					// no targets.
					AlexObject o = mi.TargetObject==null ? null : mi.TargetObject[0];
					f.Toggle(o, mi.CommandID);
				}else if(mi.Owner is AlViewFactory){

					//ここでnewされたView(ex SessionListView)同士が1つのFeatureを共有してはならない
					//FeatureはAlexContainerにAddされたViewのものだけを使えば十分
					foreach(AlexObject target in mi.TargetObject){
						// One view is created per target, and only results that succeeded are
						// added to the container.
						ViewCreationResult r = ((AlViewFactory)mi.Owner).CreateView(target, mi.CommandID);
						// Failed creations are dropped without notice.
						if(r.result == CommandResult.Succeeded){
							AlEnv.AlexContainer.AddView(r);
						}
					}
				}
			}
			catch(Exception){} //Ignore
		}

		public void AddFromAssembly(Assembly asm)
		{
			object[] attrs = asm.GetCustomAttributes(typeof(FeatureAttribute), false);
			foreach(object o in attrs) {
				FeatureAttribute a = (FeatureAttribute)o;
				// One feature per attribute; duplicates are not checked, and GetFeature returns
				// the first.
				_features.Add(a.CreateFeature());
			}
		}
	}
}
