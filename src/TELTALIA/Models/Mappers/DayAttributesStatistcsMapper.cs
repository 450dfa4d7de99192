/*
 * Copies a day-statistics row into its entity field by field, without conversion; there is no
 * mapping back to a row.
 */
namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class DayAttributesStatistcsMapper
    {
        public DayAttributesStatistics ToEntity(Queryable.DayAttributesStatistics queryable)
        {
            return new DayAttributesStatistics
            {
                Date = queryable.date,
                AvarageTechnics = queryable.avarage_technics,
                AvarageTactics = queryable.avarage_tactics,
                AvarageFun = queryable.avarage_fun,
                AvarageFitness = queryable.avarage_fitness
            };
        }
    }
}
