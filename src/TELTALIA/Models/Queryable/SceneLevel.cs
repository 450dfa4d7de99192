/*
 * Row that links a scene to a level; the two ids together form its key.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class SceneLevel
    {
        [PrimaryKey]
        public string scene_id { get; set; }
        [PrimaryKey]
        public string level_id { get; set; }
    }
}
