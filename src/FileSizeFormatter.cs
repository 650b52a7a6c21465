public class FileSizeFormatter
{
}
