/// <summary>
/// Six tab values numbered 0 to 5; Tab0 is the default.
/// </summary>
public enum Tab {
    Tab0,
    Tab1,
    Tab2,
    Tab3,
    Tab4,
    Tab5
}
