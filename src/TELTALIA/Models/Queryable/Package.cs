/*
 * Package row, also the base of PackageInCalendarBrowse; PackageMapper neither reads nor writes
 * its owner and team_id columns.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Package
    {
        [PrimaryKey]
        public string id { get; set; }
        public string group_id { get; set; }
        public string name { get; set; }
        public string owner { get; set; }
        public string description { get; set; }
        public string keypoints { get; set; }
        public string package_type { get; set; }
        public string team_id { get; set; }
    }
}
