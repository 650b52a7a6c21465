public class MediaExtensions
{
}
