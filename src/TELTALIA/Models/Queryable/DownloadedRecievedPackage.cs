/*
 * Row linking an id to a directory path, keyed by id.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class DownloadedRecievedPackage
    {
        [PrimaryKey]
        public string id { get; set; }
        public string directory_path { get; set; }
    }
}
