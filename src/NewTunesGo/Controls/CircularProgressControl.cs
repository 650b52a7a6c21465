/*
 * An empty designer-built user control that only sets DPI auto-scaling, its name and a 148×108
 * default size, adding no child controls or painting of its own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
	[ToolboxItem(true)]
	public class CircularProgressControl : GUserControl
	{
	
		#region private field
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region public construct
		public CircularProgressControl()
		{
			InitializeComponent();
		}
		#endregion

		#region dispose
		protected override void Dispose(bool disposing)
		{
			// components stays null here, since the designer code adds no components to it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer Function
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CircularProgressControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "CircularProgressControl";
			this.Size = new System.Drawing.Size(148, 108);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
