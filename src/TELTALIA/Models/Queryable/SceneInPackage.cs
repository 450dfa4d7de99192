/*
 * Link row whose key spans scene, package and position, so a scene can appear more than once in a
 * package.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class SceneInPackage
    {
        [PrimaryKey]
        public string scene_id { get; set; }
        [PrimaryKey]
        public string package_id { get; set; }
        public int minutes { get; set; }
        [PrimaryKey]
        public int inner_order { get; set; }
        public string additional_scene_description { get; set; }
    }
}
