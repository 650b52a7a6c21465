/*
 * A popup checklist of GControls, each listed by its tooltip and background skin, with the
 * checkbox showing whether the control is visible. Ticking or clearing a box sets that control's
 * Visible and then calls ChangeItemVisibale. Controls whose Tag is not null are listed disabled.
 * The form hides itself on losing focus or when Done is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.Controls
{
	public partial class SelectDisplayItemForm : GHostForm
	{
		#region private field
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set by LoadItems to the mode the items were built with.
		/// </summary>
		private ShuffleMode nType;
		#endregion

		#region ctrols define
		private GCustomListView listView;
		private GButton btnDone;
		#endregion

		#region dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer Function
		private void InitializeComponent()
		{
			this.listView = new WUL.Ctrls.GCustomListView();
			this.btnDone = new WUL.Ctrls.GButton();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.BackColor = System.Drawing.Color.Transparent;
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView.CheckBoxes = true;
			this.listView.Dock = System.Windows.Forms.DockStyle.Top;
			this.listView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.listView.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.HighlightBackColor = System.Drawing.Color.Transparent;
			this.listView.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.listView.HighlightNoFocusBackColor = System.Drawing.Color.White;
			this.listView.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.listView.Location = new System.Drawing.Point(9, 9);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(201, 206);
			this.listView.TabStop = true;
			// 
			// btnDone
			// 
			this.btnDone.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnDone.Location = new System.Drawing.Point(50, 230);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(118, 28);
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// SelectDisplayItemForm
			// 
			this.AllowTransparency = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(219, 277);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.FullSkin = true;
			this.GControls.Add(this.listView);
			this.GControls.Add(this.btnDone);
			this.MaximizeBox = false;
			this.Name = "SelectDisplayItemForm";
			this.Padding = new System.Windows.Forms.Padding(9, 9, 9, 18);
			this.ShowInTaskbar = false;
			this.SkinName = "TipsSkinForm";
			this.Text = "SelectDisplayItemForm";
			this.LanguageChanged += new System.EventHandler(this.SelectDisplayItemForm_LanguageChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region construct
		public SelectDisplayItemForm()
		{
			InitializeComponent();
			this.LostFocus+=new EventHandler(SelectDisplayItemForm_LostFocus);
		}
		#endregion

		#region control event handler
		private void SelectDisplayItemForm_LostFocus(object sender, EventArgs e)
		{
			this.Hide();
		}
		#endregion

		#region public method
		public void LoadItems(List<WUL.Ctrls.GControl> list, ShuffleMode pItemtype)
		{
			listView.BeginUpdate();
			try
			{
				int height = 0;
				nType = pItemtype;
				// Clearing first means each call replaces the list rather than appending to it.
				listView.Items.Clear();
				foreach (WUL.Ctrls.GControl control in list)
				{
					PlaylistItem playlistItem = new PlaylistItem(pItemtype);
					playlistItem.PLName = control.ToolTip;
					// Each control must be a GButton; any other type makes the cast null and this
					// line throws.
					playlistItem.ICON = (control as WUL.Ctrls.GButton).BackgroundSkin;
					playlistItem.Checked = control.Visible;
					playlistItem.Tag = control;
					// Only controls with no Tag can be toggled by the user.
					playlistItem.Enabled = control.Tag == null ;
					listView.Items.Add(playlistItem);
					height += playlistItem.Height;
					// Attached after Checked is set, so the initial assignment is made before the
					// handler is listening.
					playlistItem.CheckedChanged += new WUL.Ctrls.CheckStateChangedEventHandler(playlistItem_CheckedChanged);
				}
				listView.EndUpdate();
			}
			finally
			{
				// Focus moves to Done even if loading throws.
				btnDone.Focus();
			}
		}
		#endregion

		#region ctrols event handler

		private void playlistItem_CheckedChanged(object sender, CheckStateChangedEventArgs e)
		{
			PlaylistItem playlistItem = sender as PlaylistItem;
			if (playlistItem == null)
				return;
			WUL.Ctrls.GControl itemControl = playlistItem.Tag as WUL.Ctrls.GControl;
			if (itemControl == null)
				return;
			// The control's visibility is changed before ChangeItemVisibale is called with the new
			// state.
			itemControl.Visible = playlistItem.Checked;
			ChangeItemVisibale(itemControl, playlistItem.Checked);
		}
		
		private void btnDone_Click(object sender, EventArgs e)
		{
			this.Hide();
		}
		#endregion

		#region Language Changed
		private void SelectDisplayItemForm_LanguageChanged(object sender, EventArgs e)
		{
			// Uses the localized text, or "Done" when none is found.
			this.btnDone.Text = ML.GetText("INF_Done","Done");
		}
		#endregion
	}
}
