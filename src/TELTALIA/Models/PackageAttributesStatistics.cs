/*
 * Holds the average technics, tactics, fun and fitness of a set of drills and computes them from
 * scene objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Models
{
    /// <summary>
    /// Average attributes of the drills of a package.
    /// </summary>
    public class PackageAttributesStatistics
    {
        public double AvarageTechnics { get; set; }
        public double AvarageTactics { get; set; }
        public double AvarageFun { get; set; }
        public double AvarageFitness { get; set; }

        public static PackageAttributesStatistics CalculateFromScenes(List<Scene> scenes)
        {
            var result = new PackageAttributesStatistics();
            // Enumerable.Average throws on an empty sequence, so an empty list leaves all averages
            // at 0, and a null list throws.
            if (scenes.Count > 0)
            {
                // Integer attributes average to a double; for example, technics values 2 and 3
                // give 2.5.
                result.AvarageTechnics = scenes.Average(x => x.Technics);
                result.AvarageTactics = scenes.Average(x => x.Tactics);
                result.AvarageFun = scenes.Average(x => x.Fun);
                result.AvarageFitness = scenes.Average(x => x.Fitness);
            }
            return result;
        }
    }
}
