// Stand-in for the WUL UI library: GControl, the base of the G controls, built on WinForms' ScrollableControl.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using WUL.Forms;
using WUL.Localization;

namespace WUL.Ctrls
{
    /// <summary>A window that can be shown and may have a handle.</summary>
    public interface IControl
    {
        bool Visible { get; }

        bool IsHandleCreated { get; }
    }

    /// <summary>A G control as seen from outside: its area on screen.</summary>
    public interface IGControl : IWin32Window
    {
        Rectangle ClientRectangle { get; }

        Rectangle RectangleToScreen(Rectangle rect);
    }

    /// <summary>A G control or form that holds other G controls.</summary>
    public interface IGControlContainer : IGControl
    {
    }

    public class GControlEventArgs : EventArgs
    {
        public GControlEventArgs(Control control)
        {
            Control = control;
        }

        public Control Control { get; }
    }

    public delegate void GControlEventHandler(object sender, GControlEventArgs e);

    public class GControl : ScrollableControl, IControl, IGControlContainer
    {
        /// <summary>The key under which WinForms keeps KeyDown handlers, for RaiseKeyEvent.</summary>
        public static readonly object EventKeyDown = (typeof(Control).GetField("EventKeyDown", BindingFlags.NonPublic | BindingFlags.Static)
            ?? typeof(Control).GetField("KeyDownEvent", BindingFlags.NonPublic | BindingFlags.Static))?.GetValue(null) ?? new object();

        private static ToolTip toolTips;
        private string toolTip;
        private string skinName;
        private string backgroundSkin;
        private double opacity = 1.0;
        private BorderStyle borderStyle;
        private Color borderColor = SystemColors.ControlDark;
        private bool canSelect;
        private Control watchedParent;
        private bool dragging;
        private ModalFilter modalFilter;

        public GControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            ML.LanguageChanged += OnLanguageChanged;
        }

        public event EventHandler LanguageChanged;

        /// <summary>The container this control sits in.</summary>
        [Browsable(false)]
        public new IGControlContainer Parent
        {
            get => base.Parent as IGControlContainer;
            set => base.Parent = value as Control;
        }

        /// <summary>Where the control draws, in its parent's coordinates.</summary>
        [Browsable(false)]
        public Rectangle RenderBounds => Bounds;

        /// <summary>The parent as a WinForms control.</summary>
        internal Control ParentControl => base.Parent;

        /// <summary>The controls this one holds.</summary>
        [Browsable(false)]
        public Control.ControlCollection GControls => Controls;

        public string ToolTip
        {
            get => toolTip;
            set
            {
                toolTip = value;
                if (toolTips == null)
                {
                    toolTips = new ToolTip();
                }
                toolTips.SetToolTip(this, value);
            }
        }

        /// <summary>Whether mouse events also reach the parent; kept for the callers.</summary>
        public bool ParentNotify { get; set; } = true;

        public bool Pressable { get; set; } = true;

        public bool DockWithMargin { get; set; }

        /// <summary>Whether the control takes mouse messages itself; every stand-in control does.</summary>
        public bool HandleMessage { get; set; }

        /// <summary>Raised when a modal showing ends because the user clicked elsewhere.</summary>
        public event EventHandler CancelMode;

        /// <summary>Shows the control above its siblings until a click outside it, which raises CancelMode.</summary>
        public void ShowModal()
        {
            Visible = true;
            BringToFront();
            if (modalFilter == null)
            {
                modalFilter = new ModalFilter(this);
                Application.AddMessageFilter(modalFilter);
            }
        }

