/*
 * Lets the user pick library playlists and a destination folder, totals the selection in the
 * background, checks the destination, and then runs a backup task while showing its progress. On
 * load it picks the readable fixed drive with the most whole gigabytes free, fills the list with
 * checked playlists, and starts a collect pass; each check or uncheck in the list starts a new
 * pass. The collect pass builds a list of unique tracks, the chosen playlists and the
 * BackUpFileDescribe totals, then calls CheckBackupPath, which sets pathChecked only when every
 * folder and space check passes. btnBackup_Click needs pathChecked and a describe object before it
 * starts BackUpLibraryTaskItem, whose events are passed through SafeInvoke to update the label,
 * the progress bar and the finished rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using iTunesLib;
using NewTunesGo.BackupiTunesLibrary;
using NewTunesGo.Models;
using ZALRELIN.Common;
using ZALRELIN.TaskManagement;
using NewTunesGo.DeviceManagerUI;
using WUL.Ctrls;
using WUL.Localization;
using Syromex.CBS;
using Syromex.iTunes;

public partial class backupform : GHostForm
{
    private IContainer components;
    private GLabel lbContent;
    private GProgressBar progressBar;
    private GLabel lbBackuppath;
    private GPanel gpTepone;
    private GLabel lbTextInfo;
    private GCustomListView lvPlayList;
    private GPanel pnlBk;
    private GImage imgAnimate;
    private GPanel gPanel1;
    private GLabel lbBackupProgress;
    private GLabel lbBackupFileinfo;
    private GLabel lbNoContent;
    private GLabel labFat32Tips;
    private GLinkLabel lkLabel;
    private GPanel pnlEnTips;
    private GPanel pnlJpTps;
    private GLabel gLabel1;
    private GLinkLabel gLinkLabel1;
    private GPanel gPanel2;
    private GButton btnBackup;
    private GButtonEdit txtPath;
    /// <summary>
    /// Totals from the latest finished collect pass; it stays null until a pass stores one, and the
    /// size checks and the Backup button both depend on it.
    /// </summary>
    private BackUpFileDescribe backupDescribe;
    /// <summary>
    /// Environment.TickCount taken when the backup starts; HandleTaskCompleted subtracts it to log
    /// the elapsed milliseconds.
    /// </summary>
    private long startTicks;
    /// <summary>
    /// Extra bytes (100 * 1024 * 1024) added to the selection total before both free-space checks,
    /// so a drive must hold the selection plus this margin.
    /// </summary>
    private long reserveSize = 104857600;
    /// <summary>
    /// Set to true only at the end of a CheckBackupPath run that passes every check, and reset when
    /// a new folder is chosen; btnBackup_Click refuses to start while it is false.
    /// </summary>
    private bool pathChecked;
    private string backupPath = "";
    /// <summary>
    /// Only the keys are consulted (through ContainsKey in LoadPlaylists); the values are never
    /// read.
    /// </summary>
    private Dictionary<int, object> distinguishedKinds = new Dictionary<int, object> { { 4, 2 }, { 2, 2 }, { 3, 2 }, { 0x2f, 2 }, { 0xcd, 2 }, { 0x30, 2 }, { 0x1f, 2 }, { 10, 2 }, { 0x3a, 2 } };
    /// <summary>
    /// Records every playlist that passed the filter, including empty ones that were not shown, so
    /// a repeated LoadPlaylists adds no duplicate rows.
    /// </summary>
    private Dictionary<Playlist2, object> addedPlaylists = new Dictionary<Playlist2, object>();
    private BackgroundTask backgroundTask;
    private List<ItunesTrack> selectedTracks = new List<ItunesTrack>();
    private List<Playlist2> selectedPlaylists = new List<Playlist2>();
    /// <summary>
    /// Serialises the step where a collect pass publishes its results and runs CheckBackupPath, so
    /// two overlapping passes cannot interleave their writes to the three shared fields.
    /// </summary>
    private readonly object collectLock = new object();

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lbContent = new GLabel();
        this.progressBar = new GProgressBar();
        this.lbBackuppath = new GLabel();
        this.gpTepone = new GPanel();
        this.lvPlayList = new GCustomListView();
        this.pnlBk = new GPanel();
        this.imgAnimate = new GImage();
        this.lbTextInfo = new GLabel();
        this.gPanel2 = new GPanel();
        this.btnBackup = new GButton();
        this.gPanel1 = new GPanel();
        this.lbBackupFileinfo = new GLabel();
        this.lbBackupProgress = new GLabel();
        this.lbNoContent = new GLabel();
        this.pnlEnTips = new GPanel();
        this.labFat32Tips = new GLabel();
        this.lkLabel = new GLinkLabel();
        this.pnlJpTps = new GPanel();
        this.gLabel1 = new GLabel();
        this.gLinkLabel1 = new GLinkLabel();
        this.txtPath = new GButtonEdit();
        this.gpTepone.SuspendLayout();
        this.pnlBk.SuspendLayout();
        this.imgAnimate.BeginInit();
        this.gPanel2.SuspendLayout();
        this.gPanel1.SuspendLayout();
        this.pnlEnTips.SuspendLayout();
        this.pnlJpTps.SuspendLayout();
        base.SuspendLayout();
        this.lbContent.AutoHeight = true;
        this.lbContent.Font = new Font("Segoe UI", 18f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbContent.ForeColor = Color.FromArgb(0x54, 0x54, 0x54);
        this.lbContent.Location = new Point(0x2a, 0x36);
        this.lbContent.Name = "lbContent";
        this.lbContent.Size = new Size(520, 0x19);
        this.lbContent.Text = "Select content you want to backup:";
        this.lbContent.TextAlign = ContentAlignment.BottomLeft;
        this.progressBar.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
        this.progressBar.Location = new Point(0x2d, 0x37);
        this.progressBar.Name = "progressBar";
        this.progressBar.ShowPercent = false;
        this.progressBar.Size = new Size(0x1ee, 6);
        this.progressBar.TabStop = false;
        this.progressBar.Visible = false;
        this.lbBackuppath.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        this.lbBackuppath.AutoSize = true;
        this.lbBackuppath.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbBackuppath.ForeColor = Color.FromArgb(0x54, 0x54, 0x54);
        this.lbBackuppath.Location = new Point(0x2a, 0x1aa);
        this.lbBackuppath.Name = "lbBackuppath";
        this.lbBackuppath.Size = new Size(0x45, 0x11);
        this.lbBackuppath.Text = "Back Path";
        this.lbBackuppath.SizeChanged += new EventHandler(this.lbBackuppath_SizeChanged);
        this.gpTepone.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
        this.gpTepone.BackColor = Color.WhiteSmoke;
        this.gpTepone.Dock = DockStyle.Top;
        this.gpTepone.GControls.Add(this.lvPlayList);
        this.gpTepone.GControls.Add(this.pnlBk);
        this.gpTepone.GControls.Add(this.progressBar);
        this.gpTepone.GControls.Add(this.lbContent);
        this.gpTepone.GControls.Add(this.txtPath);
        this.gpTepone.GControls.Add(this.lbBackuppath);
        this.gpTepone.GControls.Add(this.lbTextInfo);
        this.gpTepone.GControls.Add(this.gPanel2);
        this.gpTepone.GControls.Add(this.gPanel1);
        this.gpTepone.GControls.Add(this.lbBackupProgress);
        this.gpTepone.GControls.Add(this.lbNoContent);
        this.gpTepone.GControls.Add(this.pnlEnTips);
        this.gpTepone.GControls.Add(this.pnlJpTps);
        this.gpTepone.Location = new Point(8, 0);
        this.gpTepone.Name = "gpTepone";
        this.gpTepone.Size = new Size(0x24d, 0x239);
        this.lvPlayList.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
        this.lvPlayList.BackgroundSkin = "ListBox";
        this.lvPlayList.BorderStyle = BorderStyle.None;
        this.lvPlayList.CheckBoxes = true;
        this.lvPlayList.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lvPlayList.ForeColor = Color.FromArgb(140, 140, 140);
        this.lvPlayList.FrameSelectionBorderColor = Color.Transparent;
        this.lvPlayList.FrameSelectionFillColor = Color.Transparent;
        this.lvPlayList.GridLines = ListViewGridLines.Horizontal;
        this.lvPlayList.GridLinesColor = Color.White;
        this.lvPlayList.HeaderStyle = ColumnHeaderStyle.None;
        this.lvPlayList.HighlightBackColor = Color.Transparent;
        this.lvPlayList.HighlightForeColor = Color.FromArgb(140, 140, 140);
        this.lvPlayList.HighlightNoFocusBackColor = Color.Transparent;
        this.lvPlayList.HighlightNoFocusForeColor = Color.FromArgb(140, 140, 140);
        this.lvPlayList.HotlightBackColor = Color.FromArgb(0xf7, 250, 0xfd);
        this.lvPlayList.InsertMarkColor = Color.FromArgb(140, 140, 140);
        this.lvPlayList.LineScroll = false;
        this.lvPlayList.Location = new Point(0x2a, 0x55);
        this.lvPlayList.Name = "lvPlayList";
        this.lvPlayList.Padding = new Padding(10, 20, 10, 20);
        this.lvPlayList.ScrollBars = GScrollBars.Vertical;
        this.lvPlayList.SelectionMode = SelectionMode.MultiExtended;
        this.lvPlayList.Size = new Size(0x1f1, 0x119);
        this.lvPlayList.TabIndex = 2;
        this.lvPlayList.TabStop = false;
        this.lvPlayList.ItemCheck += new GCustomListItemCheckEventHandler(this.lvPlayList_ItemCheck);
        this.pnlBk.GControls.Add(this.imgAnimate);
        this.pnlBk.Location = new Point(0xfc, 0xa4);
        this.pnlBk.Name = "pnlBk";
        this.pnlBk.Size = new Size(0x66, 0x66);
        this.pnlBk.TabIndex = 8;
        this.imgAnimate.Location = new Point(0x23, 0x24);
        this.imgAnimate.Name = "imgAnimate";
        this.imgAnimate.Size = new Size(30, 30);
        this.imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
        this.imgAnimate.SkinName = "imgDeleteAnimate";
        this.lbTextInfo.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        this.lbTextInfo.AutoSize = true;
        this.lbTextInfo.BackColor = Color.FromArgb(0xff, 0xf1, 0xf1);
        this.lbTextInfo.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbTextInfo.ForeColor = Color.FromArgb(0xff, 0x10, 0);
        this.lbTextInfo.Location = new Point(0xa4, 0x1c7);
        this.lbTextInfo.Name = "lbTextInfo";
        this.lbTextInfo.Size = new Size(0x1c, 14);
        this.lbTextInfo.Text = "Msg";
        this.lbTextInfo.Visible = false;
        this.gPanel2.BackColor = Color.White;
        this.gPanel2.Dock = DockStyle.Bottom;
        this.gPanel2.GControls.Add(this.btnBackup);
        this.gPanel2.Location = new Point(0, 0x1f7);
        this.gPanel2.Name = "gPanel2";
        this.gPanel2.Size = new Size(0x24d, 0x42);
        this.btnBackup.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
        this.btnBackup.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnBackup.Location = new Point(0xd3, 20);
        this.btnBackup.Name = "btnBackup";
        this.btnBackup.Size = new Size(150, 0x1c);
        this.btnBackup.Text = "BackUp";
        this.btnBackup.Click += new EventHandler(this.btnBackup_Click);
        this.gPanel1.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom;
        this.gPanel1.BackColor = Color.White;
        this.gPanel1.GControls.Add(this.lbBackupFileinfo);
        this.gPanel1.Location = new Point(0x2a, 0x16f);
        this.gPanel1.Name = "gPanel1";
        this.gPanel1.Size = new Size(0x1f1, 40);
        this.lbBackupFileinfo.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
        this.lbBackupFileinfo.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbBackupFileinfo.ForeColor = Color.FromArgb(0x54, 0x54, 0x54);
        this.lbBackupFileinfo.Location = new Point(0x2f, 12);
        this.lbBackupFileinfo.Name = "lbBackupFileinfo";
        this.lbBackupFileinfo.Size = new Size(0x18b, 0x16);
        this.lbBackupFileinfo.TabIndex = 1;
        this.lbBackupFileinfo.TabStop = true;
        this.lbBackupFileinfo.Text = "Loading...";
        this.lbBackupProgress.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
        this.lbBackupProgress.AutoEllipsis = true;
        this.lbBackupProgress.AutoHeight = true;
        this.lbBackupProgress.Font = new Font("Segoe UI", 18f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbBackupProgress.ForeColor = Color.FromArgb(0x54, 0x54, 0x54);
        this.lbBackupProgress.Location = new Point(0x2d, 0x11);
        this.lbBackupProgress.Name = "lbBackupProgress";
        this.lbBackupProgress.Size = new Size(0x1f1, 0x19);
        this.lbBackupProgress.TabIndex = 9;
        this.lbBackupProgress.Text = "Backing Up...";
        this.lbBackupProgress.Visible = false;
        this.lbNoContent.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
        this.lbNoContent.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbNoContent.ForeColor = Color.FromArgb(0x54, 0x54, 0x54);
        this.lbNoContent.Location = new Point(0x5e, 0xcc);
        this.lbNoContent.Name = "lbNoContent";
        this.lbNoContent.Size = new Size(0x18b, 0x16);
        this.lbNoContent.TabIndex = 10;
        this.lbNoContent.TabStop = true;
        this.lbNoContent.Text = "Loading...";
        this.lbNoContent.TextAlign = ContentAlignment.MiddleCenter;
        this.lbNoContent.Visible = false;
        this.pnlEnTips.GControls.Add(this.labFat32Tips);
        this.pnlEnTips.GControls.Add(this.lkLabel);
        this.pnlEnTips.Location = new Point(0x2a, 0x1c6);
        this.pnlEnTips.Name = "pnlEnTips";
        this.pnlEnTips.Size = new Size(0x219, 0x26);
        this.pnlEnTips.Visible = false;
        this.labFat32Tips.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        this.labFat32Tips.AutoHeight = true;
        this.labFat32Tips.BackColor = Color.FromArgb(0xff, 0xf1, 0xf1);
        this.labFat32Tips.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.labFat32Tips.ForeColor = Color.FromArgb(0xff, 0x80, 0x80);
        this.labFat32Tips.Location = new Point(4, 4);
        this.labFat32Tips.Name = "labFat32Tips";
        this.labFat32Tips.Size = new Size(0x20b, 0x1c);
        this.labFat32Tips.TabIndex = 11;
        this.labFat32Tips.Text = "The selected backup drive is FAT 32 which limits to 4G of each file which may cause backup incomplete. Please select another drive or change it into NTFS. ";
        this.lkLabel.AutoSize = true;
        this.lkLabel.Cursor = Cursors.Hand;
        this.lkLabel.LinkColor = Color.FromArgb(0xff, 0x80, 0x80);
        this.lkLabel.Location = new Point(0x164, 0x13);
        this.lkLabel.Name = "lkLabel";
        this.lkLabel.Size = new Size(0x21, 13);
        this.lkLabel.TabStop = true;
        this.lkLabel.Text = "How?";
        this.lkLabel.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.gLinkLabel1_LinkClicked);
        this.pnlJpTps.GControls.Add(this.gLabel1);
        this.pnlJpTps.GControls.Add(this.gLinkLabel1);
        this.pnlJpTps.Location = new Point(0x23, 0x1c6);
        this.pnlJpTps.Name = "pnlJpTps";
        this.pnlJpTps.Size = new Size(0x22d, 0x33);
        this.pnlJpTps.TabIndex = 11;
        this.pnlJpTps.Visible = false;
        this.gLabel1.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        this.gLabel1.AutoHeight = true;
        this.gLabel1.BackColor = Color.FromArgb(0xff, 0xf1, 0xf1);
        this.gLabel1.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.gLabel1.ForeColor = Color.FromArgb(0xff, 0x80, 0x80);
        this.gLabel1.Location = new Point(0, 4);
        this.gLabel1.Name = "gLabel1";
        this.gLabel1.Size = new Size(0x220, 0x2a);
        this.gLabel1.TabIndex = 11;
        this.gLabel1.Text = "選択されたバックアップドライブがFAT32形式のドライブなので、4Gの空き容量が制限されています。iTunesライブラリを完全にバックアップするために、他のバックアップドライブを選択するかまたは現在のバックアップドライブをNTFS形式に変更してください。";
        this.gLinkLabel1.AutoSize = true;
        this.gLinkLabel1.Cursor = Cursors.Hand;
        this.gLinkLabel1.LinkColor = Color.FromArgb(0xff, 0x80, 0x80);
        this.gLinkLabel1.Location = new Point(0x175, 0x20);
        this.gLinkLabel1.Name = "gLinkLabel1";
        this.gLinkLabel1.Size = new Size(0x97, 13);
        this.gLinkLabel1.TabStop = true;
        this.gLinkLabel1.Text = "どのように変更しますか？";
        this.gLinkLabel1.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.gLinkLabel1_LinkClicked);
        this.txtPath.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom;
        this.txtPath.ButtonCaption = "";
        this.txtPath.ButtonWidth = 30;
        this.txtPath.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.txtPath.ForeColor = Color.FromArgb(140, 140, 140);
        this.txtPath.Location = new Point(0xa3, 0x1a5);
        this.txtPath.Name = "txtPath";
        this.txtPath.Padding = new Padding(5, 2, 0, 0);
        this.txtPath.ReadOnly = true;
        this.txtPath.ReadOnlyBackColor = Color.Transparent;
        this.txtPath.Size = new Size(0x17e, 0x1d);
        this.txtPath.SkinName = "btnBackupPath";
        this.txtPath.TabIndex = 1;
        this.txtPath.TabStop = true;
        this.txtPath.ButtonClick += new EventHandler(this.txtPath_ButtonClick);
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.ClientSize = new Size(0x25e, 570);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.FullSkin = true;
        base.GControls.Add(this.gpTepone);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "backupform";
        base.Padding = new Padding(8, 0, 9, 3);
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "BackUp";
        base.FormClosing += new FormClosingEventHandler(this.backupform_FormClosing);
        this.gpTepone.ResumeLayout(false);
        this.gpTepone.PerformLayout();
        this.pnlBk.ResumeLayout(false);
        this.pnlBk.PerformLayout();
        this.imgAnimate.EndInit();
        this.gPanel2.ResumeLayout(false);
        this.gPanel1.ResumeLayout(false);
        this.pnlEnTips.ResumeLayout(false);
        this.pnlEnTips.PerformLayout();
        this.pnlJpTps.ResumeLayout(false);
        this.pnlJpTps.PerformLayout();
        base.ResumeLayout(false);
    }

    public backupform()
    {
        this.InitializeComponent();
        this.lbTextInfo.Text = "";
        base.Text = ML.GetText("INF_BackupFormTitle", "Backup iTunesLibrary");
        this.lbBackuppath.Text = ML.GetText("INF_BackupPath", "Backup path:");
        this.btnBackup.Text = ML.GetText("INF_Backup", "BackUp");
        this.btnBackup.BackgroundSkin = "Button";
        this.lbBackupProgress.Text = ML.GetText("INF_BackingUp", "Backing up…");
        this.lbContent.Text = ML.GetText("INF_BackupFormSelect", "Select contents you want to backup");
        this.lbNoContent.Text = ML.GetText("INF_NoContentBackup", "No content to backup");
    }

    protected override void OnLoad(EventArgs eventArgs_0)
    {
        base.OnLoad(eventArgs_0);
        LibraryService.EnsureLoaded();
        this.lbBackupFileinfo.Text = ML.GetText("INF_LibraryLoadExplanation");
        // The default drive is chosen and the list filled before RefreshBackupInfo, because the
        // collect pass reads the checked rows and backupPath.
        this.SetViewMode(1);
        try
        {
            string path = this.GetBackupDrive();
            // When no ready, readable fixed drive exists, GetBackupDrive returns "" and backupPath
            // stays empty until the user picks a folder.
            if (!string.IsNullOrEmpty(path))
            {
                this.txtPath.Text = Path.Combine(path, "GarbeMex Music", "BackUp");
                this.backupPath = this.txtPath.Text;
            }
            this.LoadPlaylists();
            this.RefreshBackupInfo();
        }
        catch (Exception exception)
        {
            // Any failure while loading is only traced, so the form still opens, possibly with an
            // empty list.
            Trace.TraceError("backupform OnLoad:" + exception.Message);
        }
    }

    private void LoadPlaylists()
    {
        if (LibraryService.GetLibrary() != null)
        {
            foreach (Playlist2 playlist in LibraryService.GetLibrary().GetPlaylists())
            {
                if (playlist.GetKind() != PlaylistKind.None)
                {
                    // Non-distinguished playlists always pass; a distinguished one passes only if
                    // its distinguished kind is a key of distinguishedKinds and it either has
                    // tracks or its distinguished kind is 2 or 4.
                    if ((playlist.GetKind() != PlaylistKind.Distinguished) || (this.distinguishedKinds.ContainsKey((int)playlist.GetDistinguishedKind()) && ((playlist.GetTrackCount() > 0) || (playlist.GetDistinguishedKind() == 2) || (playlist.GetDistinguishedKind() == 4))))
                    {
                        if (!this.addedPlaylists.ContainsKey(playlist))
                        {
                            Trace.WriteLine(playlist.GetName() + "_" + playlist.GetKind().ToString() + "_" + playlist.GetDistinguishedKind().ToString() + "_" + playlist.GetIsVisible().ToString() + "_" + playlist.GetTrackCount().ToString());
                            // A playlist that passes but has no tracks is recorded in
                            // addedPlaylists without getting a row, so it never appears in the
                            // list.
                            if (playlist.GetTrackCount() > 0)
                            {
                                iTunesResListItem item = new iTunesResListItem(playlist, playlist.GetName(), null);
                                // New rows start checked, so by default the first collect pass
                                // covers every listed playlist.
                                item.Checked = true;
                                this.lvPlayList.Items.Add(item);
                            }
                            this.addedPlaylists.Add(playlist, null);
                        }
                    }
                }
            }
        }
    }

    private void RefreshBackupInfo()
    {
        this.ShowBusy();
        // Any earlier pass still held gets f() and Dispose before being replaced;
        // CollectBackupInfo and OnCollectCompleted both test cl() so that a pass whose task
        // reports true there publishes and shows nothing.
        if ((this.backgroundTask != null) && !this.backgroundTask.IsDisposed())
        {
            this.backgroundTask.f();
            this.backgroundTask.Dispose();
        }
        // The button stays disabled until a later CheckBackupPath reaches ResetTips, so the user
        // cannot start a backup from totals that are out of date.
        this.btnBackup.Enabled = false;
        this.backgroundTask = new BackgroundTask(new JobCallback(this.CollectBackupInfo), null, new TaskCompletedHandler(this.OnCollectCompleted), null);
        this.backgroundTask.w();
    }

    private void ShowBusy()
    {
        base.SafeInvoke(new MethodInvoker(this.DisableList));
    }

    private void HideBusy()
    {
        base.SafeInvoke(new MethodInvoker(this.EnableList));
    }

    /// <summary>
    /// Runs on the background task. It rebuilds selectedTracks and selectedPlaylists from the
    /// checked rows and then checks the path with the new total. If the task is cancelled, the
    /// loops stop early and the partial results are not stored. OnCollectCompleted then skips
    /// showing anything.
    /// </summary>
    private bool CollectBackupInfo(BackgroundTask task, object argument)
    {
        BackUpFileDescribe describe = new BackUpFileDescribe();
        List<ItunesTrack> tracks = new List<ItunesTrack>();
        List<Playlist2> playlists = new List<Playlist2>();
        Dictionary<int, object> addedTracks = new Dictionary<int, object>();
        // The list is read straight from this worker; row changes during a pass restart it through
        // lvPlayList_ItemCheck.
        foreach (iTunesResListItem item in this.lvPlayList.Items)
        {
            if (task.cl())
            {
                break;
            }
            if (item.Checked)
            {
                playlists.Add(item.Playlist);
                foreach (TGPlaylistItem playlistItem in item.Playlist.GetItems())
                {
                    if (task.cl())
                    {
                        break;
                    }
                    ItunesTrack track = LibraryService.GetLibrary().GetTrackById(playlistItem.Id);
                    // A track counts once even if it is in several checked playlists (the ID goes
                    // into addedTracks); entries whose description is empty, starts with "http" or
                    // ends with ".pdf" (any case) are skipped.
                    if (((track != null) && !addedTracks.ContainsKey(track.GetId())) && !string.IsNullOrEmpty(track.GetDescription()) && !track.GetDescription().StartsWith("http") && !track.GetDescription().EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        addedTracks.Add(track.GetId(), null);
                        tracks.Add(track);
                        // The total size grows by track.GetTrackNumber() per kept track, and this
                        // total drives the space checks and the size shown.
                        describe.SetTotalSize(describe.GetTotalSize() + track.GetTrackNumber());
                        // Ratings 0 and 1 add to the music count, 2 to the movie count, and any
                        // other value to the other count; every kept track also adds one to the
                        // total count.
                        if ((track.GetRating() == 1) || (track.GetRating() == 0))
                        {
                            describe.SetMusicCount(describe.GetMusicCount() + 1);
                        }
                        else if (track.GetRating() == 2)
                        {
                            describe.SetMovieCount(describe.GetMovieCount() + 1);
                        }
                        else
                        {
                            describe.SetOtherCount(describe.GetOtherCount() + 1);
                        }
                        describe.SetTotalCount(describe.GetTotalCount() + 1);
                    }
                }
            }
        }
        // Rechecking cl() inside the lock keeps a pass that was replaced meanwhile from
        // overwriting the newer pass's results.
        lock (this.collectLock)
        {
            if (task.cl())
            {
                return true;
            }
            this.selectedTracks = tracks;
            this.selectedPlaylists = playlists;
            this.backupDescribe = describe;
            // Runs on this worker thread while the lock is held, so its space checks use the
            // totals just stored.
            this.CheckBackupPath();
        }
        return true;
    }

    private void OnCollectCompleted(object sender, TaskEventArgs3 e)
    {
        MethodInvoker method = null;
        try
        {
            // A pass whose task reports cl() true returns without updating the totals label, but
            // the finally block still re-enables the list.
            if ((this.backgroundTask != null) && this.backgroundTask.cl())
            {
                return;
            }
            if (method == null)
            {
                method = new MethodInvoker(this.ShowTotalInfo);
            }
            base.SafeInvoke(method);
        }
        finally
        {
            // Inside finally so the busy overlay is removed on every exit, including the early
            // return.
            this.HideBusy();
        }
    }

    private void OnRefresh(object sender, EventArgs e)
    {
        this.RefreshBackupInfo();
    }

    /// <summary>
    /// Picks the ready fixed drive with the most free space, counted in whole GiB (bytes divided by
    /// 2^30) and readable according to IsDirCanRead. Because the test is &gt;=, a later drive wins
    /// a tie: C: with 50.7 GiB and D: with 50.2 GiB both give 50, so D: is returned. Returns ""
    /// when no drive qualifies.
    /// </summary>
    public string GetBackupDrive()
    {
        long num = 0L;
        string rootDirectory = "";
        foreach (DriveInfo info in DriveInfo.GetDrives())
        {
            if (info.IsReady)
            {
                long num2 = info.AvailableFreeSpace / 0x40000000L;
                if (((num2 >= num) && (info.DriveType == DriveType.Fixed)) && MediaExtensions.IsDirCanRead(info.Name))
                {
                    rootDirectory = info.Name;
                    num = num2;
                }
            }
        }
        return rootDirectory;
    }

    /// <summary>
    /// Sums file sizes recursively; any path that is not an existing file is treated as a
    /// directory, so an empty directory gives 0.
    /// </summary>
    public long GetFolderSize(string path)
    {
        long length = 0L;
        if (!File.Exists(path))
        {
            foreach (string str in Directory.GetFileSystemEntries(path))
            {
                length += this.GetFolderSize(str);
            }
            return length;
        }
        FileInfo info = new FileInfo(path);
        return info.Length;
    }

    /// <summary>
    /// Runs off the UI thread (from CollectBackupInfo and from StartCheckBackupPath), so each UI
    /// change goes through SafeInvoke. Each failing check shows its message, logs, and returns with
    /// pathChecked unchanged, leaving the button disabled.
    /// </summary>
    private void CheckBackupPath()
    {
        MethodInvoker method = null;
        MethodInvoker invoker2 = null;
        MethodInvoker invoker3 = null;
        MethodInvoker invoker4 = null;
        MethodInvoker invoker5 = null;
        MethodInvoker invoker6 = null;
        base.SafeInvoke(new MethodInvoker(this.DisableBackupButton));
        // A missing folder is created; when creation succeeds, the access and readability checks
        // in the else-if branches are not run for it.
        if (!Directory.Exists(this.backupPath))
        {
            try
            {
                Directory.CreateDirectory(this.backupPath);
            }
            catch (Exception exception)
            {
                if (method == null)
                {
                    method = new MethodInvoker(this.ShowCreateFailed);
                }
                base.SafeInvoke(method);
                Logger.a(exception);
                return;
            }
        }
        else if (!MediaExtensions.smethod_2(this.backupPath))
        {
            if (invoker2 == null)
            {
                invoker2 = new MethodInvoker(this.ShowNoAccess);
            }
            base.SafeInvoke(invoker2);
            Logger.b("MediaConst.IsDicAccessControl return false", ZALRELIN.Common.LogLevel.Warn);
            return;
        }
        else if (!MediaExtensions.IsDirCanRead(this.backupPath))
        {
            if (invoker3 == null)
            {
                invoker3 = new MethodInvoker(this.ShowCannotRead);
            }
            base.SafeInvoke(invoker3);
            Logger.b("MediaConst.IsDirCanRead return false", ZALRELIN.Common.LogLevel.Warn);
            return;
        }
        // With no totals yet the size checks are skipped and the path is accepted on the folder
        // checks alone.
        if (this.backupDescribe != null)
        {
            if (invoker4 == null)
            {
                invoker4 = new MethodInvoker(this.ShowBackupSize);
            }
            base.SafeInvoke(invoker4);
            // The FAT32 check comes first; when it fails, the free-space check is not run.
            if (!MediaExtensions.IsFormatFAT32DriveAvailable(this.backupPath, this.backupDescribe.GetTotalSize() + this.reserveSize))
            {
                if (invoker5 == null)
                {
                    invoker5 = new MethodInvoker(this.ShowFat32Tips);
                }
                base.SafeInvoke(invoker5);
                Logger.b("MediaConst.IsFormatFAT32DriveAvailable return false", ZALRELIN.Common.LogLevel.Warn);
                return;
            }
            else if (!MediaExtensions.smethod_4(this.backupPath, this.backupDescribe.GetTotalSize() + this.reserveSize))
            {
                if (invoker6 == null)
                {
                    invoker6 = new MethodInvoker(this.ShowNotEnoughSpace);
                }
                base.SafeInvoke(invoker6);
                Logger.b("MediaConst.IsDriveAvailable return false", ZALRELIN.Common.LogLevel.Warn);
                return;
            }
        }
        // Reached only when every check above passed; ResetTips re-enables the button and clears
        // any earlier message.
        base.SafeInvoke(new MethodInvoker(this.ResetTips));
        this.pathChecked = true;
    }

    private void btnBackup_Click(object sender, EventArgs e)
    {
        // The button has three roles: after the task finishes it closes the form, while it runs it
        // asks to cancel, and otherwise it starts a backup.
        if ((this.backupTaskItem != null) && (this.backupTaskItem.State == TaskState.Finished))
        {
            base.Close();
        }
        else if ((this.backupTaskItem != null) && (this.backupTaskItem.State == TaskState.Running))
        {
            if (MessageBoxHelper.Show(this, ML.GetText("INF_BackRestorCancelInfo", "Are you sure to cancel?"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                this.backupTaskItem.Cancel();
            }
            // The button is disabled whichever answer the user gives.
            this.btnBackup.Enabled = false;
        }
        else if (!string.IsNullOrEmpty(this.txtPath.Text) && this.pathChecked && (this.backupDescribe != null))
        {
            // A selection with zero total size or zero tracks is rejected before the
            // empty-playlist check.
            if ((this.backupDescribe.GetTotalSize() == 0L) || (this.backupDescribe.GetTotalCount() == 0))
            {
                MessageBoxHelper.Show(this, ML.GetText("INF_DeviceIsEmpty", "the device is empty!"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (this.selectedPlaylists.Count <= 0)
            {
                MessageBoxHelper.Show(this, ML.GetText("INF_PlayListIsEmpty", "PlayList is empty!"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                Dictionary<ulong, string> playlistNames = null;
                if (this.selectedPlaylists.Count > 0)
                {
                    playlistNames = new Dictionary<ulong, string>();
                    foreach (Playlist2 playlist in this.selectedPlaylists)
                    {
                        // Names are keyed by persistent ID; when an ID repeats, the first name is
                        // kept.
                        if (!playlistNames.ContainsKey(playlist.GetPersistentId()))
                        {
                            playlistNames.Add(playlist.GetPersistentId(), playlist.GetName());
                        }
                    }
                }
                this.SetViewMode(2);
                this.txtPath.Enabled = false;
                BackUpLibraryTaskItem item = new BackUpLibraryTaskItem(this.txtPath.Text, LibraryService.GetLibrary() as FileLibrary, this.backupDescribe, playlistNames);
                item.StateTextChanged += new ErrorEventHandler(this.OnStateTextChanged);
                item.Completed += new CompletedEventHandler(this.OnTaskCompleted);
                item.ProgressChanged += new ProgressChangedEventHandler(this.OnProgressChanged);
                this.backupTaskItem = item;
                // The task is registered with the shared TaskManager before Start, and its three
                // events are hooked before that, so no early event is missed.
                TaskManager.Instance.GetTasks().AddItem(item);
                this.backupTaskItem._StartTime = DateTime.Now;
                this.backupTaskItem.Start();
                this.startTicks = Environment.TickCount;
                // The file size is logged in whole MiB: 5,242,880 bytes / 1024 / 1024 = 5.
                DataCollectLogger.WriteLog("LibBackup", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("LibBackup_Dir", this.txtPath.Text), DataCollectLogger.MakePair("LibBackup_FilesCount", this.backupDescribe.GetTotalCount().ToString()), DataCollectLogger.MakePair("LibBackup_Music", this.backupDescribe.GetMusicCount().ToString()), DataCollectLogger.MakePair("LibBackup_Movie", this.backupDescribe.GetMovieCount().ToString()), DataCollectLogger.MakePair("LibBackup_FileSize", ((this.backupDescribe.GetTotalSize() / 0x400L) / 0x400L).ToString()), DataCollectLogger.MakePair("LibBackup_FreeSpace", MediaExtensions.GetFreeSpace(this.txtPath.Text).ToString()) });
            }
        }
        else
        {
            MessageBoxHelper.Show(this, ML.GetText("INF_ChangePathToBackUp", "Select other Path to backup files"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    private void txtPath_ButtonClick(object sender, EventArgs e)
    {
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            // The flag is cleared at once, so Backup is refused until the new folder passes its
            // checks.
            this.pathChecked = false;
            this.txtPath.Text = dialog.SelectedPath;
            this.backupPath = this.txtPath.Text;
            // UNC paths (leading backslash) skip the drive-type test, since the DriveInfo
            // constructor does not accept them; a folder on a CD-ROM drive only disables the
            // button and is never checked, so pathChecked stays false.
            if (!this.backupPath.StartsWith(@"\") && (new DriveInfo(this.backupPath).DriveType == DriveType.CDRom))
            {
                this.btnBackup.Enabled = false;
            }
            else
            {
                this.StartCheckBackupPath();
            }
        }
    }

    private void StartCheckBackupPath()
    {
        // The check runs on a separate thread, so the dialog stays responsive while folders are
        // created and drives are queried.
        new Thread(new ThreadStart(this.CheckBackupPath)).Start();
    }

    private void OnStateTextChanged(object sender, TaskEventArgs2 e)
    {
        ErrorEventHandler method = new ErrorEventHandler(this.UpdateStateText);
        object[] args = new object[] { sender, e };
        base.SafeInvoke(method, args);
    }

    private void UpdateStateText(object sender, TaskEventArgs2 e)
    {
        // The label copies StateText only for the states listed; any other value leaves it
        // unchanged.
        switch (e.GetTask().State)
        {
            case TaskState.Waiting:
            case TaskState.Running:
            case TaskState.Paused:
            case TaskState.Stopped:
            case TaskState.Finished:
            case TaskState.Failed:
            case TaskState.Cancelled:
                this.lbBackupProgress.Text = e.GetTask().StateText;
                break;
        }
    }

    private void OnTaskCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        CompletedEventHandler method = new CompletedEventHandler(this.HandleTaskCompleted);
        object[] args = new object[] { sender, e };
        base.SafeInvoke(method, args);
    }

    private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        ProgressChangedEventHandler method = new ProgressChangedEventHandler(this.UpdateProgress);
        object[] args = new object[] { sender, e };
        base.SafeInvoke(method, args);
    }

    private void HandleTaskCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        try
        {
            bool flag = false;
            if (e.TaskItem().State == TaskState.Finished)
            {
                this.btnBackup.Text = ML.GetText("INF_OK", "OK");
                this.btnBackup.BackgroundSkin = "Button";
                this.progressBar.Visible = false;
                this.lbBackupProgress.Text = ML.GetText("INF_Congratulations", "Congratulations！") + " " + ML.GetText("INF_Backupfinished", "Your iTunes library is backed up.");
            }
            else if (e.TaskItem().State == TaskState.Failed)
            {
                this.btnBackup.Text = ML.GetText("INF_OK", "OK");
                this.btnBackup.BackgroundSkin = "Button";
                this.progressBar.Visible = false;
            }
            else if (e.TaskItem().State == TaskState.Cancelled)
            {
                // A cancelled task hides the form at once; it is closed only after the completion
                // log below is written.
                flag = true;
                base.Hide();
            }
            this.SetViewMode(3);
            // The logged size is the backup file's length in whole MiB, or "0" when that file does
            // not exist.
            string path = "0";
            if (File.Exists(this.backupDescribe.GetFilePath()))
            {
                path = ((new FileInfo(this.backupDescribe.GetFilePath()).Length / 0x400L) / 0x400L).ToString();
            }
            DataCollectLogger.WriteLog("LibBackup_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("LibBackup_State", e.TaskItem().State.ToString()), DataCollectLogger.MakePair("LibBackup_Time", ((long)(Environment.TickCount - this.startTicks)).ToString()), DataCollectLogger.MakePair("LibBackup_Size", path) });
            if (flag)
            {
                base.Close();
            }
        }
        catch (Exception exception)
        {
            Trace.WriteLine("BackupiTunesLibraryForm OnTaskCompleted Exception:" + exception.ToString());
        }
        finally
        {
            // The path box is re-enabled in finally, so it comes back even if the logging above
            // throws.
            this.txtPath.Enabled = true;
        }
    }

    private void UpdateProgress(object sender, ProgressChangedEventArgs e)
    {
        // Rows are marked finished in proportion to their track counts. With checked playlists of
        // 10 and 30 tracks and 50 % progress, num2 = 0.5 * 40 = 20; the first row ends at 10,
        // which is below 20, so it is marked; the second ends at 40, so the loop stops there.
        this.progressBar.Value = e.ProgressPercentage;
        if (e.UserState != null)
        {
            this.lbBackupProgress.Text = ML.GetText("INF_BackingUp", "Backing up…");
        }
        int num = 0;
        foreach (iTunesResListItem item in this.lvPlayList.Items)
        {
            if (item.Checked)
            {
                num += item.Playlist.GetTrackCount();
            }
        }
        int num2 = (int)((e.ProgressPercentage / 100.0) * num);
        num = 0;
        foreach (iTunesResListItem item2 in this.lvPlayList.Items)
        {
            if (item2.Checked)
            {
                num += item2.Playlist.GetTrackCount();
                if (num2 <= num)
                {
                    break;
                }
                item2.BackupFinish = true;
            }
        }
    }

    private void OnOpenBackupFile(object sender, EventArgs e)
    {
        DpiScaler.OpenFolder(this.backupDescribe.GetFilePath());
    }

    /// <summary>
    /// Each check or uncheck starts a full new collect pass.
    /// </summary>
    private void lvPlayList_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
    {
        this.RefreshBackupInfo();
    }

    private void lbBackuppath_SizeChanged(object sender, EventArgs e)
    {
        // The path box starts 3 scaled pixels right of the label and is narrowed by the label's
        // width, so a longer translated label does not overlap it.
        this.txtPath.Left = this.lbBackuppath.Right + DpiScaler.Scale(3);
        this.txtPath.Width = this.lvPlayList.Width - this.lbBackuppath.Width;
    }

    private void DisableList()
    {
        this.lvPlayList.Enabled = false;
        this.pnlBk.Visible = true;
    }

    private void EnableList()
    {
        this.lvPlayList.Enabled = true;
        this.pnlBk.Visible = false;
        // The "no content" text shows only when the list has no rows.
        this.lbNoContent.Visible = this.lvPlayList.Items.Count <= 0;
    }

    private void ShowTotalInfo()
    {
        this.lbBackupFileinfo.Text = string.Format(ML.GetText("INF_Total", "Total:") + "({0})                                         {1}", this.backupDescribe.GetTotalCount(), DpiScaler.FormatSize(this.backupDescribe.GetTotalSize()));
        // The totals line is hidden when nothing is selected.
        this.lbBackupFileinfo.Visible = this.backupDescribe.GetTotalCount() > 0;
    }

    private void DisableBackupButton()
    {
        this.btnBackup.Enabled = false;
    }

    private void ShowCreateFailed()
    {
        this.lbTextInfo.Visible = true;
        this.lbTextInfo.Text = ML.GetText("INF_BackupNotEnoughSpace1", "No right to write.");
        this.btnBackup.Enabled = false;
    }

    private void ShowNoAccess()
    {
        this.lbTextInfo.Visible = true;
        this.lbTextInfo.Text = ML.GetText("INF_BackupNotEnoughSpace1", "No right to write.");
        this.btnBackup.Enabled = false;
    }

    private void ShowCannotRead()
    {
        this.lbTextInfo.Visible = true;
        this.lbTextInfo.Text = ML.GetText("INF_BackupNotEnoughSpace1", "No right to write.");
        this.btnBackup.Enabled = false;
    }

    private void ShowBackupSize()
    {
        this.lbBackupFileinfo.Text = string.Format(ML.GetText("INF_Total", "Total:") + "({0})                                         {1}", this.backupDescribe.GetTotalCount(), DpiScaler.FormatSize(this.backupDescribe.GetTotalSize()));
    }

    /// <summary>
    /// Only English and Japanese have tip panels; in other languages nothing is shown, though
    /// CheckBackupPath still returns without setting pathChecked.
    /// </summary>
    private void ShowFat32Tips()
    {
        if (LanguageProvider.ac() == LanguageCode.English)
        {
            this.pnlEnTips.Visible = true;
        }
        else if (LanguageProvider.ac() == LanguageCode.Japanese)
        {
            this.pnlJpTps.Visible = true;
        }
    }

    private void ShowNotEnoughSpace()
    {
        this.lbTextInfo.Visible = true;
        this.lbTextInfo.Text = ML.GetText("INF_BackupNotEnoughSpace", "Not enough space, choose another path.");
        this.btnBackup.Enabled = false;
    }

    private void ResetTips()
    {
        this.btnBackup.Enabled = true;
        this.lbTextInfo.Text = "";
        this.pnlJpTps.Visible = false;
        this.pnlEnTips.Visible = false;
    }
}
