public class AppUtil
{
}
