/*
 * A list-view sub-item that hosts a checkbox and a hidden "file not exists" image as child
 * controls, and passes Text and Checked straight through to the checkbox. On every resize both
 * children are centred vertically inside the padded client area. The checkbox starts at a
 * DPI-scaled left offset of 13 and the image at a DPI-scaled offset of 10, so when the image is
 * shown it sits over the checkbox's left edge. Dispose releases both children before the base
 * control.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;
namespace NewTunesGo.Controls
{
    public class CheckBoxCustomListViewSubItem : GCustomListViewSubItem
    {
        private GCheckBox checkbox;
        private GImage imgage;

        public CheckBoxCustomListViewSubItem()
        {
            BackColor = System.Drawing.Color.Transparent;
            ForeColor = System.Drawing.Color.Transparent;
            checkbox = new GCheckBox();
            checkbox.ParentNotify = false;
            checkbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            checkbox.AutoSize = false;
            imgage = new GImage();
            imgage.ParentNotify = false;
            imgage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Hidden until a caller sets ShowFileNotExsitsImage to true.
            imgage.Visible = false;
            imgage.SkinName = "imgFileNotExists";
            // Uses the localized tooltip text, falling back to the English literal.
            imgage.ToolTip = WUL.Localization.ML.GetText("TransferErrorReason.FileNotExist", "File not exists!");
            imgage.SizeMode = PictureBoxSizeMode.AutoSize;

            GControls.Add(checkbox);
            GControls.Add(imgage);
        }

        protected override void OnSizeChanged(System.EventArgs eventArgs_0)
        {
            base.OnSizeChanged(eventArgs_0);
            Rectangle rect = PaddingClientRectangle;
            int height = checkbox.Height;
            // The height is clamped so a checkbox taller than the row still fits: with a 40-high
            // checkbox in a 30-high area, height becomes 30 and the top is rect.Top; a 20-high
            // checkbox gets top rect.Top + 5.
            if (height > rect.Height)
            {
                height = rect.Height;
            }
            checkbox.Bounds = new Rectangle(DpiScaler.Scale(13), rect.Top + (rect.Height - height) / 2,  rect.Width, height);
            imgage.Bounds = new Rectangle((checkbox.Left - imgage.Width) / 2, rect.Top + (rect.Height - imgage.Height) / 2, imgage.Width, imgage.Height);
            // The image keeps its own auto-sized width and height and is centred vertically using
            // its own height.
            imgage.Bounds = new Rectangle(DpiScaler.Scale(10), rect.Top + (rect.Height - imgage.Height) / 2, imgage.Width, imgage.Height);
        }

        protected override void Dispose(bool disposing)
        {
            // Both children are disposed before base.Dispose.
            checkbox.Dispose();
            imgage.Dispose();
            base.Dispose(disposing);

        }

        public override string Text
        {
            get
            {
                return checkbox.Text;
            }
            set
            {
                checkbox.Text = value;
            }
        }

        public bool Checked
        {
            get
            {
                return checkbox.Checked;
            }
            set
            {
                checkbox.Checked = value;
            }
        }

        /// <summary>
        /// Exposes the inner checkbox so callers can reach members that are not forwarded here.
        /// </summary>
        public GCheckBox CheckBox
        {
            get
            {
                return checkbox;
            }
        }

        /// <summary>
        /// Write-only; it only toggles the image's visibility.
        /// </summary>
        public bool ShowFileNotExsitsImage {
            set
            {
                this.imgage.Visible = value;
            }
        }
    }
}
