/*
 * Tag row keyed by its name, with the name of the tag it is a synonym of and three flags held as
 * ints.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Tag2
    {
        [PrimaryKey]
        public string name { get; set; }
        public string synonym_of { get; set; }
        public int can_be_removed { get; set; }
        public int can_be_renamed { get; set; }
        public int visible { get; set; }
    }
}
