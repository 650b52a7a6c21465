// The program's own logging: the level a log line is written at.
namespace ZALRELIN.Common
{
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
