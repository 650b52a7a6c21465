public class StreamHelper
{
}