        private void EndModal()
        {
            if (modalFilter != null)
            {
                Application.RemoveMessageFilter(modalFilter);
                modalFilter = null;
                CancelMode?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual string SkinName
        {
            get => skinName;
            set
            {
                skinName = value;
                Invalidate();
            }
        }

        /// <summary>Named skin of the background; its image is a blank placeholder, so BackColor shows.</summary>
        public string BackgroundSkin
        {
            get => backgroundSkin;
            set
            {
                backgroundSkin = value;
                Invalidate();
            }
        }

        public double Opacity
        {
            get => opacity;
            set
            {
                opacity = Math.Max(0, Math.Min(1, value));
                Invalidate();
            }
        }

        public BorderStyle BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        public SizeF AutoScaleDimensions { get; set; }

        public AutoScaleMode AutoScaleMode { get; set; }

        public new bool CanSelect
        {
            get => canSelect || base.CanSelect;
            set
            {
                canSelect = value;
                SetStyle(ControlStyles.Selectable, value);
            }
        }

        /// <summary>The window at the top of this control's parents (its form, or the outermost parent).</summary>
        [Browsable(false)]
        public Control TopControl
        {
            get
            {
                Control top = this;
                while (top.Parent != null && !(top is Form))
                {
                    top = top.Parent;
                }
                return top == this ? null : top;
            }
        }

        [Browsable(false)]
        public IControl TopContainer => TopControl == null ? null : new ControlRef(TopControl);

        [Browsable(false)]
        public IntPtr ContainerHandle => (TopControl ?? this).Handle;

        [Browsable(false)]
        public bool CanInvoke => !IsDisposed && !Disposing && IsHandleCreated;

        /// <summary>Calls the key handlers kept under the key (e.g. EventKeyDown); Mono's own RaiseKeyEvent does nothing.</summary>
        protected new void RaiseKeyEvent(object key, KeyEventArgs e)
        {
            (Events[key] as KeyEventHandler)?.Invoke(this, e);
        }

        public Rectangle RectToTopContainer(Rectangle rect)
        {
            Control top = TopControl;
            return top == null ? rect : top.RectangleToClient(RectangleToScreen(rect));
        }

        public virtual Rectangle GetClientRectangle()
        {
            Padding padding = Padding;
            return new Rectangle(padding.Left, padding.Top, Math.Max(0, Width - padding.Horizontal), Math.Max(0, Height - padding.Vertical));
        }

        public void SafeInvoke(MethodInvoker method)
        {
            SafeCaller.Invoke(this, method, null);
        }

        public object SafeInvoke(Delegate method, params object[] args)
        {
            return SafeCaller.Invoke(this, method, args);
        }

        public void SafeBeginInvoke(Delegate method, params object[] args)
        {
            SafeCaller.BeginInvoke(this, method, args);
        }

        /// <summary>The mouse is over the control.</summary>
        [Browsable(false)]
        public bool Hot { get; private set; }

        /// <summary>The left button went down on the control and is still held.</summary>
        [Browsable(false)]
        public bool Pressed { get; private set; }

        /// <summary>Where the mouse last went down, in client coordinates.</summary>
        [Browsable(false)]
        public Point DragStartLocation { get; private set; }

        /// <summary>Raised when the mouse moves far enough with the left button held after going down here.</summary>
        public event GControlEventHandler DragStart;

        public event GControlEventHandler GControlAdded;

        public event GControlEventHandler GControlRemoved;

        /// <summary>A part docked to fill takes the room its docked siblings leave, whichever was added first.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle room = DisplayRectangle;
            foreach (Control c in Controls)
            {
                if (c.Visible && c.Dock != DockStyle.None && c.Dock != DockStyle.Fill)
                {
                    room = Rectangle.FromLTRB(c.Dock == DockStyle.Left ? Math.Max(room.Left, c.Right) : room.Left, c.Dock == DockStyle.Top ? Math.Max(room.Top, c.Bottom) : room.Top,
                        c.Dock == DockStyle.Right ? Math.Min(room.Right, c.Left) : room.Right, c.Dock == DockStyle.Bottom ? Math.Min(room.Bottom, c.Top) : room.Bottom);
                }
            }
            foreach (Control c in Controls)
            {
                if (c.Visible && c.Dock == DockStyle.Fill && c.Bounds != room && room.Width > 0 && room.Height > 0)
                {
                    c.Bounds = room;
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            GControlAdded?.Invoke(this, new GControlEventArgs(e.Control));
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            GControlRemoved?.Invoke(this, new GControlEventArgs(e.Control));
        }

        internal void RaiseGControlAdded(Control control)
        {
            GControlAdded?.Invoke(this, new GControlEventArgs(control));
        }

        internal void RaiseGControlRemoved(Control control)
        {
            GControlRemoved?.Invoke(this, new GControlEventArgs(control));
        }

        protected virtual void OnDragStart(GControlEventArgs e)
        {
            DragStart?.Invoke(this, e);
        }

        /// <summary>
        /// As with the library's windowless controls, a control is left only when the pointer is no longer over it or one of
        /// its children: a move onto a child is no leave, a move from a child out of its parents leaves those too, and a move
        /// onto a parent's scroll bar or off the part of the control that its parents show (a list's rows run under the
        /// list's scroll bar) is a leave. Where the pointer is still over the control's place, another window (a dialog, a
        /// menu) may stand over it there: the next mouse move tells, going to the control or one of its children or not.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_MOUSELEAVE = 0x02A3;
            if (m.Msg == WM_MOUSELEAVE && PointerWithin(this))
            {
                Application.AddMessageFilter(new LeaveFilter(this));
                return;
            }
            base.WndProc(ref m);
            for (GControl parent = base.Parent as GControl; m.Msg == WM_MOUSELEAVE && parent != null && !PointerWithin(parent); parent = parent.Parent as GControl)
            {
                parent.OnMouseLeave(EventArgs.Empty);
            }
        }

        private static bool PointerWithin(Control control)
        {
            bool within = control.IsHandleCreated && control.ClientRectangle.Contains(control.PointToClient(Cursor.Position));
            for (ScrollableControl parent = control.Parent as ScrollableControl; within && parent != null; parent = parent.Parent as ScrollableControl)
            {
                Point p = parent.PointToClient(Cursor.Position);
                within = parent.ClientRectangle.Contains(p) && !(parent.VerticalScroll.Visible && p.X >= parent.ClientSize.Width - SystemInformation.VerticalScrollBarWidth
                    || parent.HorizontalScroll.Visible && p.Y >= parent.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight);
            }
            return within;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Pressed = Pressable;
                dragging = true;
                Invalidate();
            }
            DragStartLocation = e.Location;
            base.OnMouseDown(e);
            NotifyMouse(e, true);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Pressed = false;
            dragging = false;
            Invalidate();
            base.OnMouseUp(e);
            NotifyMouse(e, false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging && e.Button == MouseButtons.Left)
            {
                Size drag = SystemInformation.DragSize;
                if (Math.Abs(e.X - DragStartLocation.X) > drag.Width || Math.Abs(e.Y - DragStartLocation.Y) > drag.Height)
                {
                    dragging = false;
                    RaiseDragStart(this);
                }
            }
        }

        /// <summary>Offers a drag that began on this control (or on a child) to this control, then to its parents.</summary>
        private void RaiseDragStart(Control source)
        {
            OnDragStart(new GControlEventArgs(source));
            if (ParentNotify && base.Parent is GControl parent)
            {
                parent.RaiseDragStart(source);
            }
        }

        /// <summary>Hands the mouse event to this control's handler, then, unless handled, to the parents that take notice.</summary>
        private void NotifyMouse(MouseEventArgs e, bool down)
        {
            HandledMouseEventArgs args = new HandledMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            if (down)
            {
                OnMouseDownHandler(args);
            }
            else
            {
                OnMouseUpHandler(args);
            }
            if (!args.Handled && ParentNotify && base.Parent is GControl parent)
            {
                Point p = parent.PointToClient(PointToScreen(e.Location));
                if (down)
                {
                    parent.DragStartLocation = p;
                }
                parent.NotifyMouse(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta), down);
            }
        }

