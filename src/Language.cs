/// <summary>
/// Six language values numbered 0 to 5; Lang0 is the default.
/// </summary>
public enum Language {
    Lang0,
    Lang1,
    Lang2,
    Lang3,
    Lang4,
    Lang5
}
