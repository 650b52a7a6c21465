// The program's own pages of the iTunes rebuild steps.
public enum PageKind
{
    MainNavigate = 0,
    DeviceNavigate = 1,
    Start2 = 2,
    MatchCopy = 3,
    CleanUpNavigate = 4,
    Reserved7 = 7,
    Reserved8 = 8,
    Reserved9 = 9
}
