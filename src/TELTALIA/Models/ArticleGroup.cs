using System.Collections.Generic;

namespace TELTALIA.Models
{
    /// <summary>
    /// Articles of an organisation grouped together (Uid 0: the articles in no group).
    /// </summary>
    public class ArticleGroup
    {
        public int Uid { get; set; }
        public string Name { get; set; }
        public List<Article> Articles { get; set; }

        public ArticleGroup()
        {
            Articles = new List<Article>();
        }
    }
}
