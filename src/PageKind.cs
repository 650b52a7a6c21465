public enum PageKind
{
}
