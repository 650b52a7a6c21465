public class DpiScaler
{
}
