/*
 * Row that links a scene to a tag by the tag's name; scene id and tag name form the key.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class SceneTag2
    {
        [PrimaryKey]
        public string scene_id { get; set; }
        [PrimaryKey]
        public string tag_name { get; set; }
    }
}
