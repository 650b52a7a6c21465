public class AppPaths
{
}
