// The program's own list layouts: the columns that a track list shows for each kind of content
// (cell type and field) and the widths at 96 DPI of the columns after the first (which keeps its
// own width).
using System;
using System.Collections.Generic;

public static class ColumnLayouts
{
    private const string CheckCell = "CheckBoxCustomListViewSubItem";
    private const string SearchCell = "ButtonTextCustomListViewSubItem";
    private const string TextCell = "GCustomListViewSubItem";

    public static readonly int[] MusicWidths = { 240, 70, 150, 150, 100 };
    public static readonly int[] MovieWidths = { 280, 70, 100, 100 };
    public static readonly int[] TvShowWidths = { 280, 70, 100, 100 };
    public static readonly int[] MusicFileWidths = { 240, 70, 150, 150, 100 };
    public static readonly int[] PodcastWidths = { 260, 70, 150, 120 };
    public static readonly int[] ITunesUWidths = { 260, 70, 150, 120 };
    public static readonly int[] AudiobookWidths = { 260, 70, 150, 150 };
    public static readonly int[] RecordingWidths = { 260, 70, 100, 120 };
    public static readonly int[] ReadOnlyListWidths = { 70, 150, 150 };

    /// <summary>
    /// The columns for a kind of content, by position: the cell type and the field it shows.
    /// </summary>
    public static Dictionary<int, KeyValuePair<string, string>> smethod_0(Enum kind)
    {
        string name = kind == null ? string.Empty : kind is CategoryKind ? CategoryKinds.Name((CategoryKind)kind) : kind.ToString();
        if (name == "ReadOnlyList")
        {
            return Columns(null, TextCell, "Name", "Time", "Artist", "Album");
        }
        if (name.StartsWith("Movie") || name.StartsWith("TvShow") || name.StartsWith("HomeVideo"))
        {
            return Columns(CheckCell, SearchCell, "Name", "Time", "Size", "Format");
        }
        if (name.StartsWith("Podcast") || name.StartsWith("ITunesU"))
        {
            return Columns(CheckCell, SearchCell, "Name", "Time", "Provider", "Date Added");
        }
        if (name.StartsWith("Audiobook") || name.StartsWith("Books"))
        {
            return Columns(CheckCell, SearchCell, "Name", "Time", "Author", "Narrator");
        }
        if (name.StartsWith("Recording"))
        {
            return Columns(CheckCell, SearchCell, "Name", "Time", "Size", "Date Added");
        }
        if (name == "const_17")
        {
            return Columns(CheckCell, SearchCell, "Name", "Time", "Artist", "Album", "Size");
        }
        return Columns(CheckCell, SearchCell, "Name", "Time", "Artist", "Album", "Genre");
    }

    private static Dictionary<int, KeyValuePair<string, string>> Columns(string checkCell, string nameCell, string nameField, params string[] fields)
    {
        Dictionary<int, KeyValuePair<string, string>> columns = new Dictionary<int, KeyValuePair<string, string>>();
        if (checkCell != null)
        {
            columns.Add(columns.Count, new KeyValuePair<string, string>(checkCell, "IsSelected"));
        }
        columns.Add(columns.Count, new KeyValuePair<string, string>(nameCell, nameField));
        foreach (string field in fields)
        {
            columns.Add(columns.Count, new KeyValuePair<string, string>(TextCell, field));
        }
        return columns;
    }
}
