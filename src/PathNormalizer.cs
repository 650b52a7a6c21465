public class PathNormalizer
{
}
