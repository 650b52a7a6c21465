/*
 * Fills the page with one navigation control that it creates and owns. The page passes that
 * control's toolbar-visibility notifications up through its own event, and passes toolbar commands
 * from callers down to it. A static field keeps the most recently constructed page.
 */
namespace NewTunesGo.OnlineMusic
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using WUL.Ctrls;

	[ToolboxItem(true)]
	public class OnlineMusicMainPage : GUserControl
	{
		private IContainer components;

		private OnlineMusicPagesNavigateControl _onlineMusicPagesNavigateControl;

		private GUserControl _ower;

		/// <summary>
		/// Each constructor call overwrites this, so Instance returns the newest page. It stays
		/// null until a page is built.
		/// </summary>
		private static OnlineMusicMainPage _instance;

		public delegate void ToolBarVisibilityHandler(bool visible);

		public event ToolBarVisibilityHandler ControlNavigateToolBar;

		public static OnlineMusicMainPage Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Reads straight from the child control, which the constructor always creates first.
		/// </summary>
		public bool NavigateToolBarVisible
		{
			get { return _onlineMusicPagesNavigateControl.NavigateToolBarVisible; }
		}

		public OnlineMusicMainPage(GUserControl owner)
		{
			InitializeComponent();
			_instance = this;
			_ower = owner;
			InitializeNavigateControl();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			Name = "OnlineMusicMainPage";
			Size = new Size(1025, 800);
			ResumeLayout(false);
		}

		private void InitializeNavigateControl()
		{
			if (_onlineMusicPagesNavigateControl == null)
			{
				_onlineMusicPagesNavigateControl = new OnlineMusicPagesNavigateControl();
				_onlineMusicPagesNavigateControl.NavidateToolBarControl += new OnlineMusicPagesNavigateControl.NavigateToolBarHandler(OnNavigateToolBarControl);
			}
			_onlineMusicPagesNavigateControl.Dock = DockStyle.None;
			_onlineMusicPagesNavigateControl.Visible = true;
			_onlineMusicPagesNavigateControl.Dock = DockStyle.Fill;
			GControls.Add(_onlineMusicPagesNavigateControl);
		}

		private void OnNavigateToolBarControl(bool visible)
		{
			// Copying the delegate to a local before the null check stops a handler removed on
			// another thread from causing a null invocation.
			ToolBarVisibilityHandler handler = ControlNavigateToolBar;
			if (handler != null)
			{
				handler(visible);
			}
		}

		/// <summary>
		/// Passes the sender and command unchanged to the child control.
		/// </summary>
		public void ExecuteNavigateCommand(object sender, NavigateCommand command)
		{
			_onlineMusicPagesNavigateControl.HandleToolBarCommand(sender, command);
		}
	}
}