        /// <summary>A mouse button went down on this control or on a child that notifies its parent.</summary>
        protected virtual void OnMouseDownHandler(HandledMouseEventArgs e)
        {
        }

        /// <summary>A mouse button went up on this control or on a child that notifies its parent.</summary>
        protected virtual void OnMouseUpHandler(HandledMouseEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SkinPaintEventArgs args = new SkinPaintEventArgs(e.Graphics);
            e.Graphics.TextRenderingHint = SkinForm.DefaultTextRenderingHint;
            OnSkinPaint(args);
        }

        /// <summary>The background goes with WinForms' background painting, so transparent children show it too.</summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            OnPaintBackground(new SkinPaintEventArgs(e.Graphics));
        }

        /// <summary>Raised after the control's own painting, to draw over it.</summary>
        public new event SkinPaintEventHandler Paint;

        /// <summary>Paints foreground and border in turn, then raises Paint.</summary>
        protected virtual void OnSkinPaint(SkinPaintEventArgs e)
        {
            OnPaintForeground(e);
            OnPaintBorder(e);
            Paint?.Invoke(this, e);
        }

        protected virtual void OnPaintBackground(SkinPaintEventArgs e)
        {
        }

        protected virtual void OnPaintForeground(SkinPaintEventArgs e)
        {
        }

        protected virtual void OnPaintBorder(SkinPaintEventArgs e)
        {
            if (borderStyle != BorderStyle.None)
            {
                using (Pen pen = new Pen(borderColor))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (watchedParent != null)
            {
                watchedParent.LocationChanged -= WatchedParent_LocationChanged;
                watchedParent.ClientSizeChanged -= WatchedParent_ClientSizeChanged;
            }
            watchedParent = base.Parent;
            if (watchedParent != null)
            {
                watchedParent.LocationChanged += WatchedParent_LocationChanged;
                watchedParent.ClientSizeChanged += WatchedParent_ClientSizeChanged;
            }
            base.OnParentChanged(e);
        }

        private void WatchedParent_LocationChanged(object sender, EventArgs e)
        {
            OnParentLocationChanged(e);
        }

        private void WatchedParent_ClientSizeChanged(object sender, EventArgs e)
        {
            OnParentClientSizeChanged(e);
        }

        protected virtual void OnParentLocationChanged(EventArgs e)
        {
        }

        protected virtual void OnParentClientSizeChanged(EventArgs e)
        {
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            ML.LanguageChanged -= OnLanguageChanged;
            if (modalFilter != null)
            {
                Application.RemoveMessageFilter(modalFilter);
            }
            if (watchedParent != null)
            {
                watchedParent.LocationChanged -= WatchedParent_LocationChanged;
                watchedParent.ClientSizeChanged -= WatchedParent_ClientSizeChanged;
                watchedParent = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>Draws an image scaled by the control's opacity.</summary>
        internal void DrawImageFaded(Graphics graphics, Image image, Rectangle bounds)
        {
            if (opacity >= 1.0)
            {
                graphics.DrawImage(image, bounds);
                return;
            }
            using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
            {
                attributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix { Matrix33 = (float)opacity });
                graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>Text color faded by the control's opacity.</summary>
        internal Color Faded(Color color)
        {
            return opacity >= 1.0 ? color : Color.FromArgb((int)(color.A * opacity), color);
        }

        /// <summary>Watches for a mouse button going down outside the modally shown control.</summary>
        private sealed class ModalFilter : IMessageFilter
        {
            private readonly GControl owner;

            public ModalFilter(GControl owner)
            {
                this.owner = owner;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if ((m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0xA1) && !owner.IsDisposed
                    && !owner.RectangleToScreen(owner.ClientRectangle).Contains(Control.MousePosition))
                {
                    owner.BeginInvoke(new MethodInvoker(owner.EndModal));
                }
                return false;
            }
        }

        /// <summary>Leaves the control and its parents, each unless the next mouse move goes to it or one of its children.</summary>
        private sealed class LeaveFilter : IMessageFilter
        {
            private readonly GControl owner;

            public LeaveFilter(GControl owner)
            {
                this.owner = owner;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == 0x0200)
                {
                    Application.RemoveMessageFilter(this);
                    Control target = Control.FromChildHandle(m.HWnd);
                    for (GControl left = owner; left != null && !left.IsDisposed && left != target && !left.Contains(target); left = left.ParentControl as GControl)
                    {
                        left.OnMouseLeave(EventArgs.Empty);
                    }
                }
                return false;
            }
        }

        private sealed class ControlRef : IControl
        {
            private readonly Control control;

            public ControlRef(Control control)
            {
                this.control = control;
            }

            public bool Visible => control.Visible;

            public bool IsHandleCreated => control.IsHandleCreated;
        }
    }

    public enum GScrollBars
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    /// <summary>A G control that scrolls its content and knows whether its layout is suspended.</summary>
    public class GScrollableControl : GControl
    {
        private GScrollBars scrollBars = GScrollBars.None;
        private int layoutSuspendCount;
        private bool loaded;

        /// <summary>Raised once, when the control is first made.</summary>
        public event EventHandler Load;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!loaded)
            {
                loaded = true;
                OnLoad(EventArgs.Empty);
            }
        }

        protected virtual void OnLoad(EventArgs e)
        {
            Load?.Invoke(this, e);
        }


        public GScrollBars ScrollBars
        {
            get => scrollBars;
            set
            {
                scrollBars = value;
                AutoScroll = value != GScrollBars.None;
                HScroll = value == GScrollBars.Horizontal || value == GScrollBars.Both;
                VScroll = value == GScrollBars.Vertical || value == GScrollBars.Both;
            }
        }

        [Browsable(false)]
        public bool LayoutSuspended => layoutSuspendCount > 0;

        public new void SuspendLayout()
        {
            layoutSuspendCount++;
            base.SuspendLayout();
        }

        public new void ResumeLayout()
        {
            ResumeLayout(true);
        }

        public new void ResumeLayout(bool performLayout)
        {
            if (layoutSuspendCount > 0)
            {
                layoutSuspendCount--;
            }
            base.ResumeLayout(performLayout);
        }
    }
}
