public class DurationParser
{
}
