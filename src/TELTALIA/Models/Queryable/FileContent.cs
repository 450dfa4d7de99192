/*
 * Row with a name and additional info text, keyed by the id string.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class FileContent
    {
        [PrimaryKey]
        public string id { get; set; }
        public string name { get; set; }
        public string additional_info { get; set; }
    }
}
