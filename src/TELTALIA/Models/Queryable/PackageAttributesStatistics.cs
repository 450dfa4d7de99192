/*
 * Has no PrimaryKey attribute, unlike the table rows, and its mapper reads only the four averages,
 * not id or team_id.
 */
namespace TELTALIA.Models.Queryable
{
    // Row of the view PackageAttributesStatistics.
    public class PackageAttributesStatistics
    {
        public string id { get; set; }
        public string team_id { get; set; }
        public double avarage_technics { get; set; }
        public double avarage_tactics { get; set; }
        public double avarage_fun { get; set; }
        public double avarage_fitness { get; set; }
    }
}
