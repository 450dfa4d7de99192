/*
 * Copies the four drill-attribute averages from a statistics view row into the entity. It only
 * reads, and the row's id and team_id are not used.
 */
namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class PackageAttributesStatisticsMapper
    {
        public PackageAttributesStatistics ToEntity(Queryable.PackageAttributesStatistics queryable)
        {
            return new PackageAttributesStatistics
            {
                AvarageTechnics = queryable.avarage_technics,
                AvarageTactics = queryable.avarage_tactics,
                AvarageFun = queryable.avarage_fun,
                AvarageFitness = queryable.avarage_fitness
            };
        }
    }
}
