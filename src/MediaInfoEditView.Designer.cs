#pragma warning disable 1591

partial class MediaInfoEditView
{
    /// <summary>
    /// 必需的设计器变量。
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private CoverImageBox img4;
    private WUL.Ctrls.GButton btnfix;
    private WUL.Ctrls.GButton btnSave;
    private WUL.Ctrls.GLabel label1;
    private WUL.Ctrls.GLabel label2;
    private WUL.Ctrls.GLabel label3;
    private WUL.Ctrls.GLabel label4;
    private WUL.Ctrls.GLabel label5;
    private WUL.Ctrls.GLabel label6;
    private CoverImageBox img1;
    private CoverImageBox img3;
    private CoverImageBox img2;
    private WUL.Ctrls.GButton btnPrevImg;
    private WUL.Ctrls.GButton btnNextImg;
    private WUL.Ctrls.GLabel lbProgressInfo;
    private WUL.Ctrls.GButton btnignore;
    private WUL.Ctrls.GImage imgStatus;
    private CoverImageBox imgCover;
    private HotBorderTextBox txtName;
    private ActiveBorderComboBox cboxGenre;
    private HotBorderTextBox txtArtist;
    private HotBorderTextBox txtAlbum;
    private HotBorderTextBox txtYear;
    private HotBorderTextBox txtTrack;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private WUL.Ctrls.GPanel plHide;
    private WUL.Ctrls.GButton btnHide;
    private WUL.Ctrls.GLabel lbline;
    private WUL.Ctrls.GLabel lbtopline;
    private System.Windows.Forms.ContextMenuStrip memuArtwork;
    private System.Windows.Forms.ToolStripMenuItem miDelete;

