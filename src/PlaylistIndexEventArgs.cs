using System;

/// <summary>
/// Carries the list index of the item whose tags changed.
/// </summary>
public class PlaylistIndexEventArgs : EventArgs
{
    public PlaylistIndexEventArgs(int index)
    {
        Index = index;
    }

    public int Index { get; }
}
