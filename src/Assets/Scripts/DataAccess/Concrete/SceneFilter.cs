using System;
using System.Collections.Generic;
using System.Linq;
using TELTALIA.Models;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// A filter used for getting a certain set of scenes from the repository
    /// </summary>
    public class SceneFilter
    {
        /// <summary>
        /// Gets or sets a value indicating whether hidden scenes are included
        /// </summary>
        /// <value>
        /// True if hidden scenes should be returned.
        /// </value>
        public bool IncludeHidden { get; set; }

        /// <summary>
        /// Contains searched flags
        /// </summary>
        /// <value>
        /// The set of all flags to search the scene by.
        /// </value>
        public HashSet<SceneFlags> Flags { get; private set; }


        /// <summary>
        /// Levels to search the scene by
        /// </summary>
        /// <value>
        /// The levels.
        /// </value>
        public HashSet<Level> Levels { get; private set; }


        public List<HashSet<string>> TagGroups { get; private set; }

        /// <summary>
        /// Scene should have one of the types contained in this set, if the set has no items, then all
        /// scene types are searched
        /// </summary>
        /// <value>
        /// The types.
        /// </value>
        public HashSet<SceneType> Types { get; private set; }

        public String SearchPattern
        { get; set; }


        /// <summary>
        /// The collection properties have private setters and are created here, so they are never
        /// null.
        /// </summary>
        public SceneFilter() : base()
        {
            Flags = new HashSet<SceneFlags>();
            TagGroups = new List<HashSet<string>>();
            // Levels are compared by Id, so two different Level instances with the same Id count
            // only once in the set.
            Levels = new HashSet<Level>(new LevelEqualityComparer());
            Types = new HashSet<SceneType>(); 
        }


        private class LevelEqualityComparer : IEqualityComparer<Level>
        {
            public bool Equals(Level x, Level y)
            {
                return x.Id == y.Id;
            }

            public int GetHashCode(Level obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
