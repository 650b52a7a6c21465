/*
 * A list-view sub-item that hosts one combo box, created in the constructor, and passes its items,
 * text and selected index straight through to it. The box spans the padded width and is vertically
 * centred, its height capped at the padded height, and this layout is redone on every size change.
 */
using System;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
	public class ComboBoxCustomListViewSubItem : GCustomListViewSubItem
	{
		public GComboBox comBox;
		
		public ComboBoxCustomListViewSubItem()
		{
			this.BackColor = System.Drawing.Color.Transparent;
			this.ForeColor = System.Drawing.Color.Transparent;
			comBox			= new GComboBox();
			comBox.ParentNotify = false;
			comBox.AcceptsReturn	= false;
			comBox.Anchor   = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			comBox.AutoSize = false;
			this.GControls.Add(comBox);
			comBox.BringToFront();
			System.Drawing.Rectangle r = this.PaddingClientRectangle;
			int h = comBox.Height;
			if(h > r.Height){
				h = r.Height;
			}
			// For a padded area at top 2 and 20 high with a box 24 high, h becomes 20 and the box
			// is placed at top 2.
			comBox.Bounds = new System.Drawing.Rectangle(r.Left,r.Top + (r.Height - h)/2,r.Width,h);
		}
		protected override void OnSizeChanged(EventArgs eventArgs_0)
		{
			base.OnSizeChanged(eventArgs_0);
			System.Drawing.Rectangle r = this.PaddingClientRectangle;
			int h = comBox.Height;
			if(h > r.Height){
				h = r.Height;
			}
			comBox.Bounds = new System.Drawing.Rectangle(r.Left,r.Top + (r.Height - h)/2,r.Width,h);
		}
		protected override void Dispose(bool disposing)
		{
			// comBox is always set by the constructor, so it is disposed without a null check.
			comBox.Dispose();
			base.Dispose(disposing);
		}

		public GListBox.ObjectCollection Items{
			get{
				return comBox.Items;
			}
		}
		public override string Text {
			get { return comBox.Text; }
			set { comBox.Text = value; }
		}
		public int SelectedIndex{
			get{
				return comBox.SelectedIndex;
			}
			set{
				comBox.SelectedIndex = value;
			}
		}
	}
}
