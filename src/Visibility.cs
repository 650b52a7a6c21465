/// <summary>
/// Hidden is 0 and Shown is 1, so an unset value reads as Hidden.
/// </summary>
public enum Visibility {
    Hidden,
    Shown
}
