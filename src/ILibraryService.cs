/*
 * Contract that returns Playlist2, ItunesTrack, AlbumSyncItem and ArtistSyncItem objects. Four
 * parameterless calls come first: Open, Close, Refresh and Save. Thirteen SpecialName getters
 * follow, each returning one Playlist2. The remaining members look items up or list them by ulong
 * id, int index, name, kind, tag or OperatorState.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public interface ILibraryService {
    void Open();
    void Close();
    void Refresh();
    void Save();

    [SpecialName]
    Playlist2 GetRoot();
    [SpecialName]
    Playlist2 GetCurrent();
    [SpecialName]
    Playlist2 GetSelected();
    [SpecialName]
    Playlist2 GetDefault();
    [SpecialName]
    Playlist2 GetPrimary();
    [SpecialName]
    Playlist2 GetSecondary();
    [SpecialName]
    Playlist2 GetTertiary();
    [SpecialName]
    Playlist2 GetQuaternary();
    [SpecialName]
    Playlist2 GetQuinary();
    [SpecialName]
    Playlist2 GetSenary();
    [SpecialName]
    Playlist2 GetSeptenary();
    [SpecialName]
    Playlist2 GetOctonary();
    [SpecialName]
    Playlist2 GetNonary();

    /// <summary>
    /// Attach returns a Playlist2, while Detach returns nothing.
    /// </summary>
    Playlist2 Attach(Playlist2 playlist);
    void Detach(Playlist2 playlist);

    /// <summary>
    /// Contains, FindById and ListChildren all take the same ulong id key type.
    /// </summary>
    bool Contains(ulong id);

    Playlist2 FindById(ulong id);

    List<Playlist2> ListAll();

    List<Playlist2> ListByState(NewTunesGo.OperatorState operatorState);

    int IndexOf(ItunesTrack track);

    void Remove(ItunesTrack track);

    bool HasIndex(int index);

    ItunesTrack GetAt(int index);

    List<ItunesTrack> ListChildren(ulong id);

    List<ItunesTrack> ListRoots();

    List<ItunesTrack> ListEntriesByState(NewTunesGo.OperatorState operatorState);

    Playlist2 GetByIndex(int index);

    Playlist2 GetByName(string name);

    List<AlbumSyncItem> ListGroups();

    /// <summary>
    /// FindGroup narrows by name and kind; the ListByName variants add kind, and then tag.
    /// </summary>
    AlbumSyncItem FindGroup(string name, string kind);

    List<ItunesTrack> ListByName(string name);

    List<ItunesTrack> ListByNameAndKind(string name, string kind);

    List<ItunesTrack> ListByNameKindAndTag(string name, string kind, string tag);

    /// <summary>
    /// CountInGroup and CountOfType return an int for an AlbumSyncItem and an ArtistSyncItem
    /// respectively.
    /// </summary>
    int CountInGroup(AlbumSyncItem album);

    List<ArtistSyncItem> ListTypes();

    int CountOfType(ArtistSyncItem artist);
}
