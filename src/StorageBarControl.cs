/*
 * A skinned horizontal bar split into weighted segments. Every change to the SegmentCollection,
 * and each weight change on a Segment, calls LayoutSegments, which gives each segment a width
 * proportional to its share of the total weight and then repaints. Painting clips skin state i+1
 * to segment i. Unless FillWhole is set, it draws skin state 0 over the unused right part; with
 * FillWhole, state 0 is drawn under the whole control first. Mouse moves raise a hot-changed event
 * when the segment under the pointer changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Engine;
using WUL.Forms;

[Designer("WUL.Ctrls.Design.DefaultGControlDesigner, WUL.Ctrls.Design"), ToolboxItem(true)]
public class StorageBarControl : GControl, ISkinControl
{
	public delegate void SegmentChangedHandler(object sender, Segment segment);

	public class Segment
	{
		private StorageBarControl owner;

		private double weight;

		/// <summary>
		/// Written only by LayoutSegments. Each rectangle starts where the previous one ends,
		/// beginning at x 0, and spans the full control height. Painting and hit testing read it.
		/// </summary>
		internal Rectangle bounds;

		private string label;

		private object tag;

		internal Segment(StorageBarControl owner, string label, float weight)
		{
			this.owner = owner;
			SetLabel(label);
			this.weight = weight;
		}

		public string GetLabel()
		{
			return label;
		}

		public void SetLabel(string value)
		{
			label = value;
		}

		public double GetWeight()
		{
			return weight;
		}

		/// <summary>
		/// Any weight change lays out the whole bar again, because every width depends on the
		/// total.
		/// </summary>
		public void SetWeight(double value)
		{
			weight = value;
			owner.LayoutSegments();
		}

		public object GetTag()
		{
			return tag;
		}

		public void SetTag(object value)
		{
			tag = value;
		}
	}

	public class SegmentCollection : ICollection
	{
		private StorageBarControl owner;

		private ArrayList items;

		internal SegmentCollection(StorageBarControl owner)
		{
			this.owner = owner;
			items = new ArrayList();
		}

		public void Clear()
		{
			items.Clear();
			owner.LayoutSegments();
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public Segment this[int index]
		{
			get
			{
				return (Segment)items[index];
			}
		}

		/// <summary>
		/// Each mutation lays the bar out again. The weight arrives as a float but is stored as a
		/// double.
		/// </summary>
		public void Add(string label, float weight)
		{
			Segment segment = new Segment(owner, label, weight);
			items.Add(segment);
			owner.LayoutSegments();
		}

		/// <summary>
		/// ArrayList throws ArgumentOutOfRangeException when index is negative or greater than
		/// Count.
		/// </summary>
		public void Insert(int index, string label, float weight)
		{
			Segment segment = new Segment(owner, label, weight);
			items.Insert(index, segment);
			owner.LayoutSegments();
		}

		/// <summary>
		/// A segment that is not in the list is ignored, but layout still runs.
		/// </summary>
		public void Remove(Segment segment)
		{
			items.Remove(segment);
			owner.LayoutSegments();
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
			owner.LayoutSegments();
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return items.IsSynchronized;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return items.SyncRoot;
			}
		}
	}

	public const string DefaultSkinName = "StorageBar";

	private static readonly object HotChangedEventKey = new object();

	/// <summary>
	/// Means no hot segment has been tracked yet, both initially and after the mouse leaves, so the
	/// next move always differs and raises the event.
	/// </summary>
	private static readonly int UnknownIndex = -1;

	/// <summary>
	/// Means the pointer was over no segment; the event then reported null.
	/// </summary>
	private static readonly int NoSegmentIndex = -2;

	private GControlSkinHelper skinHelper;

	/// <summary>
	/// Floor for the layout denominator. With the default of 100 and weights 30 and 20, the
	/// segments fill 30% and 20% of the bar and half stays unused. Once the weights sum past 100,
	/// they fill the bar.
	/// </summary>
	private double minimumTotalWeight;

	private SegmentCollection segments;

	private bool fillWhole;

	private int hotIndex;

	public StorageBarControl()
	{
		segments = new SegmentCollection(this);
		skinHelper = new GControlSkinHelper(this, DefaultSkinName);
		minimumTotalWeight = 100d;
		hotIndex = UnknownIndex;
		TabStop = false;
	}

	public SegmentCollection GetSegments()
	{
		return segments;
	}

	public string GetSkinName()
	{
		return skinHelper.SkinName;
	}

	public void SetSkinName(string skinName)
	{
		skinHelper.SkinName = skinName;
		Invalidate();
	}

	protected override Size DefaultSize
	{
		get
		{
			return new Size(100, 23);
		}
	}

	public double GetTotalWeight()
	{
		double total = 0d;
		foreach (Segment segment in GetSegments())
		{
			total += segment.GetWeight();
		}
		// Raising a small total to the minimum leaves unused space on the right rather than
		// stretching the segments.
		return Math.Max(total, minimumTotalWeight);
	}

	public void SetMinimumTotalWeight(double value)
	{
		minimumTotalWeight = value;
		LayoutSegments();
	}

	public bool IsFillWhole()
	{
		return fillWhole;
	}

	/// <summary>
	/// Only repaints; bounds do not depend on this flag, so no layout is needed.
	/// </summary>
	public void SetFillWhole(bool value)
	{
		if (value != fillWhole)
		{
			fillWhole = value;
			Invalidate();
		}
	}

	void ISkinControl.OnSkinChanged()
	{
		skinHelper.ClearCache();
		Invalidate();
	}

	/// <summary>
	/// Example: Width 200, weights 30 and 20, total 100 gives widths 60 and 40, with bounds from 0
	/// to 60 and from 60 to 100.
	/// </summary>
	private void LayoutSegments()
	{
		int left = 0;
		double total = GetTotalWeight();
		for (int i = 0; i < GetSegments().Count; i++)
		{
			Segment segment = GetSegments()[i];
			// Each width is rounded on its own, so the sum can differ from the unrounded share by
			// a pixel or so.
			int width = (int)Math.Round(segment.GetWeight() / total * Width);
			segment.bounds = new Rectangle(left, 0, width, Height);
			left += width;
		}
		Invalidate();
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		// Widths scale with Width, so the bounds must be recomputed.
		LayoutSegments();
	}

	protected override void OnSkinPaint(SkinPaintEventArgs e)
	{
		if (fillWhole)
		{
			SkinItemState background = skinHelper.LoadSkinState(0);
			if (background != null)
			{
				background.Draw(e.WinGraphics, ClientRectangle);
			}
		}
		for (int i = 0; i < GetSegments().Count; i++)
		{
			SkinItemState state = skinHelper.LoadSkinState(i + 1);
			if (state == null)
			{
				continue;
			}
			e.DC.SaveHdc();
			try
			{
				e.DC.IntersectClip(GetSegments()[i].bounds);
				// The state image is drawn across the whole client area, but the clip leaves only
				// this segment's slice visible.
				state.Draw(e.WinGraphics, ClientRectangle);
			}
			finally
			{
				// Restoring in finally keeps one segment's clip from shrinking the next segment's
				// drawing.
				e.DC.RestoreHdc();
			}
		}
		if (fillWhole)
		{
			return;
		}
		// Segments are laid out contiguously from 0, so the last segment's right edge marks the
		// end of the used part. With no segments it is 0, and the whole bar counts as rest.
		int usedRight = GetSegments().Count > 0 ? GetSegments()[GetSegments().Count - 1].bounds.Right : 0;
		if (usedRight < Width)
		{
			SkinItemState rest = skinHelper.LoadSkinState(0);
			if (rest != null)
			{
				Rectangle restBounds = new Rectangle(usedRight, 0, Width - usedRight, Height);
				e.DC.SaveHdc();
				try
				{
					e.DC.IntersectClip(restBounds);
					rest.Draw(e.WinGraphics, ClientRectangle);
				}
				finally
				{
					e.DC.RestoreHdc();
				}
			}
		}
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		SegmentChangedHandler handler = (SegmentChangedHandler)Events[HotChangedEventKey];
		// Hit testing is skipped while no handler is attached or Hot is false.
		if (handler == null || !Hot)
		{
			return;
		}
		int index = NoSegmentIndex;
		// The first segment whose bounds contain the pointer wins.
		for (int i = 0; i < GetSegments().Count; i++)
		{
			if (GetSegments()[i].bounds.Contains(e.Location))
			{
				index = i;
				break;
			}
		}
		if (index != hotIndex)
		{
			hotIndex = index;
			handler(this, index == NoSegmentIndex ? null : GetSegments()[hotIndex]);
		}
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		// Resets tracking without raising the event, so the next move reports again.
		hotIndex = UnknownIndex;
		base.OnMouseLeave(e);
	}

	public void AddHotChangedHandler(SegmentChangedHandler handler)
	{
		Events.AddHandler(HotChangedEventKey, handler);
	}

	public void RemoveHotChangedHandler(SegmentChangedHandler handler)
	{
		Events.RemoveHandler(HotChangedEventKey, handler);
	}
}
