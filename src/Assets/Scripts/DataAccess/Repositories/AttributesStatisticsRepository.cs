/*
 * Reads precomputed attribute statistics per package and per team day through the sync service.
 * Each query returns queryable rows that the mappers created in the constructor turn into model
 * entities. Nothing here writes.
 */
using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using SqliteExtensions.Synchronization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.DataAccess.Repositories
{
    using Queryable = TELTALIA.Models.Queryable;

    public class AttributesStatisticsRepository : IAttributesStatisticsRepository
    {
        private SynchronizationService _syncService;

        private PackageAttributesStatisticsMapper _packageMapper;
        private DayAttributesStatistcsMapper _dayMapper;

        public AttributesStatisticsRepository(SynchronizationService syncService)
        {
             _syncService = syncService;

            _packageMapper = new PackageAttributesStatisticsMapper();
            _dayMapper = new DayAttributesStatistcsMapper();
        }

        public PackageAttributesStatistics GetStatisticsForPackage(Package package)
        {
            // The statistics row shares its id with the package; null when no row exists.
            return _syncService.Query<Queryable.PackageAttributesStatistics>("SELECT * FROM PackageAttributesStatistics WHERE id=@id", new { id = package.Id.ToString() })
                .Select(x => _packageMapper.ToEntity(x)).FirstOrDefault();
        }

        public DayAttributesStatistics GetStatisticsForDay(DateTime day, Team team)
        {
            // The date is bound as given and compared for equality, so it has to match the stored
            // value exactly; if several rows match, the first is returned.
            return _syncService.Query<Queryable.DayAttributesStatistics>("SELECT * FROM DayAttributesStatistics WHERE date=@date AND team_id=@team_id", new { date = day, team_id = team.Id.ToString() })
                .Select(x => _dayMapper.ToEntity(x)).FirstOrDefault();
        }

        public List<DayAttributesStatistics> GetStatisticsBetwenDates(DateTime fromDate, DateTime toDate, Team team)
        {
            // Both bounds are inclusive; an empty list comes back when nothing matches.
            return _syncService.Query<Queryable.DayAttributesStatistics>("SELECT * FROM DayAttributesStatistics WHERE date >= @startDate AND date <= @endDate AND team_id=@team_id", new { startDate = fromDate, endDate=toDate, team_id = team.Id.ToString() })
                .Select(x => _dayMapper.ToEntity(x)).ToList();
        }
    }
}
