/*
 * A modal dialog for choosing which values of an enum are shown as columns and in what order. The
 * caller sets EnumType and ColumnSet before the form loads. On load, the list view is filled with
 * the set's current targets, checked, followed by the remaining enum values, unchecked. Up and
 * Down move the selected row by one place. OK builds a new set from the checked rows in list order
 * and stores it in ColumnSet; Cancel leaves ColumnSet as it was.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Views
{
	public class ColumnEditor : System.Windows.Forms.Form
	{
        /// <summary>
        /// Must be set before the form loads, because InitUI passes it to Enum.GetValues.
        /// </summary>
        private Type _enumType;
        /// <summary>
        /// Replaced by a new instance when OK is clicked.
        /// </summary>
        private AlColumnSet _columnSet;

        private System.Windows.Forms.ListView _listView;
        private System.Windows.Forms.Button _upButton;
        private System.Windows.Forms.Button _downButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Label _lblDescription;
        private System.Windows.Forms.Label _lblItem;
        private System.Windows.Forms.Label _lblBar;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;


        public ColumnEditor()
		{
			InitializeComponent();
		}

        public Type EnumType
        {
            get
            {
                return _enumType;
            }
            set
            {
                _enumType = value;
            }
        }

        public AlColumnSet ColumnSet
        {
            get
            {
                return _columnSet;
            }
            set
            {
                _columnSet = value;
            }
        }


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成のコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this._listView = new System.Windows.Forms.ListView();
            this._upButton = new System.Windows.Forms.Button();
            this._downButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._lblDescription = new System.Windows.Forms.Label();
            this._lblItem = new System.Windows.Forms.Label();
            this._lblBar = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _listView
            // 
            this._listView.CheckBoxes = true;
            this._listView.Location = new System.Drawing.Point(8, 56);
            this._listView.Name = "_listView";
            this._listView.Size = new System.Drawing.Size(240, 232);
            this._listView.TabIndex = 0;
            this._listView.View = System.Windows.Forms.View.Details;
            // 
            // _upButton
            // 
            this._upButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._upButton.Location = new System.Drawing.Point(256, 56);
            this._upButton.Name = "_upButton";
            this._upButton.Size = new System.Drawing.Size(88, 23);
            this._upButton.TabIndex = 1;
            this._upButton.Text = "上へ(&U)";
            this._upButton.Click += new System.EventHandler(this.OnUpButtonClicked);
            // 
            // _downButton
            // 
            this._downButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._downButton.Location = new System.Drawing.Point(256, 88);
            this._downButton.Name = "_downButton";
            this._downButton.Size = new System.Drawing.Size(88, 24);
            this._downButton.TabIndex = 2;
            this._downButton.Text = "下へ(&D)";
            this._downButton.Click += new System.EventHandler(this.OnDownButtonClicked);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(160, 304);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(88, 23);
            this._okButton.TabIndex = 3;
            this._okButton.Text = "OK";
            this._okButton.Click += new System.EventHandler(this.OnOK);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(256, 304);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(88, 23);
            this._cancelButton.TabIndex = 4;
            this._cancelButton.Text = "キャンセル";
            // 
            // _lblDescription
            // 
            this._lblDescription.Location = new System.Drawing.Point(8, 8);
            this._lblDescription.Name = "_lblDescription";
            this._lblDescription.Size = new System.Drawing.Size(320, 16);
            this._lblDescription.TabIndex = 5;
            this._lblDescription.Text = "リストに表示する項目を選択してください。";
            // 
            // _lblItem
            // 
            this._lblItem.Location = new System.Drawing.Point(8, 40);
            this._lblItem.Name = "_lblItem";
            this._lblItem.Size = new System.Drawing.Size(136, 16);
            this._lblItem.TabIndex = 6;
            this._lblItem.Text = "項目:";
            // 
            // _lblBar
            // 
            this._lblBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._lblBar.Location = new System.Drawing.Point(8, 296);
            this._lblBar.Name = "_lblBar";
            this._lblBar.Size = new System.Drawing.Size(336, 3);
            this._lblBar.TabIndex = 7;
            // 
            // ColumnEditor
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(354, 336);
            this.Controls.Add(this._lblBar);
            this.Controls.Add(this._lblItem);
            this.Controls.Add(this._lblDescription);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._downButton);
            this.Controls.Add(this._upButton);
            this.Controls.Add(this._listView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "表示項目の設定";
            this.ResumeLayout(false);

        }
		#endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            InitUI();
        }

        private void InitUI()
        {
            // カラムリストの作成
            ArrayList cols = new ArrayList(Enum.GetValues(_enumType));

            // Current targets come first, in their existing order, and each one is removed from
            // cols so the second loop adds only the values not yet listed. For an enum A, B, C
            // with targets C, A, the list becomes C (checked), A (checked), B (unchecked).
            foreach (Enum col in _columnSet.Targets)
            {
                ListViewItem item = new ListViewItem();
                item.Text = col.ToString();
                item.Checked = true;
                item.Tag = col;
                _listView.Items.Add(item);

                cols.Remove(col);
            }

            foreach (Enum col in cols)
            {
                ListViewItem item = new ListViewItem();
                item.Text = col.ToString();
                item.Checked = false;
                item.Tag = col;
                _listView.Items.Add(item);
            }
        }

        private void OnUpButtonClicked(object sender, EventArgs args)
        {
            ListView.SelectedListViewItemCollection items = _listView.SelectedItems;
            if (items.Count == 0)
            {
                return;
            }

            ListViewItem item = items[0];
            int index = item.Index;

            // The first row cannot move up, so the click does nothing.
            if (index > 0)
            {
                // Removing the item and reinserting it one index earlier moves it up a row;
                // selecting it again lets repeated clicks keep moving the same item.
                _listView.Items.Remove(item);
                _listView.Items.Insert(index - 1, item);

                item.Selected = true;
            }
        }

        private void OnDownButtonClicked(object sender, EventArgs args)
        {
            ListView.SelectedListViewItemCollection items = _listView.SelectedItems;
            if (items.Count == 0)
            {
                return;
            }

            ListViewItem item = items[0];
            int index = item.Index;

            // The last row cannot move down.
            if (index < _listView.Items.Count - 1)
            {
                _listView.Items.Remove(item);
                _listView.Items.Insert(index + 1, item);

                item.Selected = true;
            }
        }

        private void OnOK(object sender, EventArgs args)
        {
            // The clone is cleared and refilled, so the column order follows the list order and
            // only checked rows are kept.
            AlColumnSet columnSet = (AlColumnSet) _columnSet.Clone();
            columnSet.Clear();

            foreach (ListViewItem item in _listView.Items)
            {
                if (item.Checked)
                {
                    Enum col = (Enum) item.Tag;

                    // An existing column object is reused when found; a newly checked value gets a
                    // column from CreateColumn with the argument 120.
                    AlColumn column = _columnSet.FindColumn(col);
                    if (column != null)
                    {
                        columnSet.Add(column);
                    }
                    else
                    {
                        columnSet.Add(_columnSet.CreateColumn(col, 120));
                    }
                }
            }

            _columnSet = columnSet;
        }
    }
}
