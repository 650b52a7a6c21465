/*
 * Builds a clickable tile made of an icon, a bold title and a grey description, all created by
 * InitializeComponent. A click on the tile or on any of its three child controls goes to one
 * handler, which raises ListButtonClick and passes the clicked part as sender. Hovering swaps in a
 * background skin and leaving clears it. Each resize re-centres the icon vertically. The public
 * properties read and write the child controls directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
    public partial class ListButtonControl : GUserControl
    {
        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null ;
        #endregion
        #region Constructors

        public ListButtonControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the scaled 390 by 70 size replaces the
            // designer's 390 by 79, and the size change re-centres the icon.
            this.Size = new Size( DpiScaler.Scale(390), DpiScaler.Scale(70));
            // Each child control takes its own mouse clicks, so all of them are wired to the same
            // handler to make the whole tile respond.
            this.labDesc.Click += new EventHandler( ListButtonControl_Click );
            this.labTitle.Click += new EventHandler( ListButtonControl_Click );
            this.ImgIocn.Click += new EventHandler( ListButtonControl_Click );
            this.Click += new EventHandler( ListButtonControl_Click);
        }
        #endregion
        #region Events
        [Browsable(true)]
        public event EventHandler ListButtonClick;
        #endregion
        #region Methods

        protected void ListButtonControl_Click( object sender, EventArgs e )
        {
            if( this.ListButtonClick != null )
            {
                this.ListButtonClick( sender, e );
            }
        }

        #endregion

        #region Public Properties
        [Browsable(true)]
        public string MainTitle
        {
            set
            {
                this.labTitle.Text = value; 
            }
            get
            {
                return this.labTitle.Text;
            }
        }

        [Browsable(true)]
        public string Descroption
        {
            set
            {
                this.labDesc.Text = value;
            }
            get
            {
                return this.labDesc.Text;
            }
        }

        [Browsable(true)]
        public string ICONSkinName
        {
            get { return this.ImgIocn.SkinName;}
            set { this.ImgIocn.SkinName = value;}
        }
        [Browsable(true)]
        public Font TitleFont
        {
            get { return this.labTitle.Font; }
            set { this.labTitle.Font = value; }
        }

        [Browsable(true)]
        public Font DescTitleFont
        {
            get { return this.labDesc.Font; }
            set { this.labDesc.Font = value; }
        }
        #endregion
        protected override void OnMouseEnter(EventArgs eventArgs_0)
        {
            base.OnMouseEnter(eventArgs_0);
            this.BackgroundSkin = "ImgListButtonBK";

        }
        protected override void OnMouseLeave(EventArgs eventArgs_0)
        {
            base.OnMouseLeave(eventArgs_0);
            this.BackgroundSkin = "";
        }
        private void ListButtonControl_SizeChanged(object sender, EventArgs e)
        {
            // Integer centring: with Height 79 and a 70-pixel icon, Top becomes (79 - 70) / 2 = 4.
            this.ImgIocn.Top = (this.Height - this.ImgIocn.Height) / 2;
        }
    }
}
