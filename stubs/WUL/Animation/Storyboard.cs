// Stand-in for the WUL UI library: the WUL.Animation timelines, run on a WinForms Timer, setting values through their setters.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; }
    }

    public enum FillBehavior
    {
        HoldEnd,
        Stop
    }

    public delegate void DoublePropertySetterHandler(object target, double value);

    public delegate void PointFPropertySetterHandler(object target, PointF value);

    /// <summary>Hands an animated number to its target.</summary>
    public class DoublePropertySetter
    {
        private readonly object target;
        private readonly DoublePropertySetterHandler handler;

        public DoublePropertySetter(object target, DoublePropertySetterHandler handler)
        {
            this.target = target;
            this.handler = handler;
        }

        internal void Set(double value)
        {
            handler(target, value);
        }
    }

    /// <summary>Hands an animated point to its target.</summary>
    public class PointFProperSetter
    {
        private readonly object target;
        private readonly PointFPropertySetterHandler handler;

        public PointFProperSetter(object target, PointFPropertySetterHandler handler)
        {
            this.target = target;
            this.handler = handler;
        }

        internal void Set(PointF value)
        {
            handler(target, value);
        }
    }

    /// <summary>Something that changes over a duration; progress runs from 0 to 1.</summary>
    public class Timeline
    {
        public Duration Duration { get; set; } = new Duration(TimeSpan.FromMilliseconds(300));

        /// <summary>Frames per second.</summary>
        public double FrameRate { get; set; } = 30;

        /// <summary>Acceleration: progress goes as time to this power (1: steady).</summary>
        public double ProgressSpeedAcc { get; set; } = 1;

        public FillBehavior FillBehavior { get; set; } = FillBehavior.HoldEnd;

        public event EventHandler Completed;

        /// <summary>Shows the state at this share of the duration (0 to 1).</summary>
        internal virtual void Apply(double time)
        {
        }

        internal double Progress(double time)
        {
            return ProgressSpeedAcc == 1 ? time : Math.Pow(time, ProgressSpeedAcc);
        }

        internal void Finish()
        {
            Apply(FillBehavior == FillBehavior.Stop ? 0 : 1);
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DoubleAnimation : Timeline
    {
        public DoubleAnimation()
        {
        }

        public DoubleAnimation(double fromValue, double toValue, Duration duration) : this(fromValue, toValue, duration, FillBehavior.HoldEnd)
        {
        }

        public DoubleAnimation(double fromValue, double toValue, Duration duration, FillBehavior fillBehavior)
        {
            FromValue = fromValue;
            ToValue = toValue;
            Duration = duration;
            FillBehavior = fillBehavior;
        }

        public double FromValue { get; set; }

        public double ToValue { get; set; }

        /// <summary>Speed at the start, in value units per second; the change then slows to end on ToValue (0: steady).</summary>
        public double ProgressInitialSpeed { get; set; }

        public DoublePropertySetter PropertySetter { get; set; }

        internal override void Apply(double time)
        {
            double p = Progress(time);
            double distance = Math.Abs(ToValue - FromValue);
            if (ProgressInitialSpeed > 0 && distance > 0)
            {
                double speed = Math.Min(ProgressInitialSpeed * Duration.TimeSpan.TotalSeconds / distance, 2);
                p = speed * p + (1 - speed) * p * p;
            }
            PropertySetter?.Set(FromValue + (ToValue - FromValue) * p);
        }
    }

    public class PointFAnimation : Timeline
    {
        public PointF FromValue { get; set; }

        public PointF ToValue { get; set; }

        public PointFProperSetter PropertySetter { get; set; }

        internal override void Apply(double time)
        {
            float p = (float)Progress(time);
            PropertySetter?.Set(new PointF(FromValue.X + (ToValue.X - FromValue.X) * p, FromValue.Y + (ToValue.Y - FromValue.Y) * p));
        }
    }

    /// <summary>Runs its timelines together on a timer; each ends at its end value, then Completed is raised.</summary>
    public class Storyboard : Timeline
    {
        private readonly List<Timeline> children = new List<Timeline>();
        private Timer timer;
        private Stopwatch clock;

        public void AddChild(Timeline child)
        {
            children.Add(child);
        }

        public void Begin()
        {
            timer?.Dispose();
            double rate = FrameRate;
            foreach (Timeline child in children)
            {
                rate = Math.Max(rate, child.FrameRate);
            }
            clock = Stopwatch.StartNew();
            timer = new Timer { Interval = Math.Max(1, (int)(1000 / Math.Max(1, rate))) };
            timer.Tick += (sender, e) => Step();
            foreach (Timeline child in children)
            {
                child.Apply(0);
            }
            timer.Start();
        }

        private void Step()
        {
            double elapsed = clock.Elapsed.TotalMilliseconds;
            bool running = false;
            foreach (Timeline child in children)
            {
                double total = child.Duration.TimeSpan.TotalMilliseconds;
                if (elapsed < total)
                {
                    child.Apply(elapsed / total);
                    running = true;
                }
            }
            if (running)
            {
                return;
            }
            timer.Dispose();
            timer = null;
            foreach (Timeline child in children)
            {
                child.Finish();
            }
            Finish();
        }
    }
}
