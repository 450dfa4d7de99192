using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A package offered in the drill store or an organisation's portal.
    /// </summary>
    public class Article
    {
        /// <summary>Same as the id of the article's package: made from the uid.</summary>
        public Guid Id { get { return Mappers.UidMapping.UidToId(Uid); } }
        public long Uid { get; set; }
        public int OrganisationUid { get; set; }
        public int? GroupId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ThumbnailUrl { get; set; }
        public string[] PreviewUrl { get; set; }
        public string[] Levels { get; set; }
        public int AnimationCount { get; set; }
        public int PictureCount { get; set; }
        public int VideoCount { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool Bought { get; set; }
        public float Price { get; set; }
        public bool ProductionReady { get; set; }
        public string FastSpringUrl { get; set; }
        public string GoogleId { get; set; }
        public string AppleId { get; set; }
        public Author Author { get; set; }
    }
}
