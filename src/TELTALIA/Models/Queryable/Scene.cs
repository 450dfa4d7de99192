/*
 * Scene row, and the base of SceneBrowse and SceneInPackageBrowse. SceneMapper parses owner from
 * text to an int, flags holds the enum's integer, and the 0/1 columns hold booleans.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Scene
    {
        [PrimaryKey]
        public string id { get; set; }
        public string name { get; set; }
        public string owner { get; set; }
        public string description { get; set; }
        public string keypoints { get; set; }
        public int fitness { get; set; }
        public int technics { get; set; }
        public int tactics { get; set; }
        public int fun { get; set; }
        public int defense { get; set; }
        public int offense { get; set; }
        public int goalie { get; set; }
        public string type { get; set; }
        public int flags { get; set; }
        /// <summary>
        /// SceneMapper.Fill does not read the four file-id columns; ToQueryable copies them from
        /// the existing row so that an update keeps them.
        /// </summary>
        public string preview_id { get; set; }
        public string file_id { get; set; }
        public string audio_comment_id { get; set; }
        public int is_hidden { get; set; }
        public int is_edited { get; set; }
        public string animation_id { get; set; }
        public int organisation_uid { get; set; }
    }
}
