/*
 * Builds the text shown for a drill from its fields and translated headings.
 * AboutSceneWithoutLevelsAndTags gives description, key points and the minimum players line;
 * AboutScene adds a line of levels and a line of tags; AboutSceneWithTitle puts the upper-case
 * name in front of that. Every heading comes from heading, which translates a key and upper-cases
 * it.
 */
using System.Linq;
using GALLANIX.Localization;
using TELTALIA.Models;

namespace TELTALIA.Utilities
{
    /// <summary>
    /// The text that describes a drill in the lists: description, key points, minimum players (O / D / G, as in the PDF),
    /// then its levels and tags in the user's language.
    /// </summary>
    public class SceneUtilities : ISceneUtilities
    {
        private readonly Localizator _localizator;

        public SceneUtilities(Localizator localizator)
        {
            _localizator = localizator;
        }

        public string AboutScene(Scene scene)
        {
            // Levels are translated by their Name and tags by the tag name itself; an empty list
            // leaves the heading with nothing after it.
            return AboutSceneWithoutLevelsAndTags(scene)
                + "\n\n" + heading("Levels_Text") + string.Join(", ", scene.Levels.Select(x => _localizator.GetTranslation(x.Name)))
                + "\n" + heading("Tags_Text") + string.Join(", ", scene.Tags.Select(x => _localizator.GetTranslation(x)));
        }

        public string AboutSceneWithTitle(Scene scene)
        {
            // Needs a non-null Name, since it is upper-cased here.
            return scene.Name.ToUpper() + "\n\n" + AboutScene(scene);
        }

        public string AboutSceneWithoutLevelsAndTags(Scene scene)
        {
            return scene.Description
                + "\n\n" + heading("PDF_Keypoints_Text") + scene.Keypoints
                + "\n\n" + heading("Min_Number_Of_Players_Text")
                + string.Join(" / ", new[] { "Creator_Objects_Player_ShortOffensive", "Creator_Objects_Player_ShortDefensive", "Creator_Objects_Player_ShortGoalie" }.Select(_localizator.GetTranslationByKey))
                + " - " + scene.Players.Offense + " / " + scene.Players.Defense + " / " + scene.Players.Goalie;
        }

        private string heading(string key)
        {
            // For example a key translated as "Levels" gives "LEVELS: ", so the values follow on
            // the same line.
            return _localizator.GetTranslationByKey(key).ToUpper() + ": ";
        }
    }
}
