public enum AppRunState
{
}
