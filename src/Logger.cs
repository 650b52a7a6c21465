public class Logger
{
}
