using System;
using System.Drawing;
using System.Windows.Forms;

namespace NewTunesGo
{
	/// <summary>
	/// A see-through window laid over the main window in which an icon of the given size flies from
	/// a start point to an end point (where the finished item went), then closes itself.
	/// </summary>
	public class AnimateForm : Form
	{
		private const int Frames = 16;

		private readonly PointF start;

		private readonly SizeF iconSize;

		private readonly PointF end;

		private readonly Timer timer = new Timer { Interval = 30 };

		private int frame;

		public AnimateForm(PointF start, PointF iconSize, PointF end)
		{
			this.start = start;
			this.iconSize = new SizeF(iconSize.X, iconSize.Y);
			this.end = end;
			base.FormBorderStyle = FormBorderStyle.None;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.BackColor = Color.Magenta;
			base.TransparencyKey = Color.Magenta;
			this.DoubleBuffered = true;
			this.timer.Tick += this.Timer_Tick;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.timer.Start();
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			if (++this.frame > Frames)
			{
				this.timer.Stop();
				base.Close();
				return;
			}
			base.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			float t = (float)this.frame / Frames;
			float x = this.start.X + (this.end.X - this.start.X) * t;
			float y = this.start.Y + (this.end.Y - this.start.Y) * t;
			using (Brush brush = new SolidBrush(Color.FromArgb(0, 160, 230)))
			{
				e.Graphics.FillEllipse(brush, x, y, this.iconSize.Width, this.iconSize.Height);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.timer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
