/*
 * Helpers for strings.
 */
using System.Linq;

namespace GALLANIX
{
    public static class StringExtensionMethods
    {
        public static string RemoveWhitespace(this string text)
        {
            // Drops each character that char.IsWhiteSpace accepts, so " a b\n" gives "ab"; null
            // text throws.
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
