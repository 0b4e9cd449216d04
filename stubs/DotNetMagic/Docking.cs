// Stand-in written for this project in place of the Crownwood.DotNetMagic library (docking): docked panels with splitters, floating tool windows.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
	// Order matters: the project casts its own ViewPosition to State.
	public enum State { Floating, DockTop, DockBottom, DockLeft, DockRight }

	// One dockable unit wrapping a control.
	public class Content
	{
		public enum Property { DisplaySize, FloatingSize, DisplayLocation }

		public delegate void PropChangeHandler(Content obj, Property prop);

		Size _displaySize = new Size(200, 150), _floatingSize = new Size(300, 200);
		Point _displayLocation;

		internal Content(Control control, string title)
		{
			Control = control;
			Title = title;
		}

		public event PropChangeHandler PropertyChanged;

		public Control Control { get; private set; }
		internal string Title { get; private set; }
		internal WindowContent Host { get; set; }
		public bool Visible { get; internal set; }
		public bool IsDocked { get { return Host != null && Host.State != State.Floating; } }
		public WindowContent ParentWindowContent { get { return Visible ? Host : null; } }

		public Size DisplaySize
		{
			get { return _displaySize; }
			set { if (_displaySize != value) { _displaySize = value; OnChanged(Property.DisplaySize); } }
		}

		public Size FloatingSize
		{
			get { return _floatingSize; }
			set { if (_floatingSize != value) { _floatingSize = value; OnChanged(Property.FloatingSize); } }
		}

		public Point DisplayLocation
		{
			get { return _displayLocation; }
			set { if (_displayLocation != value) { _displayLocation = value; OnChanged(Property.DisplayLocation); } }
		}

		void OnChanged(Property prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, prop);
		}
	}

	public class ManagerContentCollection : CollectionBase
	{
		public Content Add(Control control, string title)
		{
			Content c = new Content(control, title);
			List.Add(c);
			return c;
		}
	}

	public class Window : ContainerControl
	{
		public State State { get; internal set; }
	}

	// A docking window: caption bar (double-click floats/docks, x hides), one tab per visible content when several.
	public class WindowContent : Window
	{
		readonly DockingManager _manager;
		readonly ArrayList _contents = new ArrayList();
		readonly Label _caption = new Label();
		readonly ToolStrip _tabs = new ToolStrip();
		readonly Panel _body = new Panel();
		readonly Splitter _splitter = new Splitter();
		Form _float;
		Content _active;
		State _docked = State.DockLeft;

		internal WindowContent(DockingManager manager)
		{
			_manager = manager;
			Panel header = new Panel();
			header.Dock = DockStyle.Top;
			header.Height = 20;
			header.BackColor = SystemColors.ActiveCaption;
			Label hide = new Label();
			hide.Text = "\u00d7";
			hide.TextAlign = ContentAlignment.MiddleCenter;
			hide.ForeColor = SystemColors.ActiveCaptionText;
			hide.Dock = DockStyle.Right;
			hide.Width = 20;
			hide.Click += delegate { if (_active != null) _manager.HideContent(_active); };
			_caption.Dock = DockStyle.Fill;
			_caption.TextAlign = ContentAlignment.MiddleLeft;
			_caption.ForeColor = SystemColors.ActiveCaptionText;
			_caption.DoubleClick += delegate { BeginInvoke((MethodInvoker)delegate { Place(State == State.Floating ? _docked : State.Floating); }); };
			header.Controls.Add(_caption);
			header.Controls.Add(hide);
			_tabs.Dock = DockStyle.Bottom;
			_tabs.GripStyle = ToolStripGripStyle.Hidden;
			_body.Dock = DockStyle.Fill;
			Controls.Add(_body);
			Controls.Add(_tabs);
			Controls.Add(header);
			_splitter.SplitterMoved += delegate { SaveDockedSize(); };
		}

		internal void Add(Content c)
		{
			c.Host = this;
			_contents.Add(c);
			c.Control.Dock = DockStyle.Fill;
			_body.Controls.Add(c.Control);
			SetVisible(c, true);
		}

		// Showing makes the content the active one; the window hides when none is left visible.
		internal void SetVisible(Content c, bool show)
		{
			c.Visible = show;
			if (show)
				_active = c;
			else if (_active == c)
			{
				_active = null;
				foreach (Content o in _contents)
					if (o.Visible && _active == null)
						_active = o;
			}
			_tabs.Items.Clear();
			foreach (Content o in _contents)
			{
				if (!o.Visible)
					continue;
				Content t = o;
				ToolStripButton tab = new ToolStripButton(o.Title);
				tab.Tag = o;
				tab.Click += delegate { _active = t; ShowActive(); };
				_tabs.Items.Add(tab);
			}
			_tabs.Visible = _tabs.Items.Count > 1;
			ShowActive();
			bool any = _active != null;
			if (_float != null)
				_float.Visible = any;
			else
				Visible = _splitter.Visible = any;
		}

		void ShowActive()
		{
			foreach (Content o in _contents)
				o.Control.Visible = o == _active;
			foreach (ToolStripItem tab in _tabs.Items)
				((ToolStripButton)tab).Checked = tab.Tag == _active;
			_caption.Text = _active != null ? _active.Title : "";
			if (_float != null)
				_float.Text = _caption.Text;
		}

		internal void Place(State state)
		{
			Control host = _manager.Host;
			if (_float != null)
			{
				_float.Controls.Remove(this);
				_float.Dispose();
				_float = null;
			}
			else if (Parent != null)
			{
				Parent.Controls.Remove(_splitter);
				Parent.Controls.Remove(this);
			}
			State = state;
			Content first = _active ?? (Content)_contents[0];
			if (state == State.Floating)
			{
				_float = new Form();
				_float.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				_float.ShowInTaskbar = false;
				_float.StartPosition = FormStartPosition.Manual;
				_float.Size = first.FloatingSize;
				_float.Location = first.DisplayLocation != Point.Empty ? first.DisplayLocation : host.PointToScreen(new Point(40, 40));
				_float.Owner = host.FindForm();
				Dock = DockStyle.Fill;
				Visible = true;
				_float.Controls.Add(this);
				Form f = _float;
				f.FormClosing += delegate(object s, FormClosingEventArgs e)
				{
					if (e.CloseReason != CloseReason.UserClosing)
						return;
					e.Cancel = true;
					foreach (Content c in _contents)
						if (c.Visible)
							_manager.HideContent(c);
				};
				f.Move += delegate { if (f.Visible) foreach (Content c in _contents) c.DisplayLocation = f.Location; };
				f.SizeChanged += delegate { if (f.Visible) foreach (Content c in _contents) c.FloatingSize = f.Size; };
				ShowActive();
				f.Visible = _active != null;
			}
			else
			{
				_docked = state;
				DockStyle d = state == State.DockTop ? DockStyle.Top : state == State.DockBottom ? DockStyle.Bottom : state == State.DockLeft ? DockStyle.Left : DockStyle.Right;
				Dock = _splitter.Dock = d;
				if (d == DockStyle.Left || d == DockStyle.Right)
					Width = first.DisplaySize.Width;
				else
					Height = first.DisplaySize.Height;
				// Docked inside everything already docked, just outside the inner (fill) control.
				host.Controls.Add(this);
				host.Controls.Add(_splitter);
				host.Controls.SetChildIndex(this, 0);
				host.Controls.SetChildIndex(_splitter, 0);
				if (_manager.Inner != null && _manager.Inner.Parent == host)
					host.Controls.SetChildIndex(_manager.Inner, 0);
				Visible = _splitter.Visible = _active != null;
			}
		}

		void SaveDockedSize()
		{
			bool wide = Dock == DockStyle.Left || Dock == DockStyle.Right;
			foreach (Content c in _contents)
				c.DisplaySize = wide ? new Size(Width, c.DisplaySize.Height) : new Size(c.DisplaySize.Width, Height);
		}
	}

	public class WindowContentTabbed : WindowContent
	{
		internal WindowContentTabbed(DockingManager manager) : base(manager)
		{
		}
	}

	public class DockingManager
	{
		readonly ManagerContentCollection _contents = new ManagerContentCollection();

		/// <summary>
		/// The VisualStyle argument is ignored in this stub, unlike DotNetMagic, which draws the
		/// docking windows in that style.
		/// </summary>
		public DockingManager(ContainerControl container, VisualStyle vs)
		{
			Host = container;
		}

		internal ContainerControl Host { get; private set; }
		internal Control Inner { get; private set; }
		public ManagerContentCollection Contents { get { return _contents; } }
		public Control InnerControl { set { Inner = value; } }
		// Windows are always docked inside everything docked before them, so the outer control stays outermost anyway.
		public Control OuterControl { set { } }

		public WindowContent AddContentWithState(Content c, State newState)
		{
			WindowContent w = new WindowContentTabbed(this);
			w.Add(c);
			w.Place(newState);
			return w;
		}

		public WindowContent AddContentToWindowContent(Content c, WindowContent wc)
		{
			wc.Add(c);
			return wc;
		}

		public bool ShowContent(Content c)
		{
			if (c.Host == null)
				return false;
			c.Host.SetVisible(c, true);
			return true;
		}

		public void HideContent(Content c)
		{
			if (c.Host != null)
				c.Host.SetVisible(c, false);
		}
	}
}
