/// <summary>
/// Seven options numbered 0 to 6; StateTransitionHandler passes the old and new values.
/// </summary>
public enum Option {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6
}
