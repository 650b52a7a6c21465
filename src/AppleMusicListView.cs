/*
 * A window body that lists tracks in a checkable, multi-select list under a header with a count,
 * two status lines, a moving progress marker and one action button. Work running elsewhere feeds
 * it rows, status text, progress and match results through setters that marshal onto the control's
 * thread. User actions leave as published string messages such as
 * "SearchAppleMusicTrackOnYoutube", "CancelSearchAppleMusic", "SelectItemChaged" and "Close". The
 * trackItems and youtubeMatches maps share one int track key. The flags isBusy and
 * downloadAvailable decide whether the action button cancels, searches or downloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.OnlineMusic;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using ZALRELIN.UI.Main;
using WUL.Localization;

[System.ComponentModel.ToolboxItem(true)]
public class AppleMusicListView : AppleMusicViewBase
{
	protected override void Dispose(bool disposing)
	{
		// Only the designer container is disposed here; the list rows held in trackItems are
		// stopped separately through ReleaseItems or the close button.
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
            this.plBackground = new WUL.Ctrls.GPanel();
            this.plHeader = new WUL.Ctrls.GPanel();
            this.progressImage = new WUL.Ctrls.GImage();
            this.pnlInfo = new WUL.Ctrls.GPanel();
            this.lbCaption = new WUL.Ctrls.GLabel();
            this.lbState = new WUL.Ctrls.GLabel();
            this.btnDone = new WUL.Ctrls.GButton();
            this.btnStart = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.plTitle = new WUL.Ctrls.GPanel();
            this.lbNum = new WUL.Ctrls.GLabel();
            this.imgRight = new WUL.Ctrls.GImage();
            this.imgLeft = new WUL.Ctrls.GImage();
            this.imgAllComplete = new WUL.Ctrls.GImage();
            this.plContext = new WUL.Ctrls.GPanel();
            this.pvlistViewContext = new WUL.Ctrls.GPhotoView();
            this.imgEmpty = new WUL.Ctrls.GImage();
            this.plBackground.SuspendLayout();
            this.plHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).BeginInit();
            this.pnlInfo.SuspendLayout();
            this.plTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAllComplete)).BeginInit();
            this.plContext.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).BeginInit();
            this.SuspendLayout();
            // 
            // plBackground
            // 
            this.plBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plBackground.GControls.Add(this.plContext);
            this.plBackground.GControls.Add(this.plHeader);
            this.plBackground.Location = new System.Drawing.Point(0, 0);
            this.plBackground.Name = "plBackground";
            this.plBackground.Size = new System.Drawing.Size(866, 620);
            // 
            // plHeader
            // 
            this.plHeader.BackColor = System.Drawing.SystemColors.Control;
            this.plHeader.BackgroundSkin = "BlackBar_V80";
            this.plHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.plHeader.GControls.Add(this.progressImage);
            this.plHeader.GControls.Add(this.pnlInfo);
            this.plHeader.GControls.Add(this.btnDone);
            this.plHeader.GControls.Add(this.btnStart);
            this.plHeader.GControls.Add(this.btnClose);
            this.plHeader.GControls.Add(this.plTitle);
            this.plHeader.Location = new System.Drawing.Point(0, 0);
            this.plHeader.MaximumSize = new System.Drawing.Size(0, 100);
            this.plHeader.MinimumSize = new System.Drawing.Size(0, 100);
            this.plHeader.Name = "plHeader";
            this.plHeader.Size = new System.Drawing.Size(866, 100);
            this.plHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Header_MouseDown);
            // 
            // progressImage
            // 
            this.progressImage.Location = new System.Drawing.Point(485, 1);
            this.progressImage.Name = "ProgressImage";
            this.progressImage.Size = new System.Drawing.Size(122, 100);
            this.progressImage.SkinName = "ProgressImage";
            this.progressImage.TabIndex = 4;
            this.progressImage.Visible = false;
            this.progressImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Header_MouseDown);
            // 
            // pnlInfo
            // 
            this.pnlInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.pnlInfo.GControls.Add(this.lbCaption);
            this.pnlInfo.GControls.Add(this.lbState);
            this.pnlInfo.Location = new System.Drawing.Point(208, 1);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(476, 98);
            this.pnlInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Header_MouseDown);
            // 
            // lbCaption
            // 
            this.lbCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lbCaption.AutoHeight = true;
            this.lbCaption.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(188)))), ((int)(((byte)(189)))));
            this.lbCaption.Location = new System.Drawing.Point(3, 53);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(470, 21);
            this.lbCaption.Text = "Found Apple Music in iTunes.";
            this.lbCaption.VisibleChanged += new System.EventHandler(this.lbCaption_VisibleChanged);
            // 
            // lbState
            // 
            this.lbState.AutoHeight = true;
            this.lbState.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbState.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(188)))), ((int)(((byte)(189)))));
            this.lbState.Location = new System.Drawing.Point(3, 26);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(470, 21);
            this.lbState.Text = "Clean Missing iTunes Tracks.";
            this.lbState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbState.TextChanged += new System.EventHandler(this.lbState_TextChanged);
            this.lbState.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Header_MouseDown);
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.BackgroundSkin = "btnOrginizeButton_V80";
            this.btnDone.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnDone.ForeColor = System.Drawing.Color.White;
            this.btnDone.Location = new System.Drawing.Point(728, 39);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(132, 33);
            this.btnDone.Text = "Close";
            this.btnDone.Visible = false;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.BackgroundSkin = "btnOrginizeButton_V80";
            this.btnStart.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnStart.ForeColor = System.Drawing.Color.White;
            this.btnStart.Location = new System.Drawing.Point(728, 39);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(132, 33);
            this.btnStart.Text = "Search";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundSkin = "";
            this.btnClose.GlyphSkin = "btnOrganizeClose";
            this.btnClose.Location = new System.Drawing.Point(840, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 14);
            this.btnClose.TabIndex = 2;
            this.btnClose.UseSysBackground = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // plTitle
            // 
            this.plTitle.GControls.Add(this.lbNum);
            this.plTitle.GControls.Add(this.imgRight);
            this.plTitle.GControls.Add(this.imgLeft);
            this.plTitle.GControls.Add(this.imgAllComplete);
            this.plTitle.Location = new System.Drawing.Point(30, 18);
            this.plTitle.Name = "plTitle";
            this.plTitle.Size = new System.Drawing.Size(172, 65);
            this.plTitle.TabIndex = 5;
            // 
            // lbNum
            // 
            this.lbNum.AutoSize = true;
            this.lbNum.Font = new System.Drawing.Font("Segoe UI", 40F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbNum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(215)))), ((int)(((byte)(81)))));
            this.lbNum.Location = new System.Drawing.Point(25, 6);
            this.lbNum.Name = "lbNum";
            this.lbNum.Size = new System.Drawing.Size(46, 54);
            this.lbNum.Text = "0";
            this.lbNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbNum.Click += new System.EventHandler(this.lbNum_Click);
            this.lbNum.SizeChanged += new System.EventHandler(this.lbNum_SizeChanged);
            // 
            // imgRight
            // 
            this.imgRight.Location = new System.Drawing.Point(143, 0);
            this.imgRight.Name = "imgRight";
            this.imgRight.Size = new System.Drawing.Size(25, 60);
            this.imgRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgRight.SkinName = "ScanLeftImage_v80(1)";
            // 
            // imgLeft
            // 
            this.imgLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgLeft.Location = new System.Drawing.Point(0, 0);
            this.imgLeft.Name = "imgLeft";
            this.imgLeft.Size = new System.Drawing.Size(25, 65);
            this.imgLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgLeft.SkinName = "ScanLeftImage_v80";
            // 
            // imgAllComplete
            // 
            this.imgAllComplete.Location = new System.Drawing.Point(56, 11);
            this.imgAllComplete.Name = "imgFixMediaInfoAllComplate";
            this.imgAllComplete.Size = new System.Drawing.Size(60, 43);
            this.imgAllComplete.SkinName = "FixMediaInfoAllComplateImage";
            this.imgAllComplete.TabIndex = 20;
            this.imgAllComplete.Visible = false;
            // 
            // plContext
            // 
            this.plContext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plContext.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.plContext.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.plContext.GControls.Add(this.pvlistViewContext);
            this.plContext.Location = new System.Drawing.Point(0, 100);
            this.plContext.Name = "plContext";
            this.plContext.Size = new System.Drawing.Size(866, 520);
            // 
            // pvlistViewContext
            // 
            this.pvlistViewContext.BackColor = System.Drawing.Color.White;
            this.pvlistViewContext.BorderSelect = true;
            this.pvlistViewContext.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pvlistViewContext.CheckBoxes = true;
            this.pvlistViewContext.CheckBoxSelectMode = true;
            this.pvlistViewContext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pvlistViewContext.ErrorPhotoSkin = "ErrorMusicThumb";
            this.pvlistViewContext.EvenLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(250)))));
            this.pvlistViewContext.FixedItemSize = 33;
            this.pvlistViewContext.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.pvlistViewContext.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.pvlistViewContext.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
            this.pvlistViewContext.GridLinesColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(243)))), ((int)(((byte)(244)))));
            this.pvlistViewContext.HeaderHeight = 24;
            this.pvlistViewContext.HeaderSkin = "Header1";
            this.pvlistViewContext.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.pvlistViewContext.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.pvlistViewContext.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.pvlistViewContext.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.pvlistViewContext.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.pvlistViewContext.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.pvlistViewContext.HotlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.pvlistViewContext.LineScroll = false;
            this.pvlistViewContext.Location = new System.Drawing.Point(0, 0);
            this.pvlistViewContext.Name = "pvlistViewContext";
            this.pvlistViewContext.OddLineColor = System.Drawing.Color.White;
            this.pvlistViewContext.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pvlistViewContext.Size = new System.Drawing.Size(866, 520);
            this.pvlistViewContext.SizeMode = WUL.Ctrls.GPhotoSizeMode.Tile;
            this.pvlistViewContext.TabIndex = 2;
            this.pvlistViewContext.TabStop = true;
            this.pvlistViewContext.View = System.Windows.Forms.View.Details;
            this.pvlistViewContext.SelectedValueChanged += new System.EventHandler(this.pvlistViewContext_SelectedValueChanged);
            this.pvlistViewContext.SizeChanged += new System.EventHandler(this.pvlistViewContext_SizeChanged);
            // 
            // imgEmpty
            // 
            this.imgEmpty.Location = new System.Drawing.Point(333, 210);
            this.imgEmpty.Name = "imgEmpty";
            this.imgEmpty.Size = new System.Drawing.Size(205, 205);
            this.imgEmpty.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgEmpty.SkinName = "imgAppleMusicEmpty";
            this.imgEmpty.TabIndex = 5;
            this.imgEmpty.Visible = false;
            // 
            // AppleMusicListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.plBackground);
            this.GControls.Add(this.imgEmpty);
            this.Name = "iTunesAppleMusicListView";
            this.Size = new System.Drawing.Size(866, 620);
            this.LanguageChanged += new System.EventHandler(this.AppleMusicListView_LanguageChanged);
            this.plBackground.ResumeLayout(false);
            this.plHeader.ResumeLayout(false);
            this.plHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).EndInit();
            this.pnlInfo.ResumeLayout(false);
            this.plTitle.ResumeLayout(false);
            this.plTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAllComplete)).EndInit();
            this.plContext.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

	}

	public AppleMusicListView()
	{
            // These fields are created before InitializeComponent because the select-all box is
            // not a designer control; ConfigureColumns later parents it into the first column
            // header.
            this.youtubeMatches = new Dictionary<int, string>();
            this.selectAllCheckBox = new WUL.Ctrls.GCheckBox();
            this.trackItems = new Dictionary<int, AppleMusicResourcesListItem>();
            this.InitializeComponent();
            this.btnStart.Text = ML.GetText("INF_iTunesHeaderTextBoxSearch", "Search.");
            this.btnStart.Visible = false;
            this.btnDone.Text = ML.GetText("INF_Close", "Close");
            // Sizes the title strip around the initial "0" count so the info panel starts just
            // right of it.
            this.UpdateTitleLayout(false);
	}

    public void ConfigureColumns(Dictionary<int, KeyValuePair<string, string>> columns)
	{
		// Columns are built once per control, so later calls with a different set are ignored.
		if (this.columnsInitialized)
		{
			return;
		}
		foreach (KeyValuePair<int, KeyValuePair<string, string>> keyValuePair in columns)
		{
			KeyValuePair<string, string> value = keyValuePair.Value;
			string text = DpiScaler.GetColumnHeaderText(value.Value);
			// Most columns get a fixed 160; the checkbox column is 40 and the column at key 3 gets
			// a DPI-scaled 260.
			int width = 160;
			if (keyValuePair.Key == 0)
			{
				WUL.Ctrls.GHeader.GHeaderItem gheaderItem = new WUL.Ctrls.GHeader.GHeaderItem("", 40);
				gheaderItem.AllowResize = false;
				this.selectAllCheckBox.Size = new System.Drawing.Size(18, 18);
				this.selectAllCheckBox.Parent = gheaderItem;
				// Centres the 18x18 box in the header cell and nudges it by scaled offsets of 2
				// right and 4 down.
				this.selectAllCheckBox.Location = new System.Drawing.Point((gheaderItem.Width - this.selectAllCheckBox.Width) / 2 + DpiScaler.Scale(2), (gheaderItem.Height - this.selectAllCheckBox.Height) / 2 + DpiScaler.Scale(4));
				this.selectAllCheckBox.Click += this.selectAllCheckBox_Click;
                // Each column is inserted at the position given by its key, so the keys set the
                // column order.
                this.pvlistViewContext.Columns.Insert(keyValuePair.Key, gheaderItem);
			}
			else
			{
				if (keyValuePair.Key == 3)
				{
					width = DpiScaler.Scale(260);
				}
                this.pvlistViewContext.Columns.Insert(keyValuePair.Key, new WUL.Ctrls.GHeader.GHeaderItem(text, width));
			}
		}
		this.columnsInitialized = true;
	}

	private void selectAllCheckBox_Click(object sender, EventArgs e)
	{
		this.SetAllSelected(this.selectAllCheckBox.Checked);
    }

	public void SetAllSelected(bool selectAll = true)
	{
		this.SafeInvoke(delegate()
		{
			// Detaches the per-item selection handler so selecting many rows does not recompute
			// the checkbox and publish once per row; it is reattached after a single publish
			// below.
			this.pvlistViewContext.SelectedValueChanged -= this.pvlistViewContext_SelectedValueChanged;
			if (selectAll)
			{
				try
				{
					this.pvlistViewContext.BeginUpdate();
					this.selectAllCheckBox.Checked = selectAll;
					foreach (WUL.Ctrls.GPhotoItem gphotoItem in this.pvlistViewContext.Items)
					{ 
						// Separator line items are skipped, so only track rows become selected.
						if (!(gphotoItem is iTunesResourcesListLineItem) && gphotoItem != null)
						{
							gphotoItem.Selected = true;
						}
					}
				}
				finally
				{
					this.pvlistViewContext.EndUpdate();
				}
			}
			else
			{
				// Deselecting does not touch the checkbox, because the click that led here has
				// already unchecked it.
				this.pvlistViewContext.ClearSelected();
			}
			this.Publish<string>("SelectItemChaged", "");
			this.pvlistViewContext.SelectedValueChanged += this.pvlistViewContext_SelectedValueChanged;
		});
	}

	private void pvlistViewContext_SelectedValueChanged(object sender, EventArgs e)
	{
		// Gives the header checkbox three states: every item selected gives Checked, some gives
		// Indeterminate, none gives Unchecked.
		if (this.pvlistViewContext.SelectedItems.Count == this.pvlistViewContext.Items.Count)
		{
			this.selectAllCheckBox.CheckState = CheckState.Checked;
		}
		else if (this.pvlistViewContext.SelectedItems.Count > 0)
		{
			this.selectAllCheckBox.CheckState = CheckState.Indeterminate;
		}
		else
		{
			this.selectAllCheckBox.CheckState = CheckState.Unchecked;
		}
		this.Publish<string>("SelectItemChaged", "");
	}

	public WUL.Ctrls.GPhotoView.GPhotoItemCollection PhotoItems
	{
		get
		{
			return this.pvlistViewContext.Items;
		}
	}

	public WUL.Ctrls.GPhotoView PhotoView
	{
		get
		{
			return this.pvlistViewContext;
		}
	}

	public void AddTrack(int trackKey, ItunesTrack track)
	{
		// The scan adds rows from its own thread: under Mono the row is made on the view's thread.
		this.SafeInvoke(delegate()
		{
		iTunesResourcesListItem iTunesResourcesListItem = new iTunesResourcesListItem(track.GetTitle());
		new TrackController(new TrackModel(track.GetId(), track, CategoryKind.const_0), iTunesResourcesListItem);
		AppleMusicResourcesListItem appleMusicResourcesListItem = new AppleMusicResourcesListItem(iTunesResourcesListItem);
		this.PhotoItems.Add(appleMusicResourcesListItem);
		// Dictionary.Add throws on a key already present, so each track key may be added only
		// once.
		this.trackItems.Add(trackKey, appleMusicResourcesListItem);
		});
	}

	public void UpdateTrack(int trackKey, string statusText, bool isChecked = true)
	{
		this.SafeInvoke(delegate()
		{
			// Unknown keys are ignored. Unchecking a row also disables it, and SubItems[4] holds
			// the row's status text.
			if (this.trackItems.ContainsKey(trackKey))
			{
				this.trackItems[trackKey].Checked = isChecked;
				this.trackItems[trackKey].SubItems[4].Text = statusText;
				this.trackItems[trackKey].Enabled = isChecked;
			}
		});
	}

	public string CountText
	{
		get
		{
			return this.lbNum.Text;
		}
		set
		{
			this.SafeInvoke(delegate()
			{
				this.lbNum.Text = value;
			});
		}
	}

	public string StatusText
	{
		get
		{
			return this.lbState.Text;
		}
		set
		{
			this.SafeInvoke(delegate()
			{
				// Setting the state text hides the caption, and the VisibleChanged handler then
				// centres the state line in the info panel.
				this.lbCaption.Visible = false;
				this.lbState.Text = value;
			});
		}
	}

	public string Caption
	{
		set
		{
			this.SafeInvoke(delegate()
			{
				// Showing the caption makes lbCaption_VisibleChanged move the state line to sit
				// directly above it.
				this.lbCaption.Visible = true;
				this.lbCaption.Text = value;
			});
		}
	}

	public bool SearchEnabled
	{
		set
		{
			this.SafeInvoke(delegate()
			{
				this.btnStart.Enabled = value;
			});
		}
	}

	public string SearchText
	{
		set
		{
			this.SafeInvoke(delegate()
			{
				this.btnStart.Text = value;
			});
		}
	}

	private void btnStart_Click(object sender, EventArgs e)
	{
		// The button has three roles: while busy it offers to cancel; once matches exist it
		// downloads; otherwise it asks for a search.
		if (this.isBusy)
		{
            if (MessageBoxHelper.Show(ML.GetText("INF_AreYourSureCancel", "Are you sure you want to cancel?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				this.Publish<string>("CancelSearchAppleMusic", "");
			}
			return;
		}
		// isBusy stays true on the search path until SetYoutubeMatches or ShowSearchResult resets
		// it.
		this.isBusy = true;
		if (this.downloadAvailable)
		{
			if (MessageBoxHelper.ShowOptions(this, ML.GetText("INF_DownFromYoutube", "Do you want to download the free music from YouTube?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, new List<string>
			{
				ML.GetText("INF_DownloadBtnText"),
                ML.GetText("INF_Cancel", "Cancel")
			}, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				this.isBusy = false;
				return;
			}
			// A false result from the download clears the busy flag; true leaves it set while the
			// window closes.
			this.isBusy = this.DownloadMatchedTracks();
			return;
		}
		else
		{
			this.Publish<string>("SearchAppleMusicTrackOnYoutube", "");
		}
	}

	private bool DownloadMatchedTracks()
	{
		Dictionary<ItunesTrack, string> dictionary = new Dictionary<ItunesTrack, string>();
		foreach (KeyValuePair<int, AppleMusicResourcesListItem> keyValuePair in this.trackItems)
		{
            // Only rows that are still checked and have a YouTube match are sent; the map is keyed
            // by each row's track model.
            if (this.youtubeMatches.ContainsKey(keyValuePair.Key) && keyValuePair.Value.Checked)
			{
				dictionary.Add(keyValuePair.Value.Model, this.youtubeMatches[keyValuePair.Key]);
			}
		}
		if (dictionary.Count <= 0)
		{
			// Returning false here or after a declined trial dialog lets the caller clear isBusy.
			return false;
		}
		int num = 0;

        if (!RegistrationManager.ShowTrialDialog(SyncStage.Stage4, ref num, TrialType.AppleMusicDownload, this))
		{
			return false;
		}
        this.btnStart.Enabled = false;
		DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
		if (downLoadTaskPage != null)
		{
			downLoadTaskPage.AddSourcedDownloads(dictionary, true, MediaConstants.DrmMusicFreeLabel, false);
		}
        DataCollectLogger.LogEmptyEvent("AppleMusic_Download");
        // After the downloads are handed over, the list is emptied and the host window closed, so
        // this view is not reused.
        this.pvlistViewContext.Items.Clear();
		this.Publish<string>("Close", "");
		WUL.Ctrls.GHostForm form = base.Parent as WUL.Ctrls.GHostForm;
		if (form != null)
		{
			((Form)form).Close();
		}
		return true;
	}

	private void Header_MouseDown(object sender, MouseEventArgs e)
	{
        // The same handler is wired to the header, info panel, state label and progress marker, so
        // a press on any of them releases mouse capture and sends one message to the container
        // handle.
        DpiScaler.ReleaseCapture();
        DpiScaler.SendMessage(base.ContainerHandle, 274, 61458, 0);
	}

    private void btnClose_Click(object sender, EventArgs e)
	{
		// Confirmation is asked only while busy; otherwise closing goes straight ahead.
		if (this.isBusy && MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk", "Are you sure you want to close the window ?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}
		foreach (KeyValuePair<int, AppleMusicResourcesListItem> keyValuePair in this.trackItems)
		{
			// Stops each row's task before the Close message and the host form close.
			keyValuePair.Value.StopAndRemoveTask();
		}
		this.Publish<string>("Close", "");
		WUL.Ctrls.GHostForm form = base.Parent as WUL.Ctrls.GHostForm;
		if (form != null)
		{
			((Form)form).Close();
		}
	}

	public void ReleaseItems()
	{
		foreach (KeyValuePair<int, AppleMusicResourcesListItem> keyValuePair in this.trackItems)
		{
			keyValuePair.Value.StopAndRemoveTask();
		}
	}

    internal void SetProgress(int percent)
	{
		this.SafeInvoke(delegate()
		{
            // The integer product is computed before dividing by 100.0: a width of 866 at 50
            // percent gives 43300 / 100.0 = 433, so the marker's left edge moves to x = 433.
            double num = this.plHeader.Width * percent / 100.0;
            Point location = this.progressImage.Location;
            this.progressImage.Location = new Point((int)num, location.Y);
            this.progressImage.Visible = true;
		});
	}

	internal void HideProgressImage()
	{
		// Hides the marker directly on the UI thread and marshals the same work there from any
		// other thread.
		if (!this.InvokeRequired)
		{
            this.progressImage.Visible = false;
        }
		else
		{
			base.SafeInvoke(new MethodInvoker(this.HideProgressImageOnUi));
		}
	}

	internal void SetYoutubeMatches(Dictionary<int, string> matches)
	{
		this.SafeInvoke(delegate()
		{
            this.youtubeMatches = matches;
            // A non-empty match map turns the action button into a download button; an empty or
            // null map hides it.
            if (this.youtubeMatches != null && this.youtubeMatches.Count > 0)
            {
                this.downloadAvailable = true;
                this.isBusy = false;
                this.btnStart.Text = ML.GetText("INF_Download", "DownLoad.");
            }
            else
            {
                this.downloadAvailable = true;
                this.isBusy = false;
                this.btnStart.Visible = false;
			}
		});
	}

	internal void ShowSearchResult(bool showCompletion)
	{
		this.SafeInvoke(delegate()
		{
            this.isBusy = false;
			this.btnStart.Visible = false;
			this.imgEmpty.Visible = true;
            // The text is set on lbState directly, so the caption's visibility is left as it was.
            this.lbState.Text = ML.GetText("INF_NotFoundAppleMusic", "No track found as Apple Music.");
            if (!showCompletion)
            {
                this.UpdateTitleLayout(false);
            }
            else
            {
                this.UpdateTitleLayout(true);
            }
        });
		// This call runs on the caller's thread, outside the marshalled block above.
		LibraryService.smethod_4();
	}

	internal void ShowSearchButton()
	{
		this.SafeInvoke(delegate() { this.btnStart.Visible = true; });
	}

	private void btnDone_Click(object sender, EventArgs e)
	{
		this.btnClose_Click(sender, e);
	}

	private void lbNum_Click(object sender, EventArgs e)
	{
	}

	private void UpdateTitleLayout(bool showCompleteImage = false)
	{
		if (!showCompleteImage)
		{
            // With the count shown, the strip is left cap, number, right cap overlapping by 3
            // scaled pixels. For example, a 25-wide cap and a 46-wide number give a strip 96 wide.
            // With the strip at x = 30 it ends at 126, the info panel starts at 146, and with the
            // button at 728 the panel is 728 - 146 - 10 = 572 wide, taking Scale as unchanged.
            this.lbNum.Left = imgLeft.Right;
            this.imgRight.Left = lbNum.Right - DpiScaler.Scale(3);
            this.plTitle.Width = this.imgLeft.Width * 2 + this.lbNum.Width;
            this.pnlInfo.Left = plTitle.Right + DpiScaler.Scale(20);
            this.pnlInfo.Width = btnStart.Left - pnlInfo.Left - DpiScaler.Scale(10);
		}
		else
		{
            // The completion mode swaps the number for the completion image and sizes the strip
            // around that image instead.
            this.imgAllComplete.Visible = true;
            this.imgAllComplete.Left = imgLeft.Right;
            this.lbNum.Visible = false;
            this.imgRight.Left = imgAllComplete.Right - DpiScaler.Scale(3);
            this.plTitle.Width = imgLeft.Width * 2 + imgAllComplete.Width;
            this.pnlInfo.Left = plTitle.Right + DpiScaler.Scale(20);
            this.pnlInfo.Width = btnStart.Left - pnlInfo.Left - DpiScaler.Scale(10);
		}
	}

	private void lbNum_SizeChanged(object sender, EventArgs e)
	{
		// A new count can change the label's auto-size width, so the strip and info panel are laid
		// out again.
		this.UpdateTitleLayout(false);
	}

	private void lbCaption_VisibleChanged(object sender, EventArgs e)
	{
		if (this.lbCaption.Visible)
		{
			// With caption 53 from the top and a 21-high state line, the state line moves to 32.
			// When hidden it is centred: (98 - 21) / 2 = 38.
			this.lbState.Top = this.lbCaption.Top - this.lbState.Height;
		}
		else
		{
            this.lbState.Top = (this.pnlInfo.Height - this.lbState.Height) / 2;
		}
	}

	private void lbState_TextChanged(object sender, EventArgs e)
	{
		// Repeats the VisibleChanged placement because a text change can change the auto-height of
		// the state line.
		if (this.lbCaption.Visible)
		{
			this.lbState.Top = this.lbCaption.Top - this.lbState.Height;
		}
		else
		{
			this.lbState.Top = (this.pnlInfo.Height - this.lbState.Height) / 2;
		}
	}

	private void pvlistViewContext_SizeChanged(object sender, EventArgs e)
	{
		// imgEmpty belongs to the control itself, not to plContext, so plContext.Top is added.
		// With 866x520 at top 100 and a 205 image, it lands at left 330 and top 100 + 157 = 257.
		this.imgEmpty.Left = (this.plContext.Width - this.imgEmpty.Width) / 2;
		this.imgEmpty.Top = this.plContext.Top + (this.plContext.Height - this.imgEmpty.Height) / 2;
	}

    private void AppleMusicListView_LanguageChanged(object sender, EventArgs e)
	{
		System.Drawing.Size size = TextRenderer.MeasureText(btnStart.Text, btnStart.Font);
		// Widens the button to its translated text plus 8 and moves it left by the same amount, so
		// its right edge stays put. Text 150 wide on a 132 button moves it 26 left and makes it
		// 158 wide.
		if (size.Width > btnStart.Width - 8)
		{
			btnStart.Left = btnStart.Left - (size.Width + 8 - btnStart.Width);
			btnStart.Width = size.Width + 8;
		}
	}

	private void HideProgressImageOnUi()
	{
		this.progressImage.Visible = false;
	}

    private WUL.Ctrls.GPanel plBackground;
    private WUL.Ctrls.GPanel plContext;
    private WUL.Ctrls.GLabel lbState;
    private WUL.Ctrls.GLabel lbCaption;
    private WUL.Ctrls.GLabel lbNum;
    private WUL.Ctrls.GImage imgRight;
    private WUL.Ctrls.GImage imgLeft;
    private WUL.Ctrls.GImage imgAllComplete;
    private WUL.Ctrls.GPhotoView pvlistViewContext;
    private WUL.Ctrls.GImage imgEmpty;
    private WUL.Ctrls.GPanel plHeader;
    private WUL.Ctrls.GImage progressImage;
    private WUL.Ctrls.GPanel pnlInfo;
    private WUL.Ctrls.GButton btnDone;
    private WUL.Ctrls.GButton btnStart;
    private WUL.Ctrls.GButton btnClose;
    private WUL.Ctrls.GPanel plTitle;

    /// <summary>
    /// When true, the action button downloads the matched tracks instead of starting a search.
    /// </summary>
    public bool downloadAvailable;

    public bool columnsInitialized;

    /// <summary>
    /// Maps the same track key used by trackItems to a matched source string; it is replaced
    /// wholesale by SetYoutubeMatches.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, string> youtubeMatches;

    private System.ComponentModel.IContainer components;

    private WUL.Ctrls.GCheckBox selectAllCheckBox;

    private System.Collections.Generic.Dictionary<int, AppleMusicResourcesListItem> trackItems;

    /// <summary>
    /// Set while a search or download is running; the start and close buttons ask for confirmation
    /// while it is true.
    /// </summary>
    private bool isBusy;
}
