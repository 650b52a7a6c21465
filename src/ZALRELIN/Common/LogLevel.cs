namespace ZALRELIN.Common
{
    // The program's own logging: the level a log line is written at.
    public enum LogLevel
    {
        All,
        Trace,
        Debug,
        Info,
        Local,
        Warn,
        Error,
        IMPROTANT
    }
}
