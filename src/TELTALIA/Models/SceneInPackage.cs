using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A drill at its place in a package, with the minutes planned for it.
    /// </summary>
    public class SceneInPackage : Scene
    {
        private int _minutes;

        public int Minutes { get { return _minutes; } set { Set(ref _minutes, value); } }
        /// <summary>Place in the package, from 1.</summary>
        public int Order { get; set; }
        public Guid PackageId { get; set; }
    }
}
