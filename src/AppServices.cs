public class AppServices : AppPaths
{
}
