using System.Collections.Generic;
using System.Linq;
using TELTALIA.Models;

namespace TELTALIA.Helpers
{
    public static class PackageHelper
    {
        /// <summary>
        /// The scenes of the package with the scene appended as the last one (10 minutes, like a scene of an imported package).
        /// </summary>
        public static IEnumerable<SceneInPackage> AddSceneToPackage(Scene scene, Package package, IEnumerable<SceneInPackage> scenes)
        {
            var result = scenes.ToList();
            var sceneInPackage = new SceneInPackage();
            sceneInPackage.SetScene(scene);
            sceneInPackage.PackageId = package.Id;
            sceneInPackage.Minutes = 10;
            sceneInPackage.Order = result.Count + 1;
            result.Add(sceneInPackage);
            return result;
        }
    }
}
