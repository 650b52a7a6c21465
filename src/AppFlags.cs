public class AppFlags
{
}