    private static MediaInfoEditView instance;
    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region 组件设计器生成的代码

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.btnfix = new WUL.Ctrls.GButton();
        this.btnSave = new WUL.Ctrls.GButton();
        this.label1 = new WUL.Ctrls.GLabel();
        this.label2 = new WUL.Ctrls.GLabel();
        this.label3 = new WUL.Ctrls.GLabel();
        this.label4 = new WUL.Ctrls.GLabel();
        this.label5 = new WUL.Ctrls.GLabel();
        this.label6 = new WUL.Ctrls.GLabel();
        this.img1 = new CoverImageBox();
        this.img3 = new CoverImageBox();
        this.img2 = new CoverImageBox();
        this.img4 = new CoverImageBox();
        this.btnPrevImg = new WUL.Ctrls.GButton();
        this.btnNextImg = new WUL.Ctrls.GButton();
        this.lbProgressInfo = new WUL.Ctrls.GLabel();
        this.btnignore = new WUL.Ctrls.GButton();
        this.imgStatus = new WUL.Ctrls.GImage();
        this.imgCover = new CoverImageBox();
        this.memuArtwork = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
        this.txtName = new HotBorderTextBox();
        this.cboxGenre = new ActiveBorderComboBox();
        this.txtArtist = new HotBorderTextBox();
        this.txtAlbum = new HotBorderTextBox();
        this.txtYear = new HotBorderTextBox();
        this.txtTrack = new HotBorderTextBox();
        this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        this.plHide = new WUL.Ctrls.GPanel();
        this.btnHide = new WUL.Ctrls.GButton();
        this.lbline = new WUL.Ctrls.GLabel();
        this.lbtopline = new WUL.Ctrls.GLabel();
        ((System.ComponentModel.ISupportInitialize)(this.img1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.img3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.img2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.img4)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgStatus)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgCover)).BeginInit();
        this.memuArtwork.SuspendLayout();
        this.plHide.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnfix
        // 
        this.btnfix.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        this.btnfix.Location = new System.Drawing.Point(58, 430);
        this.btnfix.Name = "btnfix";
        this.btnfix.Size = new System.Drawing.Size(156, 28);
        this.btnfix.TabIndex = 6;
        this.btnfix.Text = "Fix Song info";
        this.btnfix.Click += new System.EventHandler(this.btnfix_Click);
        // 
        // btnSave
        // 
        this.btnSave.Enabled = false;
        this.btnSave.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        this.btnSave.Location = new System.Drawing.Point(58, 431);
        this.btnSave.Name = "btnSave";
        this.btnSave.Size = new System.Drawing.Size(156, 28);
        this.btnSave.TabIndex = 7;
        this.btnSave.Text = "Save";
        this.btnSave.Visible = false;
        this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        // 
        // label1
        // 
        this.label1.AutoEllipsis = true;
        this.label1.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
        this.label1.Location = new System.Drawing.Point(12, 233);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(70, 13);
        this.label1.Text = "Name:";
        this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label2
        // 
        this.label2.AutoEllipsis = true;
        this.label2.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
        this.label2.Location = new System.Drawing.Point(12, 263);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(70, 13);
        this.label2.Text = "Artist:";
        this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label3
        // 
        this.label3.AutoEllipsis = true;
        this.label3.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
        this.label3.Location = new System.Drawing.Point(12, 293);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(70, 13);
        this.label3.Text = "Album:";
        this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label4
        // 
        this.label4.AutoEllipsis = true;
        this.label4.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
        this.label4.Location = new System.Drawing.Point(12, 323);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(70, 13);
        this.label4.Text = "Genre:";
        this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label5
        // 
        this.label5.AutoEllipsis = true;
        this.label5.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
        this.label5.Location = new System.Drawing.Point(13, 353);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(70, 13);
        this.label5.Text = "Year:";
        this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label6
        // 
        this.label6.AutoEllipsis = true;
        this.label6.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
        this.label6.Location = new System.Drawing.Point(12, 383);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(70, 13);
        this.label6.Text = "Track:";
        this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // img1
        // 
        this.img1.BackColor = System.Drawing.Color.White;
        this.img1.method_2(null);
        this.img1.method_4(-1);
        this.img1.Location = new System.Drawing.Point(189, 176);
        this.img1.MaximumSize = new System.Drawing.Size(42, 42);
        this.img1.MinimumSize = new System.Drawing.Size(42, 42);
        this.img1.Name = "img4";
        this.img1.Size = new System.Drawing.Size(42, 42);
        this.img1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.img1.SkinName = "AddImageCover";
        this.img1.Click += new System.EventHandler(this.imgThumbnail_Click);
        // 
        // img3
        // 
        this.img3.BackColor = System.Drawing.Color.White;
        this.img3.method_2(null);
        this.img3.method_4(-1);
        this.img3.Location = new System.Drawing.Point(140, 176);
        this.img3.MaximumSize = new System.Drawing.Size(42, 42);
        this.img3.MinimumSize = new System.Drawing.Size(42, 42);
        this.img3.Name = "img3";
        this.img3.Size = new System.Drawing.Size(42, 42);
        this.img3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.img3.SkinName = "AddImageCover";
        this.img3.Click += new System.EventHandler(this.imgThumbnail_Click);
        // 
        // img2
        // 
        this.img2.BackColor = System.Drawing.Color.White;
        this.img2.method_2(null);
        this.img2.method_4(-1);
        this.img2.Location = new System.Drawing.Point(91, 176);
        this.img2.MaximumSize = new System.Drawing.Size(42, 42);
        this.img2.MinimumSize = new System.Drawing.Size(42, 42);
        this.img2.Name = "img2";
        this.img2.Size = new System.Drawing.Size(42, 42);
        this.img2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.img2.SkinName = "AddImageCover";
        this.img2.Click += new System.EventHandler(this.imgThumbnail_Click);
        // 
        // img4
        // 
        this.img4.BackColor = System.Drawing.Color.White;
        this.img4.method_2(null);
        this.img4.method_4(-1);
        this.img4.Location = new System.Drawing.Point(42, 176);
        this.img4.MaximumSize = new System.Drawing.Size(42, 42);
        this.img4.MinimumSize = new System.Drawing.Size(42, 42);
        this.img4.Name = "img1";
        this.img4.Size = new System.Drawing.Size(42, 42);
        this.img4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.img4.SkinName = "AddImageCover";
        this.img4.Click += new System.EventHandler(this.imgThumbnail_Click);
        // 
        // btnPrevImg
        // 
        this.btnPrevImg.BackgroundSkin = "TransparentBtnPrve";
        this.btnPrevImg.Location = new System.Drawing.Point(31, 189);
        this.btnPrevImg.Name = "btnPrevImg";
        this.btnPrevImg.Size = new System.Drawing.Size(18, 18);
        this.btnPrevImg.Visible = false;
        this.btnPrevImg.Click += new System.EventHandler(this.btnPrevImgClick);
        // 
        // btnNextImg
        // 
        this.btnNextImg.BackgroundSkin = "TransparentBtnNext";
        this.btnNextImg.Location = new System.Drawing.Point(224, 189);
        this.btnNextImg.Name = "btnNextImg";
        this.btnNextImg.Size = new System.Drawing.Size(18, 18);
        this.btnNextImg.Visible = false;
        this.btnNextImg.Click += new System.EventHandler(this.btnNextImgClick);
        // 
        // lbProgressInfo
        // 
        this.lbProgressInfo.AutoEllipsis = true;
        this.lbProgressInfo.AutoSize = true;
        this.lbProgressInfo.Location = new System.Drawing.Point(123, 411);
        this.lbProgressInfo.MaximumSize = new System.Drawing.Size(170, 0);
        this.lbProgressInfo.Name = "lbProgressInfo";
        this.lbProgressInfo.Size = new System.Drawing.Size(44, 13);
        this.lbProgressInfo.TabIndex = 11;
        this.lbProgressInfo.Text = "success";
        this.lbProgressInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbProgressInfo.SizeChanged += new System.EventHandler(this.lbProgressInfo_SizeChanged);
        // 
        // btnignore
        // 
        this.btnignore.BackgroundSkin = "BtnRound_v80";
        this.btnignore.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        this.btnignore.Location = new System.Drawing.Point(58, 465);
        this.btnignore.Name = "btnignore";
        this.btnignore.Size = new System.Drawing.Size(156, 28);
        this.btnignore.TabIndex = 7;
        this.btnignore.Text = "Ignore";
        this.btnignore.Click += new System.EventHandler(this.btnignore_Click);
        // 
        // imgStatus
        // 
        this.imgStatus.Location = new System.Drawing.Point(97, 406);
        this.imgStatus.Name = "imgStatus";
        this.imgStatus.Size = new System.Drawing.Size(21, 21);
        this.imgStatus.SkinName = "imgDeleteAnimate";
        // 
        // imgCover
        // 
        this.imgCover.BackColor = System.Drawing.Color.White;
        this.imgCover.ContextMenuStrip = this.memuArtwork;
        this.imgCover.method_2(null);
        this.imgCover.method_4(-1);
        this.imgCover.Location = new System.Drawing.Point(59, 23);
        this.imgCover.Margin = new System.Windows.Forms.Padding(0);
        this.imgCover.MaximumSize = new System.Drawing.Size(300, 213);
        this.imgCover.Name = "imgCover";
        this.imgCover.Size = new System.Drawing.Size(155, 148);
        this.imgCover.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.imgCover.SkinName = "AddBigImageCover";
        this.imgCover.Click += new System.EventHandler(this.imgCover_Click);
        this.imgCover.KeyDown += new System.Windows.Forms.KeyEventHandler(this.imgCover_KeyDown);
        // 
        // memuArtwork
        // 
        this.memuArtwork.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.miDelete});
        this.memuArtwork.Name = "memuArtwork";
        this.memuArtwork.ShowImageMargin = false;
        this.memuArtwork.Size = new System.Drawing.Size(168, 26);
        // 
        // miDelete
        // 
        this.miDelete.Name = "miDelete";
        this.miDelete.Size = new System.Drawing.Size(167, 22);
        this.miDelete.Text = "toolStripMenuItem2";
        this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
        // 
        // txtName
        // 
        this.txtName.BackColor = System.Drawing.Color.White;
        this.txtName.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.txtName.Location = new System.Drawing.Point(94, 225);
        this.txtName.Name = "txtName";
        this.txtName.Padding = new System.Windows.Forms.Padding(3, 4, 0, 0);
        this.txtName.Size = new System.Drawing.Size(165, 28);
        this.txtName.TabStop = true;
        this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
        this.txtName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // cboxGenre
        // 
        this.cboxGenre.BackColor = System.Drawing.Color.White;
        this.cboxGenre.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.cboxGenre.Items.AddRange(new object[] {
        "",
        "Alternative & Punk",
        "Blues",
        "Books & Spoken",
        "Classical",
        "Children\'s Music",
        "Country",
        "Data",
        "Easy Listening",
        "Electronica/Dance",
        "Folk",
        "Gospel & Religious",
        "Hip Hop/Rap",
        "Holiday",
        "Industrial",
        "Jazz",
        "Latin",
        "Metal",
        "New Age",
        "Other",
        "Pop",
        "R&B",
        "Reggae",
        "Rock",
        "Soundtrack",
        "Unclassifiable",
        "Urban",
        "World"});
        this.cboxGenre.Location = new System.Drawing.Point(94, 321);
        this.cboxGenre.Name = "cboxGenre";
        this.cboxGenre.Size = new System.Drawing.Size(165, 21);
        this.cboxGenre.TabIndex = 3;
        this.cboxGenre.TabStop = true;
        this.cboxGenre.TextChanged += new System.EventHandler(this.cboxGenre_TextChanged);
        this.cboxGenre.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // txtArtist
        // 
        this.txtArtist.BackColor = System.Drawing.Color.White;
        this.txtArtist.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.txtArtist.Location = new System.Drawing.Point(94, 257);
        this.txtArtist.Name = "txtArtist";
        this.txtArtist.Padding = new System.Windows.Forms.Padding(3, 4, 0, 0);
        this.txtArtist.Size = new System.Drawing.Size(165, 28);
        this.txtArtist.TabIndex = 1;
        this.txtArtist.TabStop = true;
        this.txtArtist.TextChanged += new System.EventHandler(this.txtArtist_TextChanged);
        this.txtArtist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // txtAlbum
        // 
        this.txtAlbum.BackColor = System.Drawing.Color.White;
        this.txtAlbum.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.txtAlbum.Location = new System.Drawing.Point(94, 289);
        this.txtAlbum.Name = "txtAlbum";
        this.txtAlbum.Padding = new System.Windows.Forms.Padding(3, 4, 0, 0);
        this.txtAlbum.Size = new System.Drawing.Size(165, 28);
        this.txtAlbum.TabIndex = 2;
        this.txtAlbum.TabStop = true;
        this.txtAlbum.TextChanged += new System.EventHandler(this.txtAlbum_TextChanged);
        this.txtAlbum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // txtYear
        // 
        this.txtYear.BackColor = System.Drawing.Color.White;
        this.txtYear.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.txtYear.Location = new System.Drawing.Point(94, 347);
        this.txtYear.Name = "txtYear";
        this.txtYear.NumberOnly = true;
        this.txtYear.Padding = new System.Windows.Forms.Padding(3, 4, 0, 0);
        this.txtYear.Size = new System.Drawing.Size(165, 28);
        this.txtYear.TabIndex = 4;
        this.txtYear.TabStop = true;
        this.txtYear.TextChanged += new System.EventHandler(this.txtYear_TextChanged);
        this.txtYear.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // txtTrack
        // 
        this.txtTrack.BackColor = System.Drawing.Color.White;
        this.txtTrack.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
        this.txtTrack.Location = new System.Drawing.Point(94, 375);
        this.txtTrack.Name = "txtTrack";
        this.txtTrack.NumberOnly = true;
        this.txtTrack.Padding = new System.Windows.Forms.Padding(3, 4, 0, 0);
        this.txtTrack.Size = new System.Drawing.Size(165, 28);
        this.txtTrack.TabIndex = 5;
        this.txtTrack.TabStop = true;
        this.txtTrack.TextChanged += new System.EventHandler(this.txtTrack_TextChanged);
        this.txtTrack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editField_MouseDown);
        // 
        // plHide
        // 
        this.plHide.GControls.Add(this.btnHide);
        this.plHide.Location = new System.Drawing.Point(1, 0);
        this.plHide.Name = "plHide";
        this.plHide.Size = new System.Drawing.Size(272, 20);
        this.plHide.TabIndex = 12;
        // 
        // btnHide
        // 
        this.btnHide.BackgroundSkin = "RightHHideButton";
        this.btnHide.Location = new System.Drawing.Point(4, -1);
        this.btnHide.Name = "btnHide";
        this.btnHide.Size = new System.Drawing.Size(22, 22);
        this.btnHide.TabIndex = 2;
        this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
        // 
        // lbline
        // 
        this.lbline.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
        this.lbline.Location = new System.Drawing.Point(10, 222);
        this.lbline.Name = "lbline";
        this.lbline.Size = new System.Drawing.Size(252, 1);
        this.lbline.Text = "gLabel1";
        // 
        // lbtopline
        // 
        this.lbtopline.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
        this.lbtopline.Location = new System.Drawing.Point(0, 21);
        this.lbtopline.Name = "lbtopline";
        this.lbtopline.Size = new System.Drawing.Size(271, 1);
        this.lbtopline.TabIndex = 13;
        this.lbtopline.Text = "gLabel1";
        // 
        // MediaInfoEditView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.BackgroundSkin = "pnlEditPageBK_v80";
        this.GControls.Add(this.imgCover);
        this.GControls.Add(this.btnfix);
        this.GControls.Add(this.btnSave);
        this.GControls.Add(this.imgStatus);
        this.GControls.Add(this.label1);
        this.GControls.Add(this.btnignore);
        this.GControls.Add(this.label2);
        this.GControls.Add(this.lbProgressInfo);
        this.GControls.Add(this.label3);
        this.GControls.Add(this.label4);
        this.GControls.Add(this.label5);
        this.GControls.Add(this.label6);
        this.GControls.Add(this.img4);
        this.GControls.Add(this.img1);
        this.GControls.Add(this.img2);
        this.GControls.Add(this.img3);
        this.GControls.Add(this.txtAlbum);
        this.GControls.Add(this.txtYear);
        this.GControls.Add(this.txtArtist);
        this.GControls.Add(this.txtName);
        this.GControls.Add(this.cboxGenre);
        this.GControls.Add(this.plHide);
        this.GControls.Add(this.lbline);
        this.GControls.Add(this.btnPrevImg);
        this.GControls.Add(this.btnNextImg);
        this.GControls.Add(this.lbtopline);
        this.GControls.Add(this.txtTrack);
        this.MaximumSize = new System.Drawing.Size(273, 0);
        this.MinimumSize = new System.Drawing.Size(213, 0);
        this.Name = "iTunesMediaEditView";
        this.Size = new System.Drawing.Size(273, 521);
        ((System.ComponentModel.ISupportInitialize)(this.img1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.img3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.img2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.img4)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgStatus)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgCover)).EndInit();
        this.memuArtwork.ResumeLayout(false);
        this.plHide.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    public static MediaInfoEditView GetInstance()
    {
        return instance;
    }
}

#pragma warning restore 1591
