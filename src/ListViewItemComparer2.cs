/*
 * Orders list items by one column and a sort order. The comparison type comes from the column and
 * the media category. Duration, size and date columns compare numeric or DateTime values kept in
 * the sub-item Tag. Columns 1 and 2 compare the Tag as text. Every other column compares the shown
 * text without regard to case. Equal values always fall back to the items' Index, so ties keep
 * list order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ZALRELIN.Device;

public class ListViewItemComparer2 : IComparer
{
	private int columnIndex;

	private SortOrder sortOrder;

	public ListViewItemComparer2(int column, SortOrder order)
	{
		this.columnIndex = column;
		this.sortOrder = order;
	}

	int IComparer.Compare(object x, object y)
	{
		int num = 0;
		try
		{
			IListItem item = x as IListItem;
			IListItem other = y as IListItem;
			// The category is read only from the second item's media and is used for all three
			// column checks.
			if (!this.IsDurationColumn(this.columnIndex, ((IMediaCategory)other.GetMediaItem()).bl()))
			{
				if (!this.IsSizeColumn(this.columnIndex, ((IMediaCategory)other.GetMediaItem()).bl()))
				{
					if (!this.IsDateColumn(this.columnIndex, ((IMediaCategory)other.GetMediaItem()).bl()))
					{
						// Columns 1 and 2 sort on the Tag's string form rather than the displayed
						// text.
						if (this.columnIndex != 1 && this.columnIndex != 2)
						{
							num = string.Compare(item.SubItems[this.columnIndex].Text, other.SubItems[this.columnIndex].Text, true);
						}
						else
						{
							num = string.Compare(item.SubItems[this.columnIndex].Tag.ToString(), other.SubItems[this.columnIndex].Tag.ToString(), true);
						}
					}
					else
					{
						// A missing Tag counts as DateTime.MinValue, so untagged rows sort first
						// when ascending.
						DateTime tag = DateTime.MinValue;
						if (item.SubItems[this.columnIndex].Tag != null)
						{
							tag = (DateTime)item.SubItems[this.columnIndex].Tag;
						}
						DateTime dateTime = DateTime.MinValue;
						if (other.SubItems[this.columnIndex].Tag != null)
						{
							dateTime = (DateTime)other.SubItems[this.columnIndex].Tag;
						}
						num = tag.CompareTo(dateTime);
					}
				}
				else
				{
					// A missing Tag counts as size 0.
					long size1 = 0L;
					if (item.SubItems[this.columnIndex].Tag != null)
					{
						size1 = (long)item.SubItems[this.columnIndex].Tag;
					}
					long size2 = 0L;
					if (other.SubItems[this.columnIndex].Tag != null)
					{
						size2 = (long)other.SubItems[this.columnIndex].Tag;
					}
					num = size1.CompareTo(size2);
				}
			}
			else
			{
				// A missing Tag counts as duration 0.
				double value1 = 0d;
				if (item.SubItems[this.columnIndex].Tag != null)
				{
					value1 = (double)item.SubItems[this.columnIndex].Tag;
				}
				double value2 = 0d;
				if (other.SubItems[this.columnIndex].Tag != null)
				{
					value2 = (double)other.SubItems[this.columnIndex].Tag;
				}
				num = value1.CompareTo(value2);
			}
			// Ascending keeps the result. Descending negates it, e.g. 3 → -3. In both cases a tie
			// still orders by ascending Index.
			if (this.sortOrder == SortOrder.Ascending)
			{
				if (num == 0)
				{
					num = item.Index.CompareTo(other.Index);
				}
			}
			else if (this.sortOrder == SortOrder.Descending)
			{
				num = (num == 0 ? item.Index.CompareTo(other.Index) : -num);
			}
			else
			{
				// Any other order, such as SortOrder.None, ignores the column and sorts purely by
				// Index.
				num = item.Index.CompareTo(other.Index);
			}
			return num;
		}
		catch (Exception exception)
		{
			// On an exception, such as a failed cast or a missing sub-item, the value num held at
			// that point is returned. That value is 0 if the failure came before any comparison.
			Logger.b("MediaShowPage Compare Except:", exception);
		}
		return num;
	}

	/// <summary>
	/// Returns false for every column and category, so the date branch is not taken.
	/// </summary>
	private bool IsDateColumn(int column, MediaCategoryType mediaCategory)
	{
		return false;
	}

	/// <summary>
	/// The size column is 5 for playlists and 4 for the listed media categories. Other categories
	/// have none.
	/// </summary>
	private bool IsSizeColumn(int column, MediaCategoryType mediaCategory)
	{
		bool flag = false;
		switch (mediaCategory)
		{
			case MediaCategoryType.Playlist:
			case MediaCategoryType.Smart_Playlist:
			{
				if (column == 5)
				{
					flag = true;
				}
				break;
			}
			case MediaCategoryType.Music:
			case MediaCategoryType.Podcast:
			case MediaCategoryType.Video:
			case MediaCategoryType.Audiobook:
			case MediaCategoryType.Audio_Visual:
			{
				if (column == 4)
				{
					flag = true;
				}
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// The duration column sits one to the left of the size column: 4 for playlists and 3 for the
	/// media categories.
	/// </summary>
	private bool IsDurationColumn(int column, MediaCategoryType mediaCategory)
	{
		bool flag = false;
		switch (mediaCategory)
		{
			case MediaCategoryType.Playlist:
			case MediaCategoryType.Smart_Playlist:
			{
				if (column == 4)
				{
					flag = true;
				}
				break;
			}
			case MediaCategoryType.Music:
			case MediaCategoryType.Podcast:
			case MediaCategoryType.Video:
			case MediaCategoryType.Audiobook:
			case MediaCategoryType.Audio_Visual:
			{
				if (column == 3)
				{
					flag = true;
				}
				break;
			}
		}
		return flag;
	}
}
