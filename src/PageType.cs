// The program's own pages that the command line can open.
public enum PageType
{
    MainNavigatePage,
    PreferencesPage,
    DeviceNavigatePage,
    CleanUpiTunesNavigatePage,
    FeedBackPage,
    AboutPage,
    DiscoverMusicPage,
    RebuildiTunesPage,
    DiscoverPlaylistsPage
}
