public enum LanguageCode
{
}
