/*
 * Shows a 0 to 5 rating as five star images in a row. Setting Star clamps the value into range,
 * then swaps each image's skin between a filled and a less-filled star. The designer starts all
 * five images on a separate default star skin, which stays until Star is first set.
 */
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    [System.ComponentModel.ToolboxItem(true)]
    public class LibraryStarControl : GUserControl
    {
        private System.ComponentModel.IContainer components;
        private GImage gImage1;
        private GImage gImage2;
        private GImage gImage3;
        private GImage gImage4;
        private GImage gImage5;

        /// <summary>
        /// Starts at 5 without touching the images, so the skins only follow the rating once the
        /// setter has run.
        /// </summary>
        private int _star = 5;

        public LibraryStarControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places five auto-sized 40 by 37 images 43 px apart, at x = 1, 44, 87, 130 and 173,
        /// inside a 217 by 40 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.gImage1 = new GImage();
            this.gImage2 = new GImage();
            this.gImage3 = new GImage();
            this.gImage4 = new GImage();
            this.gImage5 = new GImage();
            ((System.ComponentModel.ISupportInitialize)this.gImage1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage5).BeginInit();
            this.SuspendLayout();
            //
            // gImage1
            //
            this.gImage1.Location = new Point(1, 1);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(40, 37);
            this.gImage1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "imgOrganizeLibraryStar";
            //
            // gImage2
            //
            this.gImage2.Location = new Point(44, 1);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new Size(40, 37);
            this.gImage2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage2.SkinName = "imgOrganizeLibraryStar";
            this.gImage2.TabIndex = 1;
            //
            // gImage3
            //
            this.gImage3.Location = new Point(87, 1);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new Size(40, 37);
            this.gImage3.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage3.SkinName = "imgOrganizeLibraryStar";
            this.gImage3.TabIndex = 2;
            //
            // gImage4
            //
            this.gImage4.Location = new Point(130, 1);
            this.gImage4.Name = "gImage4";
            this.gImage4.Size = new Size(40, 37);
            this.gImage4.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage4.SkinName = "imgOrganizeLibraryStar";
            this.gImage4.TabIndex = 3;
            //
            // gImage5
            //
            this.gImage5.Location = new Point(173, 1);
            this.gImage5.Name = "gImage5";
            this.gImage5.Size = new Size(40, 37);
            this.gImage5.SizeMode = PictureBoxSizeMode.AutoSize;
            this.gImage5.SkinName = "imgOrganizeLibraryStar";
            this.gImage5.TabIndex = 4;
            //
            // LibraryStarControl
            //
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.gImage2);
            this.GControls.Add(this.gImage3);
            this.GControls.Add(this.gImage4);
            this.GControls.Add(this.gImage5);
            this.Name = "LibraryStarControl";
            this.Size = new Size(217, 40);
            ((System.ComponentModel.ISupportInitialize)this.gImage1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage4).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gImage5).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Clamps out-of-range input instead of rejecting it: 7 stores 5 and -2 stores 0. Every set
        /// redraws the images, even when the value is unchanged.
        /// </summary>
        [System.ComponentModel.DefaultValue(3)]
        [System.ComponentModel.Category("Behavior")]
        public int Star
        {
            get
            {
                return _star;
            }
            set
            {
                if (value > 5)
                {
                    value = 5;
                }

                if (value < 0)
                {
                    value = 0;
                }

                _star = value;

                _setStarGraphics(_star);
            }
        }

        /// <summary>
        /// Gives the first star images the filled skin and the rest the less-filled skin; for
        /// example, 3 fills gImage1 to gImage3 and empties gImage4 and gImage5. A value outside 0
        /// to 5 matches no case and leaves the skins as they were, which cannot happen through the
        /// clamping setter.
        /// </summary>
        private void _setStarGraphics(int star)
        {
            switch (star)
            {
                case 0:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryLessStar_V80";
                        break;
                    }
                case 1:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryLessStar_V80";
                        break;
                    }
                case 2:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryLessStar_V80";
                        break;
                    }
                case 3:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryLessStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryLessStar_V80";
                        break;
                    }
                case 4:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryLessStar_V80";
                        break;
                    }
                case 5:
                    {
                        gImage1.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage2.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage3.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage4.SkinName = "imgOrganizeLibraryStar_V80";
                        gImage5.SkinName = "imgOrganizeLibraryStar_V80";
                        break;
                    }
            }
        }
    }
}
