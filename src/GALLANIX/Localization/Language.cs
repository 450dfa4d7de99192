/*
 * Pairs a language tag with its display name, as Localizator.GetSupportedLanguages builds them.
 */
namespace GALLANIX.Localization
{
    public class Language
    {
        public LanguageTag Tag { get; private set; }
        public string Name { get; private set; }

        public Language(LanguageTag tag, string name)
        {
            Tag = tag;
            Name = name;
        }
    }
}
