using TELTALIA.Models;

namespace TELTALIA.Utilities
{   
    public interface ISceneUtilities
    {
        /// <summary>
        /// Returns whole string created from the scene.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        string AboutScene(Scene scene);
        /// <summary>
        /// Variants of AboutScene: one with the title, one without levels and tags.
        /// </summary>
        string AboutSceneWithTitle(Scene scene);
        string AboutSceneWithoutLevelsAndTags(Scene scene);

    }
}
