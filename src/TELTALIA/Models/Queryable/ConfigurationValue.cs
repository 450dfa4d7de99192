/*
 * Key/value setting row for SimpleOrm, keyed by the key string.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class ConfigurationValue
    {
        [PrimaryKey]
        public string key { get; set; }
        public string value { get; set; }
    }
}
