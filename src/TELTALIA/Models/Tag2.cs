namespace TELTALIA.Models
{
    /// <summary>
    /// A tag, known by its name. A tag merged into another one (or renamed) is its synonym.
    /// </summary>
    public class Tag2
    {
        public string Name { get; set; }
        /// <summary>Name of the tag this one is a synonym of, null for a main tag.</summary>
        public string SynonymOf { get; set; }
        public bool CanBeRemoved { get; set; }
        public bool CanBeRenamed { get; set; }
        public bool Visible { get; set; }

        public Tag2(string name)
        {
            Name = name;
        }
    }
}
