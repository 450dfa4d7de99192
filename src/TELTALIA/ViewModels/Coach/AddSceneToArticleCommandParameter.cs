using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// A scene dropped onto an article of the portal.
    /// </summary>
    public class AddSceneToArticleCommandParameter
    {
        public Scene Scene { get; set; }
        public ArticleItemViewModel ArticleItem { get; set; }
    }
}
