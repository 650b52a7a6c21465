/// <summary>
/// Five search scopes numbered 0 to 4; Scope0 is the default.
/// </summary>
public enum SearchScope {
    Scope0,
    Scope1,
    Scope2,
    Scope3,
    Scope4
}
