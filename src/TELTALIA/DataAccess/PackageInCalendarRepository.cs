using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Packages on calendar days. A package put on a day is a copy of the package (its drills in order) with a copy of
    /// the team, so the day keeps the lineup it had.
    /// </summary>
    public class PackageInCalendarRepository : IPackageInCalendarRepository
    {
        private SynchronizationService _syncService;
        private IPackageRepository _packageRepository;
        private ITeamRepository _teamRepository;

        public PackageInCalendarRepository(SynchronizationService syncService, IPackageRepository packageRepository, ITeamRepository teamRepository)
        {
            _syncService = syncService;
            _packageRepository = packageRepository;
            _teamRepository = teamRepository;
        }

        public PackageInCalendar AddFromExistingPackage(Package package, DateTime date, Team team)
        {
            var copy = _syncService.Query<Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = package.Id.ToString() }).First();
            copy.id = Guid.NewGuid().ToString();
            copy.group_id = null;
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                copy.team_id = _teamRepository.Clone(team).Id.ToString();
                _syncService.Insert(copy);
                var scenesInPackage = _syncService.Query<Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @package_id ORDER BY inner_order",
                    new { package_id = package.Id.ToString() });
                scenesInPackage.ForEach(x => x.package_id = copy.id);
                _syncService.InsertMany(scenesInPackage);
                _syncService.Insert(new Queryable.PackageInCalendar { id = copy.id, date = date });
            });
            return GetById(new Guid(copy.id));
        }

        /// <summary>
        /// Saves the date of the package.
        /// </summary>
        public void Update(PackageInCalendar packageInCalendar)
        {
            _syncService.Update(new Queryable.PackageInCalendar { id = packageInCalendar.Id.ToString(), date = packageInCalendar.Date });
        }

        /// <summary>
        /// Removes the package (with its calendar entry and drill links) and its copy of the team.
        /// </summary>
        public void Remove(PackageInCalendar packageInCalendar)
        {
            var team = _packageRepository.GetTeamInPackage(packageInCalendar);
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                _packageRepository.Remove(packageInCalendar);
                if (team != null && team.Id != packageInCalendar.OriginalteamId)
                {
                    _teamRepository.Remove(team);
                }
            });
        }

        public PackageInCalendar GetById(Guid id)
        {
            return query("SELECT * FROM PackageInCalendarBrowse WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        /// <summary>
        /// The packages of the (roster) team from fromDate to toDate (both included).
        /// </summary>
        public List<PackageInCalendar> GetBetwen(DateTime fromDate, DateTime toDate, Team team)
        {
            return query("SELECT * FROM PackageInCalendarBrowse WHERE date >= @fromDate AND date <= @toDate AND original_team_id = @team_id",
                new { fromDate = fromDate, toDate = toDate, team_id = team.Id.ToString() });
        }

        private List<PackageInCalendar> query(string sql, object parameters)
        {
            return _syncService.Query<Queryable.PackageInCalendarBrowse>(sql, parameters).Select(x =>
            {
                var result = PackageMapper.Fill(new PackageInCalendar(), x);
                result.Date = x.date;
                result.OriginalteamId = new Guid(x.original_team_id);
                return result;
            }).ToList();
        }
    }
}
