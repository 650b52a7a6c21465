using System;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;

namespace NewTunesGo.Controls
{
    /// <summary>
    /// List-view cell that hosts one GButton. Text, Visible, GlyphSkin, ButtonSize and Click all go
    /// straight to that button, so the cell keeps no state of its own.
    /// </summary>
    public class ButtonCustomListViewSubItem : GCustomListViewSubItem
    {
        #region Fields
        public GButton btButton = null ;
        #endregion

        #region Constructors

        public ButtonCustomListViewSubItem()
        {
            this.BackColor = Color.Transparent ;
            this.ForeColor = Color.Transparent ;

            this.btButton = new GButton() ;
            this.btButton.UseSysBackground = false;
            this.btButton.GlyphSkin = "EditId3";
            this.btButton.BackgroundSkin ="";
            this.btButton.ParentNotify = false ;
            this.btButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btButton.AutoSize = false;

            this.GControls.Add( this.btButton ) ;
        }

        #endregion


        #region Methods

        protected override void OnSizeChanged( EventArgs eventArgs_0 )
        {
            base.OnSizeChanged( eventArgs_0 ) ;

            // Places the button a third of the way across the padded area and centres it
            // vertically. For example, width 120, height 30 and a 24-high button give left 40 and
            // top rect.Top + 3.
            Rectangle rect = this.PaddingClientRectangle;
            // The height is capped only for the offset, so a button taller than the cell starts at
            // rect.Top and keeps its own height.
            int h = this.btButton.Height;
            if (h > rect.Height )
                h = rect.Height;

            this.btButton.Bounds = new Rectangle(rect.Width / 3,
                                            rect.Top + ( rect.Height - h ) / 2,
                                            this.btButton.Width,
                                            this.btButton.Height ) ;
        }


        // Needs to be disposed of.

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            this.btButton.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the text of the button.
        /// </summary>
        public override string Text
        {
            get { return this.btButton.Text; }
            set { this.btButton.Text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return this.btButton.Visible; }
            set { this.btButton.Visible = value; }
        }

        /// <summary>
        /// Sets the glyph skin for the button.
        /// </summary>
        /// <value>The glyph skin.</value>
        public string GlyphSkin
        {
            set { this.btButton.GlyphSkin = value; }
        }
        #endregion


        #region events

        /// <summary>
        /// Occurs when the button is clicked.
        /// </summary>
        public event EventHandler Click
        {
            // Handlers are attached to the button itself, so sender is the GButton, not this
            // sub-item.
            add { this.btButton.Click += value; }
            remove { this.btButton.Click -= value; }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the size of the button.
        /// </summary>
        /// <value>The size of the button.</value>
        public Size ButtonSize
        {
            get { return this.btButton.Size; }
            set { this.btButton.Size = value; }
        }
        #endregion
    }
}
