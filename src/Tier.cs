/// <summary>
/// Three tiers numbered 0 to 2; Tier0 is the default.
/// </summary>
public enum Tier {
    Tier0,
    Tier1,
    Tier2
}
