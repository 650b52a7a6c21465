/*
 * Carries descriptive and playback data for one item as plain settable properties, with no logic
 * linking them.
 */
using System;
using System.Collections.Generic;

public class MediaItem
{
    public string Title { get; set; }

    public string Summary { get; set; }

    public int Rank { get; set; }

    public string Identifier { get; set; }

    /// <summary>
    /// Starts null, so callers must assign a list before adding attributes.
    /// </summary>
    public List<ItemAttribute> Attributes { get; set; }

    public TimeSpan Duration { get; set; }

    public Uri Link { get; set; }

    public Uri AlternateLink { get; set; }

    public string Author { get; set; }

    public string Category { get; set; }

    public string Language { get; set; }

    public Credit Contributor { get; set; }

    public string Copyright { get; set; }

    /// <summary>
    /// Defaults to TimeSpan.Zero, and nothing here keeps it within Duration.
    /// </summary>
    public TimeSpan PlaybackPosition { get; set; }
}
