/*
 * Hosts a video view window, obtained from the assigned MediaPlayer, inside a WinForms control by
 * adopting that view's window handle instead of creating one of its own. Setting Player recreates
 * the handle, so the old view is released through the player that made it and a new view is
 * obtained for the new player. With FloatWindow the view is an owned top-level popup; otherwise it
 * is a child of the parent control, and UpdateWindowStyle switches between the two by rewriting
 * Win32 styles. SetFullScreen moves the control into a borderless maximized form and back, and
 * Escape or Alt+F4 leave full screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WUL.Ctrls;
using WUL.Forms;

namespace Syromex.Multimedia.Ctrls
{
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design"), ToolboxItem(true)]
	public class MediaPlayerViewControl : PlayerBaseControl
	{
		private MediaPlayer player = null;

		private MediaView view = null;

		/// <summary>
		/// Player that created the current view, kept apart from player because Player's setter
		/// changes player before RecreateHandle runs DestroyHandle, and the view must be handed
		/// back through the player that made it.
		/// </summary>
		private MediaPlayer viewPlayer = null;

		private bool fullScreen=false;

		private Form fullscreenWindow=null;

		private Rectangle saveBounds=Rectangle.Empty;

		private Control saveParent=null;

		private bool floatWindow=false;

		/// <summary>
		/// Window used as owner in float mode or as parent when docked; when it is zero,
		/// UpdateWindowStyle falls back to the Parent control's handle.
		/// </summary>
		private nint ownerHwnd = IntPtr.Zero;

		/// <summary>
		/// Mirrors the view's setting: CreateHandle overwrites it from view.e(), and the setter
		/// pushes a new value to the view only while one exists, so a value set before creation can
		/// be replaced.
		/// </summary>
		private bool isSourceView = true;

		[Browsable(false)]
		public MediaView PlayerView
		{
			get
			{
				return this.view;
			}
		}

		public bool FloatWindow
		{
			get
			{
				return this.floatWindow;
			}
			set
			{
				if (value != this.floatWindow)
				{
					this.floatWindow = value;
					this.UpdateWindowStyle();
				}
			}
		}

		[Category("Multimedia"), DefaultValue(null)]
		public MediaPlayer Player
		{
			get
			{
				return this.player;
			}
			set
			{
				if (value != this.player)
				{
					this.player = value;
					base.RecreateHandle();
				}
			}
		}

		[DefaultValue(true), Category("Multimedia")]
		public bool IsSourceView
		{
			get
			{
				return this.isSourceView;
			}
			set
			{
				this.isSourceView = value;
				if (this.view != null)
				{
					this.view.b(value);
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Multimedia")]
		public bool FullScreen
		{
			get
			{
				return this.fullScreen;
			}
			set
			{
				this.SetFullScreen(value);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		public MediaPlayerViewControl()
		{
			// With AllPaintingInWmPaint off, WM_ERASEBKGND arrives as its own message, which
			// WndProc handles separately.
			SetStyle(ControlStyles.ResizeRedraw|ControlStyles.AllPaintingInWmPaint, false);
			SetStyle(ControlStyles.ContainerControl|ControlStyles.Selectable|ControlStyles.UserMouse|ControlStyles.StandardDoubleClick, true);
			this.TabStop=(false);
			this.DoubleBuffered=(false);
			this.BackColor=(Color.Black);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				if (this.floatWindow)
				{
					// Clears WS_CHILD (0x40000000), sets WS_POPUP (0x80000000) and drops the
					// parent, so a handle created in float mode is a top-level popup instead of a
					// child window.
					createParams.Style &= -1073741825;
					createParams.Style |= -2147483648;
					createParams.Parent = IntPtr.Zero;
				}
				return createParams;
			}
		}

		/// <summary>
		/// Records the owner window, then CreateControl creates the handle if there is none yet;
		/// UpdateWindowStyle later reads the stored owner.
		/// </summary>
		public void AttachToOwner(nint ownerHandle)
		{
			this.ownerHwnd = ownerHandle;
			base.CreateControl();
		}

		/// <summary>
		/// Without a player this falls back to a normal WinForms handle. With one, the view is
		/// created on a host window, its handle becomes this control's handle, and the styles are
		/// brought in line with FloatWindow.
		/// </summary>
		protected override void CreateHandle()
		{
			if (this.player != null)
			{
				Form form = null;
				nint hostHandle = IntPtr.Zero;
				nint parentHandle = IntPtr.Zero;
				Rectangle bounds = base.Bounds;
				if (this.Parent != null)
				{
					parentHandle = this.Parent.Handle;
				}
				// In float mode a hidden borderless Form is made only to supply a host handle for
				// creating the view; it is disposed once the view exists and has been restyled.
				if (this.floatWindow)
				{
					form = new Form();
					form.FormBorderStyle=(FormBorderStyle.None);
					form.ShowInTaskbar=(false);
					form.Visible=(false);
					hostHandle = form.Handle;
				}
				else
				{
					hostHandle = parentHandle;
				}
				this.view = this.player.s().a(hostHandle, new ViewBounds(bounds));
				this.viewPlayer = this.player;
				this.isSourceView = this.view.e();
				this.AssignWindowHandle(this.view.c(), false);
				this.UpdateWindowStyle();

				if (!base.Visible)
				{
					// Flags 131 are SWP_NOSIZE, SWP_NOMOVE and SWP_HIDEWINDOW (1 + 2 + 128), which
					// hide the adopted window in place, so a control that is not Visible does not
					// show the new view.
					Win32NativeMethods.SetWindowPos(new HandleRef(this, this.view.c()), Win32NativeMethods.NullHandleRef, 0, 0, 0, 0, 131u);
				}
				if (form != null)
				{
					form.Dispose();
					form = null;
					return;
				}
			}
			else
			{
				base.CreateHandle();
			}
		}

		/// <summary>
		/// The handle belongs to the view, so it is released through viewPlayer instead of
		/// base.DestroyHandle; both references are cleared so a later CreateHandle starts afresh.
		/// </summary>
		protected override void DestroyHandle()
		{
			if (this.view != null)
			{
				this.viewPlayer.s().a(this.view);
				this.view = null;
				this.viewPlayer = null;
				return;
			}
			base.DestroyHandle();
		}

		public void DestroyView()
		{
			// Public route to DestroyHandle, so a container can release the view while keeping
			// this control for a later AttachToOwner.
			this.DestroyHandle();
		}

		/// <summary>
		/// Does nothing before the handle exists; CreateHandle calls it again afterwards. Indexes
		/// -16, -20 and -8 are GWL_STYLE, GWL_EXSTYLE and GWL_HWNDPARENT.
		/// </summary>
		private void UpdateWindowStyle()
		{
			if (base.IsHandleCreated)
			{
				HandleRef handleRef = new HandleRef(this, base.Handle);
				Win32NativeMethods.GetParent(handleRef);
				nint ownerHandle = IntPtr.Zero;
				if (this.ownerHwnd != IntPtr.Zero)
				{
					ownerHandle = this.ownerHwnd;
				}
				else if (this.Parent != null)
				{
					ownerHandle = this.Parent.Handle;
				}
				int style = (int)Win32NativeMethods.GetWindowLong32(handleRef, -16);
				// == binds tighter than ^, so this reads floatWindow XOR (WS_POPUP is set), and
				// styles change only when the wanted mode differs from the current one. Example:
				// floatWindow true on a child window gives true ^ false, so it switches to popup.
				if (this.floatWindow ^ (style & -2147483648) == -2147483648)
				{
					int exStyle = (int)Win32NativeMethods.GetWindowLong32(handleRef, -20);
					if (this.floatWindow)
					{
						style = ((style | -2147483648) & -1073741825);
						// 128 is WS_EX_TOOLWINDOW. The window is detached with SetParent(null),
						// then given ownerHandle as owner through GWL_HWNDPARENT.
						exStyle |= 128;
						Win32NativeMethods.SetWindowLong32(handleRef, -16, style);
						Win32NativeMethods.SetWindowLong32(handleRef, -20, exStyle);
						Win32NativeMethods.SetParent(handleRef, default(HandleRef));
						Win32NativeMethods.SetWindowLong32(handleRef, -8, (int)ownerHandle);
					}
					else
					{
						// Docked mode reverses this: WS_CHILD is set, WS_POPUP is cleared by the
						// 0x7FFFFFFF mask, WS_EX_TOOLWINDOW is removed, and ownerHandle becomes
						// the parent.
						style = ((style | 1073741824) & 2147483647);
						exStyle &= -129;
						Win32NativeMethods.SetWindowLong32(handleRef, -16, style);
						Win32NativeMethods.SetWindowLong32(handleRef, -20, exStyle);
						Win32NativeMethods.SetParent(handleRef, new HandleRef(null, ownerHandle));
					}
				}
			}
		}

		private void UpdatePlayerAfterPaint()
		{
			if (this.player != null && this.player.c() == PlayerState.b)
			{
				this.player.b(false);
			}
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			Keys keyCode = e.KeyCode;
			// Escape is marked an input key so it reaches OnKeyDown instead of being taken as a
			// dialog key.
			if (keyCode != Keys.Escape)
			{
				return;
			}
			e.IsInputKey=(true);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled)
			{
				Keys keyCode = e.KeyCode;
				if (keyCode == Keys.F4)
				{
					// Alt+F4 is marked handled whether or not full screen was on, so it stops at
					// this control; Escape below only leaves full screen and stays unhandled.
					if ((e.Modifiers & Keys.Alt) == Keys.Alt)
					{
						if (this.FullScreen)
						{
							this.FullScreen=false;
						}
						e.Handled=(true);
					}
				}
				else if (keyCode == Keys.Escape)
				{
					if (this.FullScreen)
					{
						this.FullScreen=false;
					}
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			int msg = m.Msg;
			// 15 is WM_PAINT and 20 is WM_ERASEBKGND.
			if (msg != 15)
			{
				if (msg != 20)
				{
					base.WndProc(ref m);
				}
				else if (this.view != null && this.player.i())
				{
					// With a view present and player.i() true, the erase goes to the default
					// window procedure, skipping WinForms background painting.
					m.Result=(new IntPtr(1));
					base.DefWndProc(ref m);
				}
				else
				{
					base.WndProc(ref m);
				}
			}
			else
			{
				base.WndProc(ref m);
				// UpdatePlayerAfterPaint runs after base has handled each WM_PAINT.
				this.UpdatePlayerAfterPaint();
			}
		}

		public void SetFullScreen(bool enable)
		{
			// Calls with the current state do nothing. Entering saves Bounds and Parent for the
			// way back and clears the form's ActiveControl before the control leaves that form.
			if (enable != this.fullScreen)
			{
				this.fullScreen = enable;
				new HandleRef(this, base.Handle);
				if (enable)
				{
					this.saveBounds=(base.Bounds);
					this.saveParent=(this.Parent);
					Form form = this.FindForm();
					if (form != null)
					{
						form.ActiveControl=(null);
					}
				}
				if (enable)
				{
					// The borderless, maximized form is owned by the original form; KeyPreview
					// lets its KeyDown handler see keys before focused controls do. The control is
					// then reparented into it and sized to its client area.
					this.fullscreenWindow=(new Form());
					this.fullscreenWindow.Text="MediaPlayer Window";
					this.fullscreenWindow.FormBorderStyle=(FormBorderStyle.None);
					this.fullscreenWindow.ShowInTaskbar=(false);
					this.fullscreenWindow.WindowState=(FormWindowState.Maximized);
					this.fullscreenWindow.KeyPreview=(true);
					this.fullscreenWindow.KeyDown+=(new KeyEventHandler(this.fullscreenWindow_KeyDown));
					this.fullscreenWindow.Show(this.FindForm());
					this.Parent=(this.fullscreenWindow);
					this.Bounds=(this.fullscreenWindow.ClientRectangle);
					this.Focus();
				}
				else
				{
					// Leaving restores the saved parent and bounds before the full-screen form is
					// unhooked, hidden and closed.
					this.Parent=(this.saveParent);
					this.Bounds=(this.saveBounds);
					this.fullscreenWindow.KeyDown-=(new KeyEventHandler(this.fullscreenWindow_KeyDown));
					this.fullscreenWindow.Hide();
					this.fullscreenWindow.Close();
					this.fullscreenWindow=(null);
				}
				base.Invalidate();
			}
		}

		private void fullscreenWindow_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys seen by the full-screen form go to RaiseKeyEvent on this control unless this
			// control is the sender.
			if (sender != this)
			{
				this.RaiseKeyEvent(this, e);
			}
		}
	}
}
