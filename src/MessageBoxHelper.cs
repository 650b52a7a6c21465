public class MessageBoxHelper
{
}
