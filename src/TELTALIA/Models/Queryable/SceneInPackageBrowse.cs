namespace TELTALIA.Models.Queryable
{
    // Row of the view SceneInPackageBrowse: a scene with its place in a package.
    public class SceneInPackageBrowse : Scene
    {
        public string scene_id { get; set; }
        public string package_id { get; set; }
        public int inner_order { get; set; }
        public int minutes { get; set; }
    }
}
