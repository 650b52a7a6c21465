/*
 * Shows one MediaFixController as a list row: tag texts go into five cells, the controller's state
 * picks a status image and the check box mirrors whether the track is enabled. Setting Track
 * subscribes to three controller change events, and each one redraws the row through SafeInvoke
 * and SafeUpdateView. While the track is loading, hovering a cell that has more than one candidate
 * value lays a single shared combo box over that cell. Editing its text writes into both the cell
 * and the matching tag on the controller. Outside loading, selection is forced back to the
 * controller's IsEnabled value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public class FixMediaInfoTrackView : GPhotoItem
{
    private MediaFixController track;
    private GComboBox comboBox;
    /// <summary>
    /// True while the combo box has focus or has just been shown; SubItem_MouseLeave then leaves it
    /// visible.
    /// </summary>
    private bool comboActive;
    /// <summary>
    /// True between DropDown and DropDownClosed, so losing the mouse or focus to the open list does
    /// not hide the combo box.
    /// </summary>
    private bool dropDownOpen;
    private Point mouseDownLocation;
    /// <summary>
    /// Checked value captured at mouse down, restored by OnMouseUp unless the press began on
    /// cbSelect.
    /// </summary>
    private bool checkedOnMouseDown;
    private IContainer components;
    private GCustomListViewSubItem siSelect;
    private GCustomListViewSubItem siName;
    private GCustomListViewSubItem siArtist;
    private GCustomListViewSubItem siAlbum;
    private GCustomListViewSubItem siGenre;
    private GCustomListViewSubItem siYear;
    private GCustomListViewSubItem siStatus;
    private GCheckBox cbSelect;
    private GImage imgState;
    private bool checkBoxVisible = true;

    public FixMediaInfoTrackView()
    {
        this.InitializeComponent();
        this.SelectedChanged += new GCustomListSelectItemHandler(this.FixMediaInfoTrackView_SelectedChanged);
    }

    /// <summary>
    /// Value must be non-null because the setter subscribes to it directly. Handlers are removed
    /// from the previous controller first, so a reused row no longer redraws for it.
    /// </summary>
    internal MediaFixController Track
    {
        get
        {
            return this.track;
        }
        set
        {
            if (this.track != null)
            {
                this.track.StateChanged2 -= new EventHandler(this.Track_Changed);
                this.track.EnabledChanged2 -= new EventHandler(this.Track_Changed);
                this.track.LoadingChanged2 -= new EventHandler(this.Track_Changed);
            }
            this.track = value;
            this.track.StateChanged2 += new EventHandler(this.Track_Changed);
            this.track.EnabledChanged2 += new EventHandler(this.Track_Changed);
            this.track.LoadingChanged2 += new EventHandler(this.Track_Changed);
            this.UpdateView();
        }
    }

    private void UpdateView()
    {
        string str = "";
        this.CheckBoxVisible = this.Track.IsLoading;
        this.imgState.ToolTip = "";
        switch (this.Track.State)
        {
            case Tab.Tab0:
                str = "0";
                break;

            case Tab.Tab1:
                str = "3";
                break;

            case Tab.Tab2:
                str = "1";
                break;

            case Tab.Tab3:
                this.imgState.ToolTip = ML.GetText("INF_FixMediaInfoTrackView_QueryFail_ToolTips", "Can't identify this song from Gracenote® database. You can manually fix it.");
                str = "2";
                break;

            case Tab.Tab4:
                str = "3";
                break;

            case Tab.Tab5:
                str = "1";
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
        this.imgState.SkinName = string.Format("FixMediaInfoStateImage({0})", str);
        this.ShowTags(this.Track.Tags);
        this.cbSelect.Checked = this.Track.IsEnabled;
    }

    /// <summary>
    /// Cells and tooltips are filled from different tag properties than their field names suggest:
    /// siAlbum shows Title, siGenre shows Album and siYear shows Genre.
    /// </summary>
    private void ShowTags(TrackMetadata tags)
    {
        this.siName.Text = tags.Composer;
        this.siArtist.Text = tags.Artist;
        this.siAlbum.Text = tags.Title;
        this.siGenre.Text = tags.Album;
        this.siYear.Text = tags.Genre;
        if (this.Track.State == Tab.Tab2)
        {
            this.Track.Tags.Composer = this.siName.Text;
            this.Track.Tags.Title = this.siAlbum.Text;
            this.Track.Tags.Artist = this.siArtist.Text;
            this.Track.Tags.Album = this.siGenre.Text;
            this.Track.Tags.Genre = this.siYear.Text;
        }
        this.siName.ToolTip = tags.Composer;
        this.siArtist.ToolTip = tags.Artist;
        this.siAlbum.ToolTip = tags.Title;
        this.siGenre.ToolTip = tags.Album;
        this.siYear.ToolTip = tags.Genre;
    }

    /// <summary>
    /// A row with sub-items uses the check box placed in siSelect instead of the base one.
    /// </summary>
    protected override GCheckBox InitCheckBox()
    {
        if (this.SubItemCount > 0)
        {
            return this.cbSelect;
        }
        return base.InitCheckBox();
    }

    protected override void InitCheckBox(GCheckBox checkBox)
    {
        // The embedded box is hidden in LargeIcon view; the passed box is still initialized
        // afterwards.
        if (this.SubItemCount > 0)
        {
            base.InitCheckBox(this.cbSelect);
            this.cbSelect.Visible = this.View != View.LargeIcon;
        }
        base.InitCheckBox(checkBox);
    }

    private void cbSelect_CheckedChanged(object sender, EventArgs e)
    {
        base.Selected = this.cbSelect.Checked;
    }

    /// <summary>
    /// During loading the row's selection becomes the track's IsEnabled. Afterwards the selection
    /// is reset to IsEnabled, so the user can no longer change it.
    /// </summary>
    private void FixMediaInfoTrackView_SelectedChanged(object sender, GCustomListSelectItemEventArgs e)
    {
        if (this.Track.IsLoading)
        {
            this.Track.IsEnabled = base.Selected;
        }
        else
        {
            base.Selected = this.Track.IsEnabled;
        }
    }

    /// <summary>
    /// Controller events may be raised off the UI thread, so the redraw is marshalled through
    /// SafeInvoke.
    /// </summary>
    private void Track_Changed(object sender, EventArgs e)
    {
        base.SafeInvoke(new MethodInvoker(this.SafeUpdateView));
    }

    internal bool CheckBoxVisible
    {
        get
        {
            return this.checkBoxVisible;
        }
        set
        {
            // Only a change updates cbSelect, so repeated updates with the same loading flag leave
            // it alone.
            if (value != this.checkBoxVisible)
            {
                this.checkBoxVisible = value;
                this.cbSelect.Visible = this.checkBoxVisible;
            }
        }
    }

    private void FixMediaInfoTrackView_MouseLeave(object sender, EventArgs e)
    {
        if ((this.comboBox != null) && !this.dropDownOpen)
        {
            this.comboBox.Visible = false;
        }
    }

    /// <summary>
    /// Creates the combo box once and reuses it for every cell. The MouseLeave handler is attached
    /// only to the sub-item passed on that first call.
    /// </summary>
    private void EnsureComboBox(GCustomListViewSubItem subItem)
    {
        if (this.comboBox == null)
        {
            this.comboBox = new GComboBox();
            this.comboBox.BackColor = Color.Transparent;
            this.comboBox.ForeColor = Color.FromArgb(140, 140, 140);
            this.comboBox.ReadOnlyBackColor = Color.Transparent;
            this.comboBox.TextChanged += new EventHandler(this.comboBox_TextChanged);
            this.comboBox.Visible = false;
            subItem.MouseLeave += new EventHandler(this.SubItem_MouseLeave);
            this.comboBox.Leave += new EventHandler(this.ComboBox_Leave);
            this.comboBox.Enter += new EventHandler(this.ComboBox_Enter);
            this.comboBox.DropDown += new EventHandler(this.ComboBox_DropDown);
            this.comboBox.DropDownClosed += new EventHandler(this.ComboBox_DropDownClosed);
            base.Controls.Add(this.comboBox);
        }
    }

    private void ShowComboBox(GCustomListViewSubItem subItem, System.Collections.Generic.List<string> values)
    {
        // With one candidate or none, any combo box already shown is hidden and nothing replaces
        // it.
        if (this.CheckBoxVisible)
        {
            if (this.comboBox != null)
            {
                this.comboBox.Visible = false;
            }
            if (values.Count > 1)
            {
                this.EnsureComboBox(subItem);
                this.comboBox.Items.Clear();
                foreach (string str in values)
                {
                    this.comboBox.Items.Add(str);
                }
                // The handler is detached while the current cell text is copied in, so showing the
                // box does not write that text back into the tags.
                this.comboBox.TextChanged -= new EventHandler(this.comboBox_TextChanged);
                this.comboBox.Text = subItem.Text;
                this.comboBox.TextChanged += new EventHandler(this.comboBox_TextChanged);
                this.comboBox.Size = new Size(subItem.Size.Width, this.comboBox.Size.Height);
                // Centres the box vertically in the cell: a 36-pixel cell and a 21-pixel box give
                // (36 - 21) / 2 = 7 pixels below the cell's top.
                this.comboBox.Location = new Point(subItem.Location.X, ((subItem.Height - this.comboBox.Height) / 2) + subItem.Location.Y);
                this.comboBox.Visible = true;
                this.comboActive = true;
                this.comboBox.Focus();
                // The cell reference is stored so comboBox_TextChanged knows which tag to update.
                this.comboBox.Tag = subItem;
                subItem.Tag = values;
            }
        }
    }

    private void comboBox_TextChanged(object sender, EventArgs e)
    {
        // Chooses the target by reference to the cell stored in Tag; any cell not matched above
        // falls through to siYear and the Genre tag.
        GCustomListViewSubItem item = (GCustomListViewSubItem) (sender as GComboBox).Tag;
        object obj2 = item;
        if (object.ReferenceEquals(obj2, this.siName))
        {
            this.Track.Tags.Composer = (this.siName.Text = this.comboBox.Text);
        }
        else if (object.ReferenceEquals(obj2, this.siAlbum))
        {
            this.Track.Tags.Title = (this.siAlbum.Text = this.comboBox.Text);
        }
        else if (object.ReferenceEquals(obj2, this.siArtist))
        {
            TrackMetadata tags = this.Track.Tags;
            string str = this.comboBox.Text;
            this.siArtist.Text = this.comboBox.Text;
            tags.Artist = str;
        }
        else if (object.ReferenceEquals(obj2, this.siGenre))
        {
            this.Track.Tags.Album = (this.siGenre.Text = this.comboBox.Text);
        }
        else
        {
            this.Track.Tags.Genre = (this.siYear.Text = this.comboBox.Text);
        }
    }

    private void siName_MouseEnter(object sender, EventArgs e)
    {
        // SubItems indexes follow the order in InitializeComponent: 0 is siSelect, so 1 to 5 are
        // siName through siYear.
        this.ShowComboBox(base.SubItems[1], this.Track.Candidates.ExtensionList);
    }

    private void siArtist_MouseEnter(object sender, EventArgs e)
    {
        this.ShowComboBox(base.SubItems[2], this.Track.Candidates.KeywordList);
    }

    private void siAlbum_MouseEnter(object sender, EventArgs e)
    {
        this.ShowComboBox(base.SubItems[3], this.Track.Candidates.TagList);
    }

    private void siGenre_MouseEnter(object sender, EventArgs e)
    {
        this.ShowComboBox(base.SubItems[4], this.Track.Candidates.GenreList);
    }

    private void siYear_MouseEnter(object sender, EventArgs e)
    {
        this.ShowComboBox(base.SubItems[5], this.Track.Candidates.ArtistList);
    }

    private void FixMediaInfoTrackView_MouseDown(object sender, MouseEventArgs e)
    {
        this.mouseDownLocation = e.Location;
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // A press that started outside cbSelect restores the Checked value captured at mouse down,
        // so clicking elsewhere on the row does not toggle it.
        if (!this.cbSelect.Bounds.Contains(this.mouseDownLocation))
        {
            base.Checked = this.checkedOnMouseDown;
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // The location and state are recorded before base handling, which may change Checked.
        this.mouseDownLocation = e.Location;
        this.checkedOnMouseDown = base.Checked;
        base.OnMouseDown(e);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds seven sub-items in a fixed order (select box, five text cells, status image), and the
    /// MouseEnter handlers rely on that order. It also wires the per-cell hover handlers and the
    /// row's mouse handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.siSelect = new GCustomListViewSubItem();
        this.cbSelect = new GCheckBox();
        this.siName = new GCustomListViewSubItem();
        this.siArtist = new GCustomListViewSubItem();
        this.siAlbum = new GCustomListViewSubItem();
        this.siGenre = new GCustomListViewSubItem();
        this.siYear = new GCustomListViewSubItem();
        this.siStatus = new GCustomListViewSubItem();
        this.imgState = new GImage();
        this.siSelect.SuspendLayout();
        this.siStatus.SuspendLayout();
        ((ISupportInitialize) this.imgState).BeginInit();
        base.SuspendLayout();
        this.siSelect.GControls.Add(this.cbSelect);
        this.siSelect.Name = "siSelect";
        this.siSelect.Padding = new Padding(0);
        this.siSelect.Width = 30;
        this.cbSelect.AutoSize = true;
        this.cbSelect.Location = new Point(6, 10);
        this.cbSelect.Name = "cbSelect";
        this.cbSelect.Size = new Size(0x20, 0x11);
        this.cbSelect.TabStop = true;
        this.cbSelect.Text = "  ";
        this.cbSelect.Visible = false;
        this.cbSelect.CheckedChanged += new EventHandler(this.cbSelect_CheckedChanged);
        this.siName.Name = "siName";
        this.siName.Padding = new Padding(8, 8, 0, 7);
        this.siName.Width = 100;
        this.siName.MouseEnter += new EventHandler(this.siName_MouseEnter);
        this.siArtist.Name = "siArtist";
        this.siArtist.Padding = new Padding(8, 8, 0, 7);
        this.siArtist.Width = 100;
        this.siArtist.MouseEnter += new EventHandler(this.siArtist_MouseEnter);
        this.siAlbum.Name = "siAlbum";
        this.siAlbum.Padding = new Padding(8, 8, 0, 7);
        this.siAlbum.Width = 100;
        this.siAlbum.MouseEnter += new EventHandler(this.siAlbum_MouseEnter);
        this.siGenre.Name = "siGenre";
        this.siGenre.Padding = new Padding(8, 8, 0, 7);
        this.siGenre.Width = 100;
        this.siGenre.MouseEnter += new EventHandler(this.siGenre_MouseEnter);
        this.siYear.Name = "siYear";
        this.siYear.Padding = new Padding(8, 8, 0, 7);
        this.siYear.Width = 100;
        this.siYear.MouseEnter += new EventHandler(this.siYear_MouseEnter);
        this.siStatus.GControls.Add(this.imgState);
        this.siStatus.Name = "siStatus";
        this.siStatus.Width = 50;
        this.imgState.Location = new Point(15, 8);
        this.imgState.Name = "imgFixmediaInfoState";
        this.imgState.Size = new Size(20, 20);
        this.imgState.SkinName = "FixMediaInfoStateImage";
        this.imgState.TabIndex = 1;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        this.Font = new Font("Tahoma", 8f);
        this.ForeColor = Color.FromArgb(120, 120, 120);
        base.GControls.Add(this.siSelect);
        base.GControls.Add(this.siName);
        base.GControls.Add(this.siArtist);
        base.GControls.Add(this.siAlbum);
        base.GControls.Add(this.siGenre);
        base.GControls.Add(this.siYear);
        base.GControls.Add(this.siStatus);
        base.Name = "FixMediaInfoTrackView";
        base.Size = new Size(600, 0x24);
        base.SubItems.Add(this.siSelect);
        base.SubItems.Add(this.siName);
        base.SubItems.Add(this.siArtist);
        base.SubItems.Add(this.siAlbum);
        base.SubItems.Add(this.siGenre);
        base.SubItems.Add(this.siYear);
        base.SubItems.Add(this.siStatus);
        base.View = View.Details;
        base.MouseDown += new MouseEventHandler(this.FixMediaInfoTrackView_MouseDown);
        base.MouseLeave += new EventHandler(this.FixMediaInfoTrackView_MouseLeave);
        this.siSelect.ResumeLayout(false);
        this.siSelect.PerformLayout();
        this.siStatus.ResumeLayout(false);
        ((ISupportInitialize) this.imgState).EndInit();
        base.ResumeLayout(false);
    }

    /// <summary>
    /// Any exception from UpdateView, such as an unknown state, is dropped so a marshalled redraw
    /// cannot fail.
    /// </summary>
    private void SafeUpdateView()
    {
        try
        {
            this.UpdateView();
        }
        catch
        {
        }
    }

    private void SubItem_MouseLeave(object sender, EventArgs e)
    {
        if (!this.comboActive && (this.comboBox != null))
        {
            this.comboBox.Visible = false;
        }
    }

    private void ComboBox_Leave(object sender, EventArgs e)
    {
        // While the list is open, focus moving to it must not hide the box.
        if (!this.dropDownOpen)
        {
            this.comboActive = false;
            if (this.comboBox != null)
            {
                this.comboBox.Visible = false;
            }
        }
    }

    private void ComboBox_Enter(object sender, EventArgs e)
    {
        this.comboActive = true;
    }

    private void ComboBox_DropDown(object sender, EventArgs e)
    {
        this.dropDownOpen = true;
    }

    private void ComboBox_DropDownClosed(object sender, EventArgs e)
    {
        // Closing the list ends editing and hides the box whatever the mouse position.
        this.dropDownOpen = false;
        this.comboActive = false;
        if (this.comboBox != null)
        {
            this.comboBox.Visible = false;
        }
    }
}
