// Stand-in written for this project in place of the Crownwood.DotNetMagic library (wizard).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Controls
{
	// Button state: Default lets the wizard decide.
	public enum Status { Default, Yes, No }

	public class WizardPage : TabPage
	{
		public WizardPage()
		{
			base.Visible = false;
		}

		public string CaptionTitle { get; set; }
		public string SubTitle { get; set; }
		public bool FullPage { get; set; }

		// Only the wizard decides which page shows.
		public new bool Visible { get { return base.Visible; } set { } }
	}

	public class WizardPageCollection : CollectionBase
	{
		readonly WizardControl _owner;

		internal WizardPageCollection(WizardControl owner)
		{
			_owner = owner;
		}

		public WizardPage this[int index] { get { return (WizardPage)List[index]; } }

		public void AddRange(WizardPage[] values)
		{
			foreach (WizardPage p in values)
				List.Add(p);
		}

		protected override void OnInsertComplete(int index, object value) { _owner.PageAdded((WizardPage)value); }
	}

	// Header (title, page subtitle), the selected page, and a row of Back/Next/Finish/Close/Cancel buttons.
	public class WizardControl : UserControl
	{
		public delegate void WizardPageHandler(WizardPage wp, WizardControl wc);

		readonly Panel _header = new Panel();
		readonly Panel _trailer = new Panel();
		readonly Panel _pageHost = new Panel();
		readonly Button _back = new Button(), _next = new Button(), _finish = new Button(), _close = new Button(), _cancel = new Button();
		readonly WizardPageCollection _pages;
		int _index = -1;
		Status _enableBack, _enableNext, _enableCancel, _showClose, _showFinish;
		string _title = "";
		Font _titleFont = new Font(FontFamily.GenericSansSerif, 10F, FontStyle.Bold), _subTitleFont = new Font(FontFamily.GenericSansSerif, 8F);
		Image _picture;

		public WizardControl()
		{
			_pages = new WizardPageCollection(this);
			_header.Dock = DockStyle.Top;
			_header.Height = 48;
			_header.BackColor = SystemColors.Window;
			_header.Paint += PaintHeader;
			_trailer.Dock = DockStyle.Bottom;
			_trailer.Height = 48;
			_pageHost.Dock = DockStyle.Fill;
			FlowLayoutPanel row = new FlowLayoutPanel();
			row.Dock = DockStyle.Fill;
			row.FlowDirection = FlowDirection.RightToLeft;
			row.Padding = new Padding(8, 12, 8, 0);
			row.Controls.AddRange(new Control[] { _cancel, _close, _finish, _next, _back });
			_trailer.Controls.Add(row);
			Controls.Add(_pageHost);
			Controls.Add(_trailer);
			Controls.Add(_header);
			_back.Text = "< &Back";
			_next.Text = "&Next >";
			_finish.Text = "&Finish";
			_close.Text = "&Close";
			_cancel.Text = "Cancel";
			_finish.DialogResult = _close.DialogResult = DialogResult.OK;
			_cancel.DialogResult = DialogResult.Cancel;
			_back.Click += delegate { SelectedIndex = _index - 1; };
			_next.Click += delegate
			{
				CancelEventArgs e = new CancelEventArgs();
				if (NextClick != null)
					NextClick(this, e);
				if (!e.Cancel)
					SelectedIndex = _index + 1;
			};
			UpdateButtons();
		}

		public event CancelEventHandler NextClick;
		public event WizardPageHandler WizardPageEnter;
		public event WizardPageHandler WizardPageLeave;

		public Panel HeaderPanel { get { return _header; } }
		public Panel TrailerPanel { get { return _trailer; } }
		public WizardPageCollection WizardPages { get { return _pages; } }
		public string ButtonBackText { set { _back.Text = value; } }
		public string ButtonNextText { set { _next.Text = value; } }
		public string ButtonFinishText { set { _finish.Text = value; } }
		public string ButtonCloseText { set { _close.Text = value; } }
		public string ButtonCancelText { set { _cancel.Text = value; } }
		// Help and Update buttons are never shown in the default profile.
		public string ButtonHelpText { set { } }
		public string ButtonUpdateText { set { } }
		public Status EnableBackButton { set { _enableBack = value; UpdateButtons(); } }
		public Status EnableNextButton { set { _enableNext = value; UpdateButtons(); } }
		public Status EnableCancelButton { set { _enableCancel = value; UpdateButtons(); } }
		public Status ShowCloseButton { set { _showClose = value; UpdateButtons(); } }
		public Status ShowFinishButton { set { _showFinish = value; UpdateButtons(); } }
		public string Title { set { _title = value; _header.Invalidate(); } }
		public Font TitleFont { set { _titleFont = value; _header.Invalidate(); } }
		public Font SubTitleFont { set { _subTitleFont = value; _header.Invalidate(); } }
		public Image Picture { set { _picture = value; _header.Invalidate(); } }

		// Out-of-range values are ignored; Leave of the old page and Enter of the new one are raised.
		public int SelectedIndex
		{
			get { return _index; }
			set
			{
				if (value < 0 || value >= _pages.Count || value == _index)
					return;
				if (_index >= 0 && WizardPageLeave != null)
					WizardPageLeave(_pages[_index], this);
				_index = value;
				WizardPage page = _pages[value];
				foreach (WizardPage p in _pages)
					((Control)p).Visible = p == page;
				_header.Visible = !page.FullPage;
				UpdateButtons();
				_header.Invalidate();
				if (WizardPageEnter != null)
					WizardPageEnter(page, this);
			}
		}

		internal void PageAdded(WizardPage page)
		{
			page.Dock = DockStyle.Fill;
			((Control)page).Visible = false;
			_pageHost.Controls.Add(page);
			if (_index < 0)
				SelectedIndex = 0;
			else
				UpdateButtons();
		}

		void UpdateButtons()
		{
			_back.Enabled = _enableBack == Status.Yes || (_enableBack == Status.Default && _index > 0);
			_next.Enabled = _enableNext == Status.Yes || (_enableNext == Status.Default && _index < _pages.Count - 1);
			_cancel.Enabled = _enableCancel != Status.No;
			_finish.Visible = _showFinish != Status.No;
			_close.Visible = _showClose == Status.Yes;
		}

		void PaintHeader(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int right = _header.Width;
			if (_picture != null)
			{
				right -= _picture.Width + 8;
				g.DrawImage(_picture, right, (_header.Height - _picture.Height) / 2);
			}
			Rectangle r = new Rectangle(10, 4, right - 14, _header.Height - 6);
			TextRenderer.DrawText(g, _title, _titleFont, r, _header.ForeColor, TextFormatFlags.Left | TextFormatFlags.Top);
			string sub = _index >= 0 ? _pages[_index].SubTitle : null;
			r.Offset(10, _titleFont.Height + 2);
			TextRenderer.DrawText(g, sub, _subTitleFont, r, _header.ForeColor, TextFormatFlags.Left | TextFormatFlags.Top);
			g.DrawLine(SystemPens.ControlDark, 0, _header.Height - 1, _header.Width, _header.Height - 1);
		}
	}
}

namespace Crownwood.DotNetMagic.Forms
{
	// Dialog hosting a WizardControl; Close and Finish end it with OK, Cancel with Cancel. Caption: Text - page CaptionTitle.
	public class WizardDialog : Form
	{
		protected WizardControl wizardControl;
		string _text = "";

		public WizardDialog()
		{
			wizardControl = new WizardControl();
			wizardControl.Dock = DockStyle.Fill;
			wizardControl.WizardPageEnter += delegate { UpdateCaption(); };
			Controls.Add(wizardControl);
		}

		public WizardControl WizardControl { get { return wizardControl; } }

		public new string Text
		{
			get { return _text; }
			set { _text = value; UpdateCaption(); }
		}

		protected override void OnLoad(EventArgs e)
		{
			UpdateCaption();
			base.OnLoad(e);
		}

		void UpdateCaption()
		{
			int i = wizardControl.SelectedIndex;
			string page = i >= 0 ? wizardControl.WizardPages[i].CaptionTitle : null;
			base.Text = string.IsNullOrEmpty(page) ? _text : _text + " - " + page;
		}
	}
}
