/// <summary>
/// LanguageSettings.CurrentLanguage 的取值：0 简体中文，1 英语，2 繁体中文。
/// </summary>
public class Language
{
    public const int CHINESE_SIMPLIFIED = 0;
    public const int ENGLISH = 1;
    public const int CHINESE_TRADITIONAL = 2;
}
