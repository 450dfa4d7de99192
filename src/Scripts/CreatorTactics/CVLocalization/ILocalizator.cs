/*
 * Declares a lookup returning the translated string for a key.
 */
namespace GALLANIX.Localization
{
    public interface ILocalizator
    {
        string GetTranslationByKey(string key);
    }
}
