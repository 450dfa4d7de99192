using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Models
{
    /// <summary>
    /// Count and planned minutes of the drills of a package.
    /// </summary>
    public class PackageStatistics
    {
        public int NumberOfScenes { get; set; }
        public int TotalMinutes { get; set; }

        public static PackageStatistics CalculateFromScenes(IEnumerable<SceneInPackage> scenes)
        {
            return new PackageStatistics { NumberOfScenes = scenes.Count(), TotalMinutes = scenes.Sum(x => x.Minutes) };
        }
    }
}
