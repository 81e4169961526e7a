/// <summary>
/// Keeps the chosen language in a static field; it starts as ENGLISH, the enum's zero value.
/// </summary>
public static class RN_Language
{
    public enum Language { ENGLISH, TURKISH }

    public static Language language;

    public static bool IsEnglish()
    {
        return language == Language.ENGLISH;
    }

    public static void SetLanguage(Language _language)
    {
        language = _language;
    }
}
