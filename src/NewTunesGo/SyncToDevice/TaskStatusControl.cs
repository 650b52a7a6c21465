using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// The task button of a device page: a task icon with the number of running tasks; clicking it
    /// shows or hides the task list.
    /// </summary>
    public class TaskStatusControl : GUserControl
    {
        private readonly GButton btnTasks;
        private readonly GLabel labCount;
        private int taskCount;

        public TaskStatusControl()
        {
            btnTasks = new GButton { Dock = DockStyle.Fill, GlyphSkin = "btnTaskList", ToolTip = WUL.Localization.ML.GetText("INF_Tasks", "Tasks") };
            labCount = new GLabel { Size = new Size(18, 14), Location = new Point(19, 0), TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White, BackColor = Color.FromArgb(35, 215, 81), Font = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Pixel), Visible = false };
            btnTasks.Click += (s, e) => TaskStatusControlClick?.Invoke(this, e);
            GControls.Add(labCount);
            GControls.Add(btnTasks);
            labCount.BringToFront();
            Size = new Size(37, 27);
        }

        public event EventHandler TaskStatusControlClick;

        /// <summary>
        /// The number of tasks; the badge shows while there is one or more.
        /// </summary>
        public int TaskCount
        {
            get { return taskCount; }
            set
            {
                taskCount = value;
                labCount.Text = value > 99 ? "99+" : value.ToString();
                labCount.Visible = value > 0;
            }
        }
    }
}
