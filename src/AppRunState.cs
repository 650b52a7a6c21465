// The program's own run states, kept so the next start can tell whether the last run ended well.
public enum AppRunState
{
    Common,
    WAFStarted,
    Exited
}
