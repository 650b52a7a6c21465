/// <summary>
/// A command of the web pages' navigate bar (home, back, forward, refresh, search, download), passed to ModeChangedHandler.
/// </summary>
public enum NavigateCommand {
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}
