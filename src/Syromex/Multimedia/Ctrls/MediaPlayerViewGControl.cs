/*
 * Wraps a MediaPlayerViewControl inside a GControl and keeps that real window laid over its own
 * client area. When docked, the window is added to TopControl's Controls and placed in its client
 * coordinates; when floating, it stays out of that collection as an owned popup placed in screen
 * coordinates. Bounds, parent and visibility changes, plus TopControl move and resize events, lead
 * to DockPlayerWindow or UpdateBounds, which keep the window in place. DockingLock halts this
 * tracking until it is cleared, which redocks at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WUL.Ctrls;

namespace Syromex.Multimedia.Ctrls
{
	[ToolboxItem(true)]
	public class MediaPlayerViewGControl : GControl
	{
		private MediaPlayerViewControl playerWindow;

		private bool floatWindow = false;

		/// <summary>
		/// While true, DockPlayerWindow and UpdateBounds return at once and the visibility handlers
		/// leave the inner window alone.
		/// </summary>
		private bool dockingLock = false;

		/// <summary>
		/// TopControl whose LocationChanged and SizeChanged are hooked, kept so the handlers can
		/// move to a new top control and be removed in Dispose.
		/// </summary>
		private Control subscribedTopControl;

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
					// Passed on so the inner control restyles its window between popup and child.
					this.playerWindow.FloatWindow = value;
				}
			}
		}

		[Category("Multimedia"), DefaultValue(null)]
		public MediaPlayer Player
		{
			get
			{
				return this.playerWindow.Player;
			}
			set
			{
				// The assignment and docking run through SafeInvoke, so it can be called from a
				// thread other than the one that owns the control.
				this.SafeInvoke(new MethodInvoker(delegate { this.playerWindow.Player = value; this.AttachPlayerWindow(); }));
			}
		}

		[Browsable(false)]
		public MediaPlayerViewControl PlayerWindow
		{
			get
			{
				return this.playerWindow;
			}
		}

		[DefaultValue(true), Category("Multimedia")]
		public bool IsSourceView
		{
			get
			{
				return this.playerWindow.IsSourceView;
			}
			set
			{
				this.playerWindow.IsSourceView = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string Text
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

		protected override Size DefaultSize
		{
			get
			{
				return new Size(60, 60);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool DockingLock
		{
			get
			{
				return this.dockingLock;
			}
			set
			{
				if (value != this.dockingLock)
				{
					this.dockingLock = value;
					// Clearing the lock redocks at once, catching up on moves and resizes skipped
					// while locked.
					if (!this.dockingLock)
					{
						this.DockPlayerWindow(this.playerWindow);
					}
				}
			}
		}

		public MediaPlayerViewGControl()
		{
			this.playerWindow = new MediaPlayerViewControl();
			this.playerWindow.TabStop=(false);
			this.SetStyle(ControlStyles.Selectable, false);
			base.TabStop=(false);
			base.Pressable=(false);
			this.BackColor=(Color.Black);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Color backColor = this.BackColor;
			// Only a fully opaque color is copied: the inner control does not enable
			// SupportsTransparentBackColor, and WinForms rejects a translucent BackColor on such a
			// control.
			if (backColor.A == byte.MaxValue)
			{
				this.playerWindow.BackColor=(backColor);
			}
			// In float mode the inner window gets this control's container handle as owner, and
			// its handle is created.
			if (this.floatWindow)
			{
				this.playerWindow.AttachToOwner(base.ContainerHandle);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Handlers come off first, so the top control holds no delegates to this object after
			// disposal.
			if (this.subscribedTopControl != null)
			{
				this.subscribedTopControl.LocationChanged -= new EventHandler(this.TopControl_LocationChanged);
				this.subscribedTopControl.SizeChanged -= new EventHandler(this.TopControl_SizeChanged);
				this.subscribedTopControl = null;
			}
			if (this.playerWindow != null)
			{
				this.playerWindow.Dispose();
				this.playerWindow = null;
			}
			base.Dispose(disposing);
		}

		private void AttachPlayerWindow()
		{
			this.DockPlayerWindow(this.playerWindow);
		}

		private void DockPlayerWindow(MediaPlayerViewControl playerView)
		{
			if (this.dockingLock)
			{
				return;
			}
			// Every caller passes playerWindow, so this assignment leaves the field unchanged.
			this.playerWindow = playerView;
			this.UpdateBounds();
			// Reparenting and event hooks happen only once a player is set; without one, only the
			// bounds are updated.
			if (this.playerWindow != null && this.playerWindow.Player != null)
			{
				Control control = base.TopControl;
				// Nothing is reparented or rehooked while the window already sits in the top
				// control.
				if (control != null && playerView.Parent != control)
				{
					// The handlers move only when the top control differs from the one already
					// subscribed, which keeps one top control from being subscribed twice.
					if (this.subscribedTopControl != control)
					{
						if (this.subscribedTopControl != null)
						{
							this.subscribedTopControl.LocationChanged -= new EventHandler(this.TopControl_LocationChanged);
							this.subscribedTopControl.SizeChanged -= new EventHandler(this.TopControl_SizeChanged);
						}
						control.LocationChanged += new EventHandler(this.TopControl_LocationChanged);
						control.SizeChanged += new EventHandler(this.TopControl_SizeChanged);
						this.subscribedTopControl = control;
					}
					// A floating window is a popup, so it is taken out of the top control's
					// Controls; a docked one is added there as a child.
					if (this.floatWindow)
					{
						control.Controls.Remove(playerView);
					}
					else
					{
						control.Controls.Add(playerView);
					}
				}
				// The inner window follows this control's visibility and stays hidden in the
				// designer.
				playerView.Visible=(!base.DesignMode && base.Visible);
			}
		}

		private void TopControl_LocationChanged(object sender, EventArgs e)
		{
			this.UpdateBounds();
		}

		private void TopControl_SizeChanged(object sender, EventArgs e)
		{
			this.UpdateBounds();
		}

		/// <summary>
		/// Example: a 320x240 client area whose origin maps to screen (500, 300), with a top
		/// control whose client origin is at screen (400, 200). Docked, this gives bounds (100,
		/// 100, 320, 240); floating keeps (500, 300, 320, 240), since popups are placed in screen
		/// coordinates.
		/// </summary>
		public void UpdateBounds()
		{
			if (this.dockingLock)
			{
				return;
			}
			Control control = base.TopControl;
			if (this.playerWindow != null && control != null)
			{
				Rectangle clientRectangle = base.ClientRectangle;
				Point point = this.PointToScreen(clientRectangle.Location);
				if (!this.floatWindow)
				{
					point = control.PointToClient(point);
				}
				this.playerWindow.SetBounds(point.X, point.Y, clientRectangle.Width, clientRectangle.Height, BoundsSpecified.All);
			}
		}

		private void HandleParentResize()
		{
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			if (!this.dockingLock)
			{
				// After creation, a bounds change redocks, which also moves the window; before
				// creation, only the size is copied.
				if (base.Created)
				{
					this.DockPlayerWindow(this.playerWindow);
					return;
				}
				this.playerWindow.Size=(base.Size);
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// A new parent can mean a new top control, so the window is redocked and its event
			// hooks moved.
			if (base.Created)
			{
				this.DockPlayerWindow(this.playerWindow);
			}
		}

		protected override void OnParentLocationChanged(EventArgs e)
		{
			base.OnParentLocationChanged(e);
			this.UpdateBounds();
		}

		protected override void OnParentClientSizeChanged(EventArgs e)
		{
			base.OnParentClientSizeChanged(e);
			this.HandleParentResize();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (this.playerWindow != null && !this.dockingLock)
			{
				this.UpdateBounds();
				bool visible = base.Visible;
				IControl topContainer = base.TopContainer;
				// With the top container shown, showing this control creates the view under the
				// container handle; hiding it releases the view only if the container has no
				// handle.
				if (topContainer != null && topContainer.Visible)
				{
					if (visible)
					{
						this.playerWindow.AttachToOwner(base.ContainerHandle);
					}
					else if (!topContainer.IsHandleCreated)
					{
						this.playerWindow.DestroyView();
					}
				}
				this.playerWindow.Visible=(base.DesignMode ? false : visible);
			}
		}

		/// <summary>
		/// Same steps as OnVisibleChanged, run when a parent's visibility changes.
		/// </summary>
		protected override void OnParentVisibleChanged(EventArgs e)
		{
			base.OnParentVisibleChanged(e);
			if (this.playerWindow != null && !this.dockingLock)
			{
				this.UpdateBounds();
				bool visible = base.Visible;
				IControl topContainer = base.TopContainer;
				if (topContainer != null && topContainer.Visible)
				{
					if (visible)
					{
						this.playerWindow.AttachToOwner(base.ContainerHandle);
					}
					else if (!topContainer.IsHandleCreated)
					{
						this.playerWindow.DestroyView();
					}
				}
				this.playerWindow.Visible=(base.DesignMode ? false : visible);
			}
		}
	}
}
