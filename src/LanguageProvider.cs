public class LanguageProvider
{
}
