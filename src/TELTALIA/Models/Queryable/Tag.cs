/*
 * Tag row keyed by its id, with a name and two permission flags held as ints.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Tag
    {
        [PrimaryKey]
        public string id { get; set; }
        public string name { get; set; }
        public int can_be_renamed { get; set; }
        public int can_be_removed { get; set; }
    }
}
