public class ColumnLayouts
{
}
