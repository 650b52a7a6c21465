// The program's own UI languages, in the namespace that its callers import them from.
namespace Syromex.CBS
{
    public enum LanguageCode
    {
        English,
        Japanese,
        German,
        French,
        Spanish,
        Italian,
        Portuguese,
        ZH_CN,
        CHT
    }
}
