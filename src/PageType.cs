public enum PageType
{
}
