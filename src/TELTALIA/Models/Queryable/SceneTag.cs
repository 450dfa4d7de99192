/*
 * Row that links a scene to a tag by the tag's id; the pair of ids is the key.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class SceneTag
    {
        [PrimaryKey]
        public string scene_id { get; set; }
        [PrimaryKey]
        public string tag_id { get; set; }
    }
}
