public enum RunModel
{
}
