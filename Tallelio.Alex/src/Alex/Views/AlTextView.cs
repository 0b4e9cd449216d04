/*
 * Shows a line-based document in an owner-drawn control with a vertical scroll bar, mouse
 * selection and Ctrl+C copy. AdjustTransientScrollBar works out the scroll bar state into the
 * transient fields and can run outside painting, for example from background session updates while
 * the document is locked. CommitTransientScrollBar copies that state to the real scroll bar during
 * painting and on mouse down. The scroll bar value is the top line's offset from the first line's
 * ID. Painting clones the visible lines under the document lock, inverts the selected ranges on
 * the clones, then renders them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Tallelio.Alex.Document;
namespace Tallelio.Alex.Views
{
	/// <summary>
	/// Summary description for AlTextView.
	/// </summary>
	public class AlTextView : System.Windows.Forms.UserControl, IAlTextView
	{
		private AlTextSelection		_textSelection;
		protected AlDocument			_document;
		private AlDisplayProfile		_profile;
		private System.Windows.Forms.VScrollBar _VScrollBar;
		/// <summary>
		/// Time of the last repaint that SmartInvalidate allowed, in DateTime ticks.
		/// </summary>
		long			_lastInvalidateTime;
		/// <summary>
		/// Set while CommitTransientScrollBar writes to the scroll bar, so the ValueChanged handler
		/// does not treat those writes as a user scroll.
		/// </summary>
		bool 			_ignoreValueChangeEvent;
		/// <summary>
		/// Number of whole text rows that fit in the control's height.
		/// </summary>
		int				_currentHeight;
		float			_charHeight;
		/// <summary>
		/// The transient fields are filled by AdjustTransientScrollBar and applied only by
		/// CommitTransientScrollBar.
		/// </summary>
		bool			_transientScrollBarEnabled;
		int				_transientScrollBarMaximum;
		int				_transientScrollBarLargeChange;
		int				_transientScrollBarValue;
		/// <summary>
		/// When true, the view follows the last line as lines are added; this starts true and is
		/// updated on each user scroll.
		/// </summary>
		bool			_lastLineIsTracked;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the half-open range of line IDs [lineFrom, lineTo) that OnPaint draws.
		/// </summary>
		class RenderParameter
		{
			public int lineFrom;
			public int lineTo;
		}
		public AlTextView()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
        	// Owner drawing with double buffering, so all painting goes through OnPaint.
        	SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer , true);
			//set empty document
			this._document = new AlDocument();
			
			// Fixed row height in pixels, used for both layout and mouse hit testing; it is not
			// measured from the font.
			this._charHeight = 16;
   			BackColor = Color.White;
			Cursor = System.Windows.Forms.Cursors.IBeam;
			
			_lastLineIsTracked = true;
			_textSelection = new AlTextSelection(_document);
		}

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._VScrollBar = new System.Windows.Forms.VScrollBar();
			// 
			// _VScrollBar
			// 
			this._VScrollBar.Enabled = false;
			this._VScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this._VScrollBar.LargeChange = 1;
			this._VScrollBar.Minimum = 0;
			this._VScrollBar.Value = 0;
			this._VScrollBar.Maximum = 2;
			this._VScrollBar.Name = "_VScrollBar";
			this._VScrollBar.Size = new System.Drawing.Size(16, 448);
			this._VScrollBar.ValueChanged += new System.EventHandler(this._VScrollBar_ValueChanged);
			this._VScrollBar.Cursor = System.Windows.Forms.Cursors.Default;
			this.Controls.Add(this._VScrollBar);

			if(AlEnv.Language=="japanese"){
				this.Font = new Font("MS Gothic",10);
			}else{
				this.Font = new Font("Courier New",9);
			}
		}
		#endregion
		public AlDocument Document{get{return _document;}}
		
		virtual protected bool NextDataIsAvailable(){return false;}
		/// <summary>
		/// Repaints at once when no more data is pending; otherwise repaints at most once per
		/// 1,500,000 ticks (150 ms), so a burst of updates does not repaint on every line.
		/// </summary>
		public void SmartInvalidate(){
			long now=DateTime.Now.Ticks;
			if(!NextDataIsAvailable() || _lastInvalidateTime+1500000<now){
				_lastInvalidateTime = now;
				Invalidate();
			}	
		}

		protected override bool ProcessDialogKey(Keys keyData) {
			// The key is still passed to the base class after the selection is copied.
			if(keyData == (Keys.Control | Keys.C) && !_textSelection.IsEmpty) {
				string selected = _textSelection.GetSelectedText();
				if(selected.Length > 0)
					Clipboard.SetDataObject(selected,false);
			}

			return base.ProcessDialogKey(keyData);
		}

		protected override void OnPaint( PaintEventArgs e )
		{
		 	Rectangle	 rectangle	= e.ClipRectangle;
			Graphics	 graphics	= e.Graphics;
			// The display profile is created lazily from the first paint's Graphics and then
			// reused.
			if ( _profile == null){
				_profile = new AlDisplayProfile( graphics, Font, Color.White, Color.Black );
			}

			if ( DesignMode ) 
				return;
			if ( _document.IsEmpty ) return;

			try{
				ArrayList lines = new ArrayList(this._currentHeight);

				RenderParameter param = new RenderParameter();
				AlLine					rline;
				int			 			i;
				lock(_document){
					// Applied under the lock so the scroll bar matches the TopLine read just
					// below.
					CommitTransientScrollBar();
					rline = _document.TopLine;
					for(i=0;i<this._currentHeight;i++){
						// Clones are stored so the selection inversion marks the copies and not
						// the document's own lines.
						lines.Add(rline.Clone());
						rline = rline.NextLine;
						if(rline==null)break;
					}
					param.lineFrom = _document.TopLine.ID;
					param.lineTo   = Math.Min(_document.LastLine.ID+1,param.lineFrom+this._currentHeight);
				
					//perform inversion
					if(!_textSelection.IsEmpty){
						AlTextSelection.TextPoint head	= _textSelection.HeadPoint;
						AlTextSelection.TextPoint tail  = _textSelection.TailPoint;
						AlLine lineHead	= _document.GetLineAtOrNull(head._line);
						AlLine lineTail	= _document.GetLineAtOrNull(tail._line);
				
						if(lineHead!=null && lineTail!=null){
							// The line after the tail serves as the loop's stop marker; it is null
							// when the tail is the last line.
							lineTail = lineTail.NextLine;
							// The first line is inverted from the head position and later lines
							// from 0; the tail line ends at the tail position and the others at
							// their full length. Only lines inside the cloned range are touched.
							int from = head._position;
							do{
								int i2 = lineHead.ID - _document.TopLine.ID;
								if(i2>=0 && i2<lines.Count){
									((AlLine)lines[i2]).InverseRange(from, (lineHead.ID==tail._line) ? tail._position : lineHead.CharLength);
								}
								from = 0;
								lineHead = lineHead.NextLine;
							}while(lineHead!=lineTail);
						}
					}
				}
				if(param.lineFrom<=_document.LastLine.ID){
				
					float by = 0;
					for(int i2=param.lineFrom;i2<param.lineTo;i2++){
						if(i2-param.lineFrom>=lines.Count)break;
						AlLine l =(AlLine)lines[i2-param.lineFrom];
						l.Render( graphics, _profile, 0, by );
						by += this._charHeight;
					}
				}
			} catch(Exception){
			}
		}
		
		/// <summary>
		/// Writes the staged scroll bar state with the change event muted; setting Value here does
		/// not move the top line.
		/// </summary>
		void CommitTransientScrollBar(){
			_ignoreValueChangeEvent = true;
			_VScrollBar.Enabled = _transientScrollBarEnabled;
			_VScrollBar.Maximum = _transientScrollBarMaximum;
			_VScrollBar.LargeChange = _transientScrollBarLargeChange;
			_VScrollBar.Value = _transientScrollBarValue;
			_ignoreValueChangeEvent = false;
		}

		protected void _VScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			if(_ignoreValueChangeEvent)return;
			// Tracking is on when the value is at its highest reachable point, Maximum -
			// LargeChange + 1; for example Maximum 99 and LargeChange 20 gives 80.
			_lastLineIsTracked = _VScrollBar.Value>=(_VScrollBar.Maximum - _VScrollBar.LargeChange + 1);
			lock(_document){
				_document.SetTopLineID(_document.FirstLine.ID+_VScrollBar.Value);
				_transientScrollBarValue = _VScrollBar.Value;
				Invalidate();
			}
		}
		
		protected override void OnResize(System.EventArgs args){
			base.OnResize(args);
			// The row count is not recomputed from a minimized window's size.
			if(DesignMode || ParentForm==null || ParentForm.WindowState==FormWindowState.Minimized)return;
			// Example: Height 450 with 16-pixel rows gives 28 rows.
			this._currentHeight   = (int)Math.Floor(Height / _charHeight);
			AdjustTransientScrollBar();
			Invalidate();
		}

		/// <summary>
		/// Each wheel event moves three lines up or down, clamped to 0 and the highest reachable
		/// value; setting Value raises ValueChanged, which moves the top line.
		/// </summary>
		protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e){
			base.OnMouseWheel(e);
			if(!_document.IsEmpty){
				int value = _VScrollBar.Value;
				if(e.Delta>0){
					value-=3;
					if(value<0)value=0;
				}else{
					value+=3;
					if(value>_VScrollBar.Maximum-_VScrollBar.LargeChange+1)value=_VScrollBar.Maximum-_VScrollBar.LargeChange+1;
				}
				_VScrollBar.Value = value;
			}
		}
		public void AdjustTransientScrollBar(){
			if(_document.IsEmpty)return;
			int docHeight = Math.Max(_document.LastLine.ID,_document.TopLine.ID+_currentHeight-1) - _document.FirstLine.ID + 1;
			if(_currentHeight==0)//this may happen on early phase
				_currentHeight   = (int)Math.Floor(Height / _charHeight);

			// The whole document fits, so the scroll bar is turned off and reset.
			if(_currentHeight>=docHeight){
				_transientScrollBarEnabled = false;
				_transientScrollBarValue   = 0;
			}else{
				_transientScrollBarEnabled = true;
				_transientScrollBarMaximum = docHeight-1;
				_transientScrollBarLargeChange = _currentHeight;
				if(this._lastLineIsTracked){		
					this._transientScrollBarValue = (_transientScrollBarMaximum - _transientScrollBarLargeChange + 1);
					_document.SetTopLineID(_document.LastLine.ID-_currentHeight+1);
				}else{
					// When not tracking, the current value is kept but held below Maximum.
					_transientScrollBarValue = Math.Min(_transientScrollBarValue, _transientScrollBarMaximum-1);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs args){
			base.OnMouseDown(args);

			if(args.Button!=MouseButtons.Left)return;
			if(_document.IsEmpty)return;
			// Pending scroll bar state is applied before the click is mapped to a line.
			CommitTransientScrollBar();

			//convert to logical pos
			SizeF pitch = _profile.Pitch;
			// The pixel position becomes a cell: row = Y / row height and column = X / character
			// pitch width.
			int y		= (int)Math.Floor(args.Y / this._charHeight);
			int	x		= (int)Math.Floor(args.X / pitch.Width);
			int li		= _document.TopLine.ID + y;

			// A finished selection is dropped, so a new click starts over.
			if(_textSelection.State==SelectionState.Fixed)
				_textSelection.Clear();

			if(li<=_document.LastLine.ID){
				RangeType pivot;
				//if the pivot is at the same position then the pivot type should be changed    
				if(_textSelection.State==SelectionState.None || _textSelection.StartX!=args.X || _textSelection.StartY!=args.Y){
					pivot = RangeType.Char; 
				}else{
					pivot = (_textSelection.PivotType==RangeType.Char)?RangeType.Word:((_textSelection.PivotType==RangeType.Word)?RangeType.Line:RangeType.Char);	
				}

				AlLine line = _document.GetLineAt(li);
				_textSelection.StartSelection(line,x,pivot,args.X,args.Y);
			}
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs args){
			base.OnMouseMove(args);

			// Only a left-button drag on a selection that is still being expanded is handled.
			if(_textSelection.State==SelectionState.None || _textSelection.State==SelectionState.Fixed || args.Button!=MouseButtons.Left)return;		
			if(_textSelection.StartX==args.X && _textSelection.StartY==args.Y)return;

			//convert to logical pos
			SizeF pitch = _profile.Pitch;
			int y		= (int)Math.Floor(args.Y / this._charHeight);
			int	x		= (int)Math.Floor(args.X / pitch.Width);
			int li		= _document.TopLine.ID + y;
			
			//find exact position considering varrying pitch
			_textSelection.ConvertSelectionPosition(ref li,ref x);

			if(li>_document.LastLine.ID){ li=_document.LastLine.ID; }
			else if(li<_document.FirstLine.ID){ li=_document.FirstLine.ID; }
			// Auto-scrolls when the pointer goes above or below the visible rows.
			if(li<_document.TopLine.ID){
				_VScrollBar.Value = li - _document.FirstLine.ID;
			}else if(li>=_document.TopLine.ID+this._currentHeight){
				int ypos = li - _document.FirstLine.ID - this._currentHeight + 1;
				if(ypos<0)ypos=0;
				if(ypos>_VScrollBar.Maximum-_VScrollBar.LargeChange)
					ypos=_VScrollBar.Maximum - _VScrollBar.LargeChange+1;
				_VScrollBar.Value = ypos;
			}	
			RangeType pivot = _textSelection.PivotType;
			//specifying line by VK_SHIFT and word by VK_CONTROL is against the convention of Windows apps
			//but we prefer to choose quicker operation
			if((Control.ModifierKeys & Keys.Control)!=0){
				pivot = RangeType.Word;
			}else if((Control.ModifierKeys & Keys.Shift)!=0){
				pivot = RangeType.Line;
			}
			
			AlLine line = _document.GetLineAt(li);
			_textSelection.ExpandTo(line,x,pivot);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs args){
			base.OnMouseUp(args);
			// Fixes the selection at the end of a drag; the next mouse down then clears it.
			if(args.Button==MouseButtons.Left && _textSelection.State==SelectionState.Expansion)
				_textSelection.FixSelection();
		}
		
		#region IAlView methods
		public Control ViewControl{get{return this;}}
		public virtual void AttachViewMenu(IViewCommonMenus menus){}
		public virtual void DetachViewMenu(IViewCommonMenus menus){}
		#endregion
	}
}
