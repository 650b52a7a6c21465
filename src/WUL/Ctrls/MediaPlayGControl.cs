/*
 * Embeds a player window, created by a lazily built inner PlayerHost control, inside a skinned
 * GControl. The host can stay a child window or become a floating popup. The outer control tracks
 * its own layout, parent and visibility events and pushes the resulting bounds, parent and
 * visibility onto the host. PlayerHost hooks the first child window the player creates. In docked
 * mode with skin transparency, it stops that child from painting itself and has the owner redraw
 * the area through PaintWindow instead. Mouse and key activity seen by the host is raised again as
 * events of the owning control.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using WUL.Forms;
using System.Drawing;
using System.ComponentModel;

namespace WUL.Ctrls
{
    [ToolboxItem(true)]
    public class MediaPlayGControl : GControl
    {
        /// <summary>
        /// Created on first access to WBInst; null until then, so the null checks below avoid
        /// creating the host just to react to an event.
        /// </summary>
        private PlayerHost intf;
        /// <summary>
        /// Last RenderTransparency value seen while painting; the host's paint hook reads it to
        /// decide whether to suppress the player's own painting.
        /// </summary>
        private bool renderTransparency;
        private bool windowFloating;

        public MediaPlayGControl()
            : base()
        {
        }

        /// <summary>
        /// Disposes the host together with this control when disposing is true; the finalizer path
        /// leaves it alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (intf != null)
                {
                    intf.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Computes the host's bounds and moves its parent link. Reading WBInst here creates the
        /// host if it does not yet exist, as long as TopControl is non-null.
        /// </summary>
        internal void UpdateHostBounds()
        {
            if (!DesignMode)
            {
                Control top = this.TopControl;
                if (top != null)
                {
                    Control parent = this.WBInst.Parent;
                    Rectangle bounds = ClientRectangle;
                    // A floating host is a top-level popup, so it needs screen coordinates; a
                    // docked host is positioned relative to the top container.
                    if (WindowFloating)
                    {
                        bounds = RectangleToScreen(bounds);
                        this.intf.Bounds = bounds;
                        if (this.intf.Bounds != bounds)
                        {
                            this.intf.Bounds = bounds;
                        }
                    }
                    else
                    {
                        bounds = RectToTopContainer(bounds);
                        this.intf.Bounds = bounds;
                    }
                    // When the top control changes, the host is reparented and its style
                    // reapplied. The LocationChanged subscription moves from the old parent to the
                    // new top, so only one parent notifies this control.
                    if (top != parent)
                    {
                        this.intf.Parent = top;
                        this.intf.ApplyFloatingStyle(WindowFloating);
                        if (parent != null)
                        {
                            parent.LocationChanged -= Parent_LocationChanged;
                        }
                        top.LocationChanged += Parent_LocationChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only a floating host needs repositioning when the top control moves, because its bounds
        /// are in screen coordinates; a docked child window moves with its parent.
        /// </summary>
        void Parent_LocationChanged(object sender, EventArgs e)
        {
            if (WindowFloating)
            {
                UpdateHostBounds();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            UpdateHostBounds();
        }

        /// <summary>
        /// The null check keeps a parent move from creating the host.
        /// </summary>
        protected override void OnParentLocationChanged(EventArgs e)
        {
            base.OnParentLocationChanged(e);
            if (this.intf != null)
            {
                UpdateHostBounds();
            }
        }

        /// <summary>
        /// A docked host is positioned relative to its container, so it only needs updating on a
        /// parent resize while floating.
        /// </summary>
        protected override void OnParentClientSizeChanged(EventArgs e)
        {
            base.OnParentClientSizeChanged(e);
            if ((this.intf != null) && WindowFloating)
            {
                UpdateHostBounds();
            }
        }

        /// <summary>
        /// Mouse-wheel messages (0x20A) reaching this control are resent to the player's child
        /// window while floating. The result of that send replaces the one set by base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            base.WndProc(ref message);
            switch (message.Msg)
            {
                case 0x20A:
                    if (WindowFloating && (this.intf != null))
                    {
                        this.intf.ForwardMessage(ref message);
                    }
                    break;
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            UpdateHostBounds();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            UpdateHostBounds();
        }

        /// <summary>
        /// Keeps the host's visibility in step with this control's Visible, without creating the
        /// host when none exists yet.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.intf != null)
            {
                this.intf.Visible = Visible;
            }
        }

        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
            if (this.intf != null)
            {
                this.intf.Visible = Visible;
            }
        }

        /// <summary>
        /// The transparency flag is stored before the check so the host's paint hook sees the
        /// current value. When transparency is on and the host is docked, the host's content is
        /// printed into the skin's device context over this control's client area.
        /// </summary>
        protected override void OnPaintForeground(SkinPaintEventArgs skinPaintEventArgs)
        {
            base.OnPaintForeground(skinPaintEventArgs);
            this.renderTransparency = skinPaintEventArgs.RenderTransparency;
            if ((this.renderTransparency && !this.WindowFloating) && !base.DesignMode)
            {
                this.WBInst.PaintWindow(skinPaintEventArgs.HDC, base.ClientRectangle);
            }
        }

        /// <summary>
        /// Once the host has a window handle, it can be positioned and given the floating or child
        /// style that matches the current setting.
        /// </summary>
        void intf_HandleCreated(object sender, EventArgs e)
        {
            this.UpdateHostBounds();
            this.intf.SetFloating(this.WindowFloating);
        }

        /// <summary>
        /// Creates the host through UpdateHostBounds if needed and syncs its visibility, because
        /// WBInst only copies Visible when this control was already created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.UpdateHostBounds();
            if (this.intf != null)
            {
                this.intf.Visible = Visible;
            } 
        }

        /// <summary>
        /// Refreshes only the host; base.Refresh is not called, so this control itself is not
        /// repainted here.
        /// </summary>
        public override void Refresh()
        {
            this.WBInst.Refresh();
        }


        /// <summary>
        /// Exposes the host control to callers; reading it creates the host.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control PlayControl
        {
            get
            {
                return WBInst;
            }
        }

        /// <summary>
        /// Lazily creates the host and subscribes to its HandleCreated. The host starts hidden, so
        /// visibility is copied only if this control is already created; otherwise OnCreateControl
        /// does it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal PlayerHost WBInst
        {
            get
            {
                if (this.intf == null)
                {
                    this.intf = new PlayerHost(this);
                    this.intf.HandleCreated += new EventHandler(this.intf_HandleCreated);
                    if (Created)
                    {
                        this.intf.Visible = Visible;
                    } 
                }
                return this.intf;
            }
        }

        /// <summary>
        /// Acts only on a real change and forwards it to an existing host. The host then
        /// repositions itself and switches between popup and child styles.
        /// </summary>
        [Category("Behavior"), Browsable(false), DefaultValue(false)]
        public bool WindowFloating
        {
            get
            {
                return this.windowFloating;
            }
            set
            {
                if (value != this.WindowFloating)
                {
                    this.windowFloating = value;
                    if (this.intf != null)
                    {
                        this.intf.SetFloating(value);
                    } 
                }
            }
        }

        /// <summary>
        /// Reads pass through; assigning throws NotSupportedException.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                throw new NotSupportedException("GWebBrowser AllowDrop NotSupported");
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

       
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                throw new NotSupportedException("GWebBrowser Cursor NotSupported");
            }
        }

        /// <summary>
        /// 0x4b by 0x17 is a default size of 75 by 23 pixels.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(0x4b, 0x17);
            }
        }

        /// <summary>
        /// Hides the base Enabled property; assigning through this type throws, while reads return
        /// the base value.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                throw new NotSupportedException("GWebBrowser Enabled NotSupported");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        /// <summary>
        /// Always reports left-to-right layout.
        /// </summary>
        public override RightToLeft RightToLeft
        {
            get
            {
                return RightToLeft.No;
            }
        }

        /// <summary>
        /// Always reads as an empty string; assigning throws.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return "";
            }
            set
            {
                throw new NotSupportedException("WebBrowser Text NotSupported");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseWaitCursor
        {
            get
            {
                return base.UseWaitCursor;
            }
            set
            {
                throw new NotSupportedException("GWebBrowser UseWaitCursor NotSupported");
            }
        }

        /// <summary>
        /// Focus is reported from the host, since it is the window that receives input.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return this.WBInst.Focused;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                base.Padding = value;
            }
        }

        /// <summary>
        /// Handlers are attached to the host's PaddingChanged event, so they are raised by padding
        /// changes on the host rather than on this control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Layout"), Browsable(false)]
        public event EventHandler PaddingChanged
        {
            add
            {
                this.WBInst.PaddingChanged += value;
            }
            remove
            {
                this.WBInst.PaddingChanged -= value;
            }
        }
        
        /// <summary>
        /// Hidden-at-start child control that holds the player window. It keeps its own copy of the
        /// floating flag and reports input back to its owner.
        /// </summary>
        public class PlayerHost : Control
        {
            private MediaPlayGControl owner;
            /// <summary>
            /// Handle of the first child window of the host, found lazily by
            /// SetMercuryPluginHandle; IntPtr.Zero until found.
            /// </summary>
            private IntPtr ieHandle;
            private WindowHooker ieHooker;
            private bool loaded;
            /// <summary>
            /// Set while PaintWindow is printing, so the paint hook does not react to paints caused
            /// by that printing.
            /// </summary>
            private bool rendering;
            private bool windowFloating;
            /// <summary>
            /// Click counter and time of the last click, used to build double-clicks from
            /// parent-notify messages.
            /// </summary>
            private int mouseClickCount;
            private DateTime lastMouseClickTime = DateTime.MinValue;

            [DllImport("user32.dll")]
            private static extern bool ValidateRect(HandleRef hWnd, IntPtr lpRect);

            public PlayerHost(MediaPlayGControl owner)
            {
                this.owner = owner;
                this.TabStop = false;
                this.Visible = false;
                this.windowFloating = owner.WindowFloating;
                SetStyle(ControlStyles.Selectable, false);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }

            /// <summary>
            /// While floating, the first time the host becomes visible it is positioned and given
            /// the popup style; the loaded flag limits this to once. While docked, showing the host
            /// turns off the appear animation of a SkinForm owner. Either way the child window hook
            /// is attempted before the base call.
            /// </summary>
            protected override void SetVisibleCore(bool value)
            {
                if (this.IsFloating())
                {
                    if (value && !this.Visible && !this.loaded)
                    {
                        this.loaded = true;
                        HandleRef hWndParent = new HandleRef(this, base.Handle);
                        this.owner.UpdateHostBounds();
                        this.ApplyFloatingStyle(this.windowFloating);
                    }
                }
                else if (value)
                {
                    SkinForm form = this.owner.FindForm() as SkinForm;
                    if (form != null)
                    {
                        form.AppearTransition.AnimateType = WindowAnimateType.None;
                    }
                }
                this.SetMercuryPluginHandle();
                base.SetVisibleCore(value);
            }

            protected override void WndProc(ref Message message)
            {
                switch (message.Msg)
                {
                    // Parent-notify message (0x210). Low-word values 1 and 2 are child create and
                    // destroy notifications and are ignored; anything else counts as a click.
                    case 0x210:
                        {
                            int parentEvent = (int)((long)message.WParam & 0xFFFF);
                            if (parentEvent == 0x1 || parentEvent == 0x2)
                            {
                                break;
                            }
                            // Each click raises MouseClick on the owner, Left when WParam equals
                            // 0x201 and Right otherwise, with zero coordinates. The count only
                            // resets on a double-click. Example: clicks at 0 ms and 300 ms give
                            // count 2 but no double-click; a third click at 400 ms has count 3 and
                            // a 100 ms gap, so it fires.
                            this.mouseClickCount++;
                            bool doubleClickedEventFired = false;
                            this.owner.OnMouseClick(new MouseEventArgs((((int)message.WParam == 0x201) ? MouseButtons.Left : MouseButtons.Right), 1, 0, 0, 0));
                            if (this.mouseClickCount >= 2)
                            {
                                if ((DateTime.Now - this.lastMouseClickTime).TotalMilliseconds <= 200)
                                {
                                    this.mouseClickCount = 0;
                                    this.owner.OnMouseDoubleClick(new MouseEventArgs((((int)message.WParam == 0x201) ? MouseButtons.Left : MouseButtons.Right), 1, 0, 0, 0));
                                    this.lastMouseClickTime = DateTime.MinValue;
                                    doubleClickedEventFired = true;
                                }
                            }
                            // After a double-click, MouseDoubleClick is followed by DoubleClick on
                            // the owner.
                            this.lastMouseClickTime = DateTime.Now;
                            if (doubleClickedEventFired)
                            {
                                this.owner.OnDoubleClick(new EventArgs());
                            }
                            break;
                        }
                    // Set-cursor message (0x20), used as a mouse-move signal: the owner raises
                    // MouseMove with the current buttons and zero coordinates, then base
                    // processing continues.
                    case 0x20:
                        this.owner.OnMouseMove(new MouseEventArgs(Control.MouseButtons, 1, 0, 0, 0));
                        break;
                    // Mouse-activate message (0x21). While floating, it returns 1 and moves focus
                    // to the owner, skipping base handling.
                    case 0x21:
                        if (this.windowFloating)
                        {
                            message.Result = new IntPtr(1);
                            this.owner.Focus();
                            return;
                        }
                        break;
                }
                // Each message that reaches here retries hooking the child window until one
                // exists.
                SetMercuryPluginHandle();
                base.WndProc(ref message);
            }

            /// <summary>
            /// Sends the message synchronously to the hooked child window and stores its return
            /// value in the message.
            /// </summary>
            internal void ForwardMessage(ref Message message)
            {
                message.Result = Win32NativeMethods.SendMessage(new HandleRef(null, this.ieHandle), message.Msg, message.WParam, message.LParam);
            }

            /// <summary>
            /// Alt+F4 closes the owner's form and is marked as not an input key. Every key,
            /// including that one, is then raised as KeyDown on the owner with the full key data.
            /// </summary>
            protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs previewKeyDownEventArgs)
            {
                base.OnPreviewKeyDown(previewKeyDownEventArgs);
                switch (previewKeyDownEventArgs.KeyCode)
                {
                    case Keys.F4:
                        if ((previewKeyDownEventArgs.Modifiers & Keys.Alt) == Keys.Alt)
                        {
                            Form form = this.owner.FindForm();
                            if (form != null)
                            {
                                form.Close();
                            }
                            previewKeyDownEventArgs.IsInputKey = false;
                        }
                        break;
                    case Keys.Home:
                        break;
                }
                this.owner.RaiseKeyEvent(GControl.EventKeyDown, new KeyEventArgs(previewKeyDownEventArgs.KeyData));
            }

            /// <summary>
            /// GetWindow with 5 asks for the first child of the host. Once found, its handle is
            /// kept and the window is subclassed so its messages pass through
            /// IEWindowHooker_WndProcIntercepted. Later calls do nothing.
            /// </summary>
            private void SetMercuryPluginHandle()
            {
                if (this.ieHandle == IntPtr.Zero)
                {
                    IntPtr handle = Win32NativeMethods.GetWindow(new HandleRef(null, Handle), 5);
                    if (handle != IntPtr.Zero)
                    {
                        this.ieHandle = handle;
                        this.ieHooker = new WindowHooker();
                        this.ieHooker.SubClass(handle, new WndProcHandler(this.IEWindowHooker_WndProcIntercepted));
                    }
                }
            }

            /// <summary>
            /// Only paint messages (0x000F) are intercepted. Docked, transparent, not already
            /// rendering and with WParam zero, the child's pending area is taken instead: the whole
            /// client area while the left button is down, otherwise the update rectangle. That area
            /// is mapped to screen and then owner coordinates and invalidated on the owner, so the
            /// skin repaints it via PaintWindow. The child is then validated and the message marked
            /// handled.
            /// </summary>
            private void IEWindowHooker_WndProcIntercepted(ref Message msg, ref bool handled)
            {
                switch (msg.Msg)
                {
                    case 0x000F:
                        if ((!this.windowFloating && (msg.WParam == IntPtr.Zero)) && (!this.rendering && this.owner.renderTransparency))
                        {
                            HandleRef ieRef = new HandleRef(null, this.ieHandle);
                            Rectangle clientRectangle = Rectangle.Empty;
                            if (Control.MouseButtons != MouseButtons.Left)
                            {
                                Win32NativeMethods.GetUpdateRect(ieRef, ref clientRectangle, false);
                            }
                            else
                            {
                                Win32NativeMethods.GetClientRect(ieRef, ref clientRectangle);
                            }
                            if (!clientRectangle.IsEmpty)
                            {
                                Win32NativeMethods.MapWindowRect(ieRef, Win32NativeMethods.NullHandleRef, ref clientRectangle);
                                clientRectangle = owner.RectangleToClient(clientRectangle);
                                this.owner.Invalidate(clientRectangle);
                            }
                            ValidateRect(ieRef, IntPtr.Zero);
                            handled = true;
                            msg.Result = (IntPtr)1;
                        }
                        return;
                }
            }

            /// <summary>
            /// The rendering flag blocks re-entry while printing, and the finally block clears it
            /// even if printing throws. On XP or later, PrintWindow copies the host window into the
            /// given device context.
            /// </summary>
            public void PaintWindow(IntPtr hDC, Rectangle bounds)
            {
                if (!this.rendering)
                {
                    this.rendering = true;
                    try
                    {
                        if (SkinUtils.IsWindowsXPOrUp)
                        {
                            Win32NativeMethods.PrintWindow(new HandleRef(this, this.Handle), new HandleRef(this, hDC), 0);
                        }
                        else
                        {
                            Win32NativeMethods.RECT r = new Win32NativeMethods.RECT(bounds);
                        }
                    }
                    finally
                    {
                        this.rendering = false;
                    }
                }
            }

            /// <summary>
            /// Needs a handle and runtime mode. When the requested mode differs from the current
            /// WS_POPUP bit, it swaps WS_POPUP and WS_CHILD and the tool-window extended style. A
            /// floating host is detached from its parent and given the container as its owner
            /// window, while a docked host is parented to the container again.
            /// </summary>
            internal void ApplyFloatingStyle(bool value)
            {
                if (!owner.DesignMode && IsHandleCreated)
                {
                    int style, exStyle;
                    HandleRef hwnd = new HandleRef(this, Handle);
                    IntPtr hWndParent = Win32NativeMethods.GetParent(hwnd);
                    IntPtr containerHandle = IntPtr.Zero;
                    if (owner != null)
                    {
                        containerHandle = owner.ContainerHandle;
                    }

                    style = (int)Win32NativeMethods.GetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE);
                    // Exclusive-or is true only when the requested value and the current popup bit
                    // disagree, so re-applying the same mode skips the style change.
                    if (value ^ ((style & Win32NativeMethods.WS_POPUP) == Win32NativeMethods.WS_POPUP))
                    {
                        exStyle = (int)Win32NativeMethods.GetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE);
                        if (value)
                        {
                            style = (style | Win32NativeMethods.WS_POPUP) & ~Win32NativeMethods.WS_CHILD;
                            exStyle |= Win32NativeMethods.WS_EX_TOOLWINDOW;
                            Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE, style);
                            Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE, exStyle);
                            Win32NativeMethods.SetParent(hwnd, Win32NativeMethods.NullHandleRef);
                            Win32NativeMethods.SetWindowLong(hwnd, Win32NativeMethods.GWL_HWNDPARENT, new HandleRef(null, containerHandle));
                        }
                        else
                        {
                            style = (style | Win32NativeMethods.WS_CHILD) & ~Win32NativeMethods.WS_POPUP;
                            exStyle &= ~Win32NativeMethods.WS_EX_TOOLWINDOW;
                            Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE, style);
                            Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE, exStyle);
                            Win32NativeMethods.SetParent(hwnd, new HandleRef(null, containerHandle));
                        }
                    }
                    else
                    {
                        // Already in the requested mode: only the owner-window link is refreshed,
                        // and only when a container handle is known.
                        if (containerHandle != IntPtr.Zero)
                        {
                            Win32NativeMethods.SetWindowLong(hwnd, Win32NativeMethods.GWL_HWNDPARENT, new HandleRef(null, containerHandle));
                        }
                    }
                }
            }

            public bool IsFloating()
            {
                return this.windowFloating;
            }

            /// <summary>
            /// On a change, bounds are updated before the style is applied. UpdateHostBounds reads
            /// the owner's WindowFloating, which the owner setter has already changed.
            /// </summary>
            public void SetFloating(bool value)
            {
                if (value != this.windowFloating)
                {
                    this.windowFloating = value;
                    this.owner.UpdateHostBounds();
                    this.ApplyFloatingStyle(value);
                }
            }
        }
    }
}
