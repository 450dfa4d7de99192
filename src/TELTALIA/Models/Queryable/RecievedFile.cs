/*
 * Received-file table row: dates are long integers, file_type is in lower case, and active comes
 * from the caller of RecievedFileMapper.ToQueryable. RecievedFileBrowse extends it.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class RecievedFile
    {
        [PrimaryKey]
        public string id { get; set; }
        public string sent_from_email { get; set; }
        public int sent_from_id { get; set; }
        public string message { get; set; }
        public string file_name { get; set; }
        public long sent_date { get; set; }
        public long recieved_date { get; set; }
        public long expiration_date { get; set; }
        public string file_type { get; set; }
        public string scene_id { get; set; }
        public int active { get; set; }
    }
}
