namespace TELTALIA.Models.Queryable
{
    // Row of the view SceneBrowse: a scene with its tag names and level ids, comma separated.
    public class SceneBrowse : Scene
    {
        public string tags { get; set; }
        public string levels { get; set; }
    }
}
