using System;
using System.Text.RegularExpressions;

namespace TELTALIA.Models.Mappers
{
    /// <summary>
    /// Enum values as stored in the database and in archives: upper-case words joined by '_' (InvalidEmail: INVALID_EMAIL).
    /// </summary>
    public static class EnumMapper
    {
        public static string ToDbValue(Enum value)
        {
            return Regex.Replace(value.ToString(), "(?<=[a-z0-9])([A-Z])", "_$1").ToUpperInvariant();
        }

        public static T FromDbValue<T>(string value, T defaultValue) where T : struct
        {
            T result;
            return value != null && Enum.TryParse(value.Replace("_", ""), true, out result) ? result : defaultValue;
        }
    }
}
