/*
 * A list-view sub-item that, when clicked inside a GPhotoItem, asks that item to begin editing at
 * this sub-item's index, seeded with its current text.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
	public class TextEditCustomListViewSubItem : GCustomListViewSubItem
	{
		public TextEditCustomListViewSubItem()
			: base()
		{

		}
		
		protected override void OnMouseDownHandler(HandledMouseEventArgs handledMouseEventArgs_0)
		{
			base.OnMouseDownHandler(handledMouseEventArgs_0);
		}

		protected override void OnClick(EventArgs eventArgs_0)
		{
			base.OnClick(eventArgs_0);
			if (Parent != null && Parent is GPhotoItem)
			{
				GPhotoItem item  = Parent as GPhotoItem;
				// The position among the parent's sub-items selects which field is edited.
				int index = item.SubItems.IndexOf(this);
				item.BeginEdit(index,this.Text);
			}
		}
	}
}
