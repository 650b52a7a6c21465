/*
 * A skinned drop-down picker whose header row shows the selected entry's icon and text, with a
 * list panel below that opens and closes by resizing the control. Clicking any part of the header
 * opens the list when it has at least two items and is hidden. Every other header click closes it.
 * Picking a device item, clicking any item, or leaving the mouse outside for the 1-second hide
 * timer also closes it. Closing hides the list panel, shrinks the control to the header's size and
 * stops the timer. Opening restores the size captured right after the designer layout.
 */
using NewTunesGo.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Core;
using WUL.Ctrls;

[ToolboxItem(true)]
public class DeviceComboBox : GUserControl
{

    private IContainer components;
    private GPanel plHeader;
    private GPanel plFoot;
    private GCustomListView listDropDownBox;
    private GLabel lbText;
    private GImage imgFoot;
    private GImage imgIcon;
    private GPanel plBorder;
    private GSplitter splitterHeader;
    private Timer hideTimer;
    private GPanel plContext;
    private GSplitter splitterContext;
    /// <summary>
    /// Captured in the constructor straight after InitializeComponent, so it holds the designer
    /// size (245x96); ExpandDropDown uses it as the open size.
    /// </summary>
    private Size expandedSize;
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        this.components = new Container();
        this.plHeader = new GPanel();
        this.imgIcon = new GImage();
        this.plContext = new GPanel();
        this.lbText = new GLabel();
        this.imgFoot = new GImage();
        this.splitterContext = new GSplitter();
        this.plFoot = new GPanel();
        this.listDropDownBox = new GCustomListView();
        this.plBorder = new GPanel();
        this.splitterHeader = new GSplitter();
        this.hideTimer = new Timer(this.components);
        this.plHeader.SuspendLayout();
        ((ISupportInitialize)this.imgIcon).BeginInit();
        this.plContext.SuspendLayout();
        ((ISupportInitialize)this.imgFoot).BeginInit();
        this.plFoot.SuspendLayout();
        this.plBorder.SuspendLayout();
        base.SuspendLayout();
        this.plHeader.BackColor = Color.Transparent;
        this.plHeader.BackgroundSkin = "selectDeviceback";
        this.plHeader.BorderColor = Color.Transparent;
        this.plHeader.Dock = DockStyle.Top;
        this.plHeader.GControls.Add(this.imgIcon);
        this.plHeader.GControls.Add(this.plContext);
        this.plHeader.Location = new Point(1, 1);
        this.plHeader.Margin = new Padding(0);
        this.plHeader.MaximumSize = new Size(0, 31);
        this.plHeader.MinimumSize = new Size(0, 31);
        this.plHeader.Name = "plHeader";
        this.plHeader.Size = new Size(243, 31);
        this.imgIcon.BackColor = Color.Transparent;
        this.imgIcon.Dock = DockStyle.Left;
        this.imgIcon.Location = new Point(0, 0);
        this.imgIcon.Margin = new Padding(1, 1, 0, 2);
        this.imgIcon.Name = "imgIcon";
        this.imgIcon.Size = new Size(30, 31);
        this.imgIcon.SkinName = "imgiPhoneIcon";
        this.imgIcon.TabIndex = 6;
        this.plContext.BackColor = Color.Transparent;
        this.plContext.BorderColor = Color.Transparent;
        this.plContext.Dock = DockStyle.Fill;
        this.plContext.GControls.Add(this.lbText);
        this.plContext.GControls.Add(this.imgFoot);
        this.plContext.GControls.Add(this.splitterContext);
        this.plContext.Location = new Point(30, 0);
        this.plContext.Margin = new Padding(0);
        this.plContext.Name = "plContext";
        this.plContext.Padding = new Padding(2);
        this.plContext.Size = new Size(213, 31);
        this.lbText.AutoEllipsis = true;
        this.lbText.BackColor = Color.Transparent;
        this.lbText.Dock = DockStyle.Fill;
        this.lbText.Font = new Font("Segoe UI Semibold", 13f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
        this.lbText.ForeColor = Color.FromArgb(67,67,67);
        this.lbText.Location = new Point(0, 0);
        this.lbText.Margin = new Padding(0, 1, 0, 1);
        this.lbText.Name = "lbText";
        this.lbText.Size = new Size(189, 31);
        this.lbText.TabIndex = 5;
        this.lbText.Text = "iPhone 5";
        this.lbText.TextAlign = ContentAlignment.MiddleLeft;
        this.lbText.WordWrap = false;
        this.imgFoot.BackColor = Color.Transparent;
        this.imgFoot.Dock = DockStyle.Right;
        this.imgFoot.Location = new Point(181, 2);
        this.imgFoot.Margin = new Padding(0, 1, 2, 1);
        this.imgFoot.MaximumSize = new Size(30, 0);
        this.imgFoot.MinimumSize = new Size(27, 0);
        this.imgFoot.Name = "imgFoot";
        this.imgFoot.Size = new Size(30, 27);
        this.imgFoot.SkinName = "imgDowmBtn";
        this.imgFoot.TabIndex = 4;
        this.splitterContext.BackColor = Color.Transparent;
        this.splitterContext.Cursor = Cursors.VSplit;
        this.splitterContext.Dock = DockStyle.Right;
        this.splitterContext.Location = new Point(189, 0);
        this.splitterContext.Name = "gSplitter2";
        this.splitterContext.Size = new Size(1, 31);
        this.plFoot.BackColor = Color.Transparent;
        this.plFoot.BackgroundSkin = "selectDeviceback";
        this.plFoot.BorderColor = Color.Transparent;
        this.plFoot.Dock = DockStyle.Fill;
        this.plFoot.GControls.Add(this.listDropDownBox);
        this.plFoot.Location = new Point(1, 33);
        this.plFoot.MaximumSize = new Size(0, 62);
        this.plFoot.MinimumSize = new Size(0, 62);
        this.plFoot.Name = "plFoot";
        this.plFoot.Size = new Size(243, 62);
        this.listDropDownBox.BackColor = Color.Transparent;
        this.listDropDownBox.BorderColor = Color.Transparent;
        this.listDropDownBox.BorderStyle = BorderStyle.None;
        this.listDropDownBox.Dock = DockStyle.Fill;
        this.listDropDownBox.HeaderStyle = ColumnHeaderStyle.None;
        this.listDropDownBox.IconSpacing = new Size(0, 0);
        this.listDropDownBox.Location = new Point(0, 0);
        this.listDropDownBox.Margin = new Padding(0);
        this.listDropDownBox.Name = "listDropDownBox";
        this.listDropDownBox.ShowZebras = true;
        this.listDropDownBox.Size = new Size(243, 62);
        this.listDropDownBox.TabStop = true;
        this.listDropDownBox.SelectedIndexChanged += new EventHandler(this.listDropDownBox_SelectedIndexChanged);
        this.plBorder.BackColor = Color.Silver;
        this.plBorder.BorderColor = Color.Silver;
        this.plBorder.BorderStyle = BorderStyle.FixedSingle;
        this.plBorder.Dock = DockStyle.Fill;
        this.plBorder.GControls.Add(this.plFoot);
        this.plBorder.GControls.Add(this.plHeader);
        this.plBorder.GControls.Add(this.splitterHeader);
        this.plBorder.Location = new Point(0, 0);
        this.plBorder.Margin = new Padding(0);
        this.plBorder.Name = "gPanel1";
        this.plBorder.Size = new Size(245, 96);
        this.splitterHeader.Cursor = Cursors.HSplit;
        this.splitterHeader.Dock = DockStyle.Top;
        this.splitterHeader.Location = new Point(0, 31);
        this.splitterHeader.Margin = new Padding(0);
        this.splitterHeader.Name = "gSplitter1";
        this.splitterHeader.Size = new Size(250, 1);
        this.hideTimer.Interval = 1000;
        this.hideTimer.Tick += new EventHandler(this.hideTimer_Tick);
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        this.BorderColor = Color.Transparent;
        this.GControls.Add(this.plBorder);
        base.Margin = new Padding(0);
        base.Name = "DeviceCombox";
        base.Size = new Size(245, 96);
        base.MouseEnter += new EventHandler(this.DeviceComboBox_MouseEnter);
        base.MouseLeave += new EventHandler(this.DeviceComboBox_MouseLeave);
        this.plHeader.ResumeLayout(false);
        ((ISupportInitialize)this.imgIcon).EndInit();
        this.plContext.ResumeLayout(false);
        ((ISupportInitialize)this.imgFoot).EndInit();
        this.plFoot.ResumeLayout(false);
        this.plBorder.ResumeLayout(false);
        base.ResumeLayout(false);
    }
    /// <summary>
    /// Only the first collapse adds 4 to the header width, later ones add 2; with a 243-wide header
    /// the first gives 247x33, a later one with the same header width gives 245x33.
    /// </summary>
    private bool firstCollapse = true;
    public DeviceComboBox()
    {
        this.InitializeComponent();
        // Every header child is routed to the same handler, so a click anywhere on the header row
        // toggles the list.
        this.plHeader.Click += new EventHandler(this.Header_Click);
        this.imgIcon.Click += new EventHandler(this.Header_Click);
        this.lbText.Click += new EventHandler(this.Header_Click);
        this.imgFoot.Click += new EventHandler(this.Header_Click);
        this.expandedSize = base.Size;
    }
    private void CollapseDropDown()
    {
        this.plFoot.Visible = false;
        if (this.firstCollapse)
        {
            this.firstCollapse = false;
            base.Size = new Size(this.plHeader.Size.Width + 4, this.plHeader.Size.Height + 2);
        }
        else
        {
            base.Size = new Size(this.plHeader.Size.Width + 2, this.plHeader.Size.Height + 2);
        }
        this.hideTimer.Enabled = false;
    }
    private void ExpandDropDown()
    {
        this.plFoot.Visible = true;
        // Width is the captured size minus 4, e.g. 245 becomes 241.
        base.Size = new Size(this.expandedSize.Width - 4, this.expandedSize.Height);
    }
    /// <summary>
    /// Opens only when the list holds at least two items and is hidden; with zero or one item, or
    /// an open list, the click collapses.
    /// </summary>
    private void Header_Click(object sender, EventArgs e)
    {
        if (this.listDropDownBox.Items.Count >= 2)
        {
            if (!this.plFoot.Visible)
            {
                this.ExpandDropDown();
                return;
            }
        }
        this.CollapseDropDown();
    }
    /// <summary>
    /// The arrow's visibility follows the count before the add: adding to an empty list hides it,
    /// and adding a second item shows it. Returns the index Items.Add gives.
    /// </summary>
    public int AddItem(GCustomListViewItem item)
    {
        if (this.listDropDownBox.Items.Count == 0)
        {
            this.imgFoot.Visible = false;
        }
        else
        {
            this.imgFoot.Visible = true;
        }
        // Clicking any item collapses the list, whether or not the selection changes.
        item.Click += new EventHandler(this.DropDownItem_Click);
        return this.listDropDownBox.Items.Add(item);
    }
    public void InsertItem(int index, GCustomListViewItem item)
    {
        if (this.listDropDownBox.Items.Count == 0)
        {
            this.imgFoot.Visible = false;
        }
        else
        {
            this.imgFoot.Visible = true;
        }
        item.Click += new EventHandler(this.DropDownItem_Click);
        this.listDropDownBox.Items.Insert(index, item);
    }
    private void DropDownItem_Click(object sender, EventArgs e)
    {
        this.CollapseDropDown();
    }
    /// <summary>
    /// Only empties the list and header; arrow visibility and open or closed state are left as they
    /// are.
    /// </summary>
    internal void ClearDevices()
    {
        this.listDropDownBox.Items.Clear();
        this.imgIcon.SkinName = "";
        this.lbText.Text = "";
    }
    /// <summary>
    /// Handlers are attached straight to the inner list, so they run alongside the internal
    /// header-update handler and receive the list as sender.
    /// </summary>
    public event EventHandler SelectedIndexChanged
    {
        add
        {
            this.listDropDownBox.SelectedIndexChanged += value;
        }
        remove
        {
            this.listDropDownBox.SelectedIndexChanged -= value;
        }
    }
    public int SelectedIndex
    {
        get
        {
            return this.listDropDownBox.SelectedIndex;
        }
        set
        {
            this.listDropDownBox.SelectedIndex = value;
        }
    }
    /// <summary>
    /// Only DeviceIconItem selections update the header and collapse; other item types or a cleared
    /// selection leave everything unchanged.
    /// </summary>
    private void listDropDownBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        DeviceIconItem deviceIconItem = this.listDropDownBox.SelectedItem as DeviceIconItem;
        if (deviceIconItem != null)
        {
            this.imgIcon.SkinName = (deviceIconItem.IsiPhone ? "imgiPhoneIcon" : "imgAndroidIcon");
            this.lbText.Text = this.listDropDownBox.SelectedItem.Text;
            this.CollapseDropDown();
        }
    }
    public int ItemCount
    {
        get
        {
            return this.listDropDownBox.Items.Count;
        }
    }
    public GCustomListItem SelectedItem
    {
        get
        {
            return this.listDropDownBox.SelectedItem;
        }
        set
        {
            this.listDropDownBox.SelectedItem = value;
        }
    }
    /// <summary>
    /// Collapse also disables the timer, so it fires at most once per mouse-leave.
    /// </summary>
    private void hideTimer_Tick(object sender, EventArgs e)
    {
        this.CollapseDropDown();
    }
    private void DeviceComboBox_MouseLeave(object sender, EventArgs e)
    {
        // Starts the one-second countdown to collapse; re-entering before it fires stops it.
        this.hideTimer.Enabled = true;
    }
    private void DeviceComboBox_MouseEnter(object sender, EventArgs e)
    {
        this.hideTimer.Enabled = false;
    }
}
