using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Models
{
    /// <summary>
    /// A main tag with the tags merged into it.
    /// </summary>
    public class TagWithSynonyms
    {
        public Tag2 Tag { get; set; }
        public List<Tag2> Synonyms { get; set; }

        public TagWithSynonyms(Tag2 tag, IEnumerable<Tag2> synonyms)
        {
            Tag = tag;
            Synonyms = synonyms.ToList();
        }

        public IEnumerable<string> GetSynonymsWithMainTag()
        {
            return new[] { Tag.Name }.Concat(Synonyms.Select(x => x.Name));
        }

        /// <summary>
        /// True if one of the tag names is the tag or one of its synonyms.
        /// </summary>
        public bool ContainsAny(IEnumerable<string> tagNames)
        {
            return GetSynonymsWithMainTag().Any(x => tagNames.Contains(x, StringComparer.OrdinalIgnoreCase));
        }
    }
}
