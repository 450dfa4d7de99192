/*
 * Article row for SimpleOrm, keyed by the id string. created and last_updated are stored as long
 * integers, price as a double, and levels as a single string.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Article
    {
        [PrimaryKey]
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string thumbnail_url { get; set; }
        public string preview_url { get; set; }
        public string levels { get; set; }
        public int animation_count { get; set; }
        public int picture_count { get; set; }
        public int video_count { get; set; }
        public long created { get; set; }
        public long last_updated { get; set; }
        public int bought { get; set; }
        public double price { get; set; }
        public string package_id { get; set; }
        public int organisation_uid { get; set; }
    }
}
