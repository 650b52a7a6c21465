// Stand-in for the WUL UI library: the G containers (GUserControl, GPanel, GFlowLayoutPanel, GControlHost, GPageControl, GWizardControl, GWizardPage).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GPanel : GScrollableControl
    {
    }

    /// <summary>Hosts G controls inside an ordinary window, e.g. in a popup.</summary>
    public class GControlHost : GScrollableControl
    {
    }

    /// <summary>A G control made of other controls.</summary>
    public class GUserControl : GScrollableControl
    {
        /// <summary>Focused while focus is in one of its parts (the search boxes ask it of their text box).</summary>
        public override bool Focused => ContainsFocus;
    }

    /// <summary>Lays its controls out in rows, left to right, wrapping at the right edge unless told not to.</summary>
    public class GFlowLayoutPanel : GPanel
    {
        private bool wrapContents = true;

        public bool WrapContents
        {
            get => wrapContents;
            set
            {
                wrapContents = value;
                PerformLayout();
            }
        }

        /// <summary>The scroll bar shows only while needed; kept for the callers.</summary>
        public bool FloatScrollBar { get; set; }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (!Visible)
            {
                return;
            }
            Rectangle area = DisplayRectangle;
            int x = area.Left + Padding.Left;
            int y = area.Top + Padding.Top;
            int rowHeight = 0;
            foreach (Control control in Controls)
            {
                if (!control.Visible)
                {
                    continue;
                }
                Size size = control.Size + control.Margin.Size;
                if (wrapContents && x > area.Left + Padding.Left && x + size.Width > area.Left + ClientSize.Width - Padding.Right)
                {
                    x = area.Left + Padding.Left;
                    y += rowHeight;
                    rowHeight = 0;
                }
                control.Location = new Point(x + control.Margin.Left, y + control.Margin.Top);
                x += size.Width;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
        }
    }

    /// <summary>Shows one of its pages at a time, each filling the control.</summary>
    public class GPageControl : GScrollableControl, ISupportInitialize
    {
        private GControl activePage;

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout(false);
        }

        public GPageControl()
        {
            Pages = new PageCollection(this);
        }

        public event EventHandler PageChanged;

        [Browsable(false)]
        public PageCollection Pages { get; }

        public GControl ActivePage
        {
            get => activePage;
            set
            {
                if (value == activePage)
                {
                    return;
                }
                if (value != null && !Pages.Contains(value))
                {
                    Pages.Add(value);
                }
                activePage = value;
                foreach (GControl page in Pages)
                {
                    page.Visible = page == value;
                }
                value?.BringToFront();
                PageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public class PageCollection : Collection<GControl>
        {
            private readonly GPageControl owner;

            internal PageCollection(GPageControl owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, GControl page)
            {
                base.InsertItem(index, page);
                page.Dock = DockStyle.Fill;
                page.Visible = page == owner.activePage;
                owner.Controls.Add(page);
            }

            protected override void RemoveItem(int index)
            {
                GControl page = this[index];
                base.RemoveItem(index);
                owner.Controls.Remove(page);
                if (page == owner.activePage)
                {
                    owner.ActivePage = Count > 0 ? this[0] : null;
                }
            }

            protected override void ClearItems()
            {
                foreach (GControl page in this)
                {
                    owner.Controls.Remove(page);
                }
                base.ClearItems();
                owner.ActivePage = null;
            }
        }
    }

    public class GWizardControl : GPageControl
    {
    }

    public class GWizardPage : GPanel
    {
    }
}
