/*
 * Stores packages through the synchronization service, including each package's team link, its
 * place in group nesting and its ordered scene memberships, and maps between domain
 * `Package`/`SceneInPackage` objects and their queryable row types. Ids are stored as Guid
 * strings, and a package that arrives with a server `Uid` gets an id derived from it, so the same
 * server package always maps to the same row. The browsing queries leave out any package that has
 * a `PackageInCalendar` row with the same id. Add, Update, Remove and the team methods raise
 * `PackagesChanged` with the affected package in the inserted, updated or deleted slot. A
 * completed synchronization raises the same event with all three slots null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using TELTALIA.Models.Serialization;
using Mono.Data.Sqlite;
using SqliteExtensions.Synchronization;
using SqliteExtensions.Utilities;

namespace TELTALIA.DataAccess
{
    public class PackageRepository : IPackageRepository
    {
        private SynchronizationService _syncService;
        private ITeamRepository _teamRepository;
        private PackageMapper _packageMapper;
        private SceneInPackageMapper _sceneInPackageMapper;
        private SceneInPackageBrowseMapper _sceneInPackageBrowseMapper;

        public event Action<Package, Package> AddedPackageToGroup;
        /// <summary>
        /// Arguments are (inserted, updated, deleted); at most one is set by the methods below, and
        /// all three are null after a synchronization.
        /// </summary>
        public event Action<Package, Package, Package> PackagesChanged;
        public event Action<Package, IEnumerable<SceneInPackage>> UpdatedScenesInPackage;

        public PackageRepository(SynchronizationService syncService, ITeamRepository teamRepository)
        {
            _syncService = syncService;
            _teamRepository = teamRepository;

            _packageMapper = new PackageMapper();
            _sceneInPackageMapper = new SceneInPackageMapper();
            _sceneInPackageBrowseMapper = new SceneInPackageBrowseMapper();
            // The sync results are not inspected, so all-null arguments tell subscribers that any
            // package may have changed.
            _syncService.SynchronizationCompleted += results => raisePackagesChanged(null, null, null); // what the sync wrote
        }

        public void Add(Package package)
        {
            // A nonzero `Uid` yields a deterministic id through `UidToId`, which `GetByUid` relies
            // on to find the row again; local packages get a fresh random Guid instead.
            if(package.Uid != 0)
            {
                package.Id = PackageMapper.UidToId(package.Uid);
            }
            else
            {
               package.Id = Guid.NewGuid();
            }
            
            _syncService.Insert(_packageMapper.ToQueryable(package));
            raisePackagesChanged(package, null, null);
        }

        public Package GetById(Guid id)
        {
            // `First` throws when no row has this id, whereas `GetByUid` returns null in that
            // case.
            return _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = id.ToString()}).
                Select(x => { return _packageMapper.ToEntity(x); }).
                First(); ;
        }

        public void Update(Package package)
        {
            // `First` throws if the package was never stored; the stored row is read only to carry
            // its `team_id` over.
            var existingPackage = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", 
                new {id = package.Id.ToString() })
                .First();

           // The stored team is copied over the mapped value, so Update never changes the team;
           // team changes go through `AddTeamToPackage` and `RemoveTeamFromPackage` only.
           var modifiedPackage = _packageMapper.ToQueryable(package);

            //maintain foreign keys
            modifiedPackage.team_id = existingPackage.team_id;

            _syncService.Update(modifiedPackage);
            raisePackagesChanged(null, package, null);
        }

        public void Remove(Package package)
        {
            // The steps run in the delegate passed here; the package row is deleted last, after
            // the rows that point to it are removed or detached.
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                var queryablePackage = _packageMapper.ToQueryable(package);

                // A calendar copy shares the package's id, so it is found by `id`, not by a
                // separate foreign key.
                var packageInCalendar = _syncService.Query<Models.Queryable.PackageInCalendar>(
                    "SELECT * FROM PackageInCalendar WHERE id = @id", 
                    new { id = queryablePackage.id }).
                    FirstOrDefault();

                if (packageInCalendar != null)
                {
                    _syncService.Delete(packageInCalendar);
                }

                //no can do foreign key on Self reference
                var nestedPackages = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE group_id = @group_id",
                    new { group_id = queryablePackage.id });
                // Child packages are detached rather than deleted; with `group_id` null they show
                // up in `GetTopPackages` afterwards.
                foreach (var nestedPackage in nestedPackages)
                {
                    nestedPackage.group_id = null;
                }
                _syncService.UpdateMany(nestedPackages);

                // Scene link rows are deleted, but the scenes themselves are untouched.
                var scenesInPackage = _syncService.Query<Models.Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @package_id",
                    new { package_id = queryablePackage.id });
                _syncService.DeleteMany(scenesInPackage);

                _syncService.Delete(queryablePackage);
            });
                        
            // Raised only after the delegate has returned, carrying the caller's object as the
            // deleted package.
            raisePackagesChanged(null, null, package);
        }

        public IEnumerable<Package> GetAll()
        {
            // The LEFT JOIN with `pic.id IS NULL` keeps only packages that have no calendar copy;
            // mapping to entities is deferred until the result is enumerated.
            return _syncService.Query<Models.Queryable.Package>(@"
                SELECT p.* FROM Package p 
                LEFT JOIN PackageInCalendar pic ON pic.id = p.id
                WHERE pic.id IS NULL")
                .Select(x => { return _packageMapper.ToEntity(x); });
        }

        public int GetCreatedPackageCount()
        {
            // Counts only packages of type 'SINGLE' that are not calendar copies; COUNT always
            // yields exactly one row, so `First` cannot fail here.
            return _syncService.Query<PrimitiveQueryable<int>>(@"
                SELECT COUNT(*) as value FROM Package p 
                LEFT JOIN PackageInCalendar pic ON pic.id = p.id
                WHERE pic.id IS NULL and package_type = 'SINGLE'").First().value;
        }

        public IEnumerable<Package> GetTopPackages()
        {
            // Top packages are those with no parent group and no calendar copy.
            return _syncService.Query<Models.Queryable.Package>(@"
                SELECT p.* FROM Package p
                LEFT JOIN PackageInCalendar pic ON pic.id = p.id
                WHERE group_id IS NULL AND pic.id IS NULL")
                .Select(x => { return _packageMapper.ToEntity(x); });
        }

        public Package GetByUid(long uid)
        {
            // The `Uid` is converted the same way `Add` converts it; returns null when no such
            // package is stored.
            return _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id",
                new { id = PackageMapper.UidToId(uid).ToString() })
                .Select(x => { return _packageMapper.ToEntity(x); })
                .FirstOrDefault();
        }

        public Team GetTeamInPackage(Package package)
        {
            // Returns null both for a package not in the database and for one without a team.
            var queryablePackage = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id =  @id", new { id = package.Id.ToString() })
                .FirstOrDefault();

            if (queryablePackage == null)
            {
                return null;
            }

            if (queryablePackage.team_id == null)
            {
                return null;
            }

            // `team_id` holds the team's Guid as a string.
            return _teamRepository.GetById(new Guid(queryablePackage.team_id));
        }

        public void AddTeamToPackage(Package package, Team team)
        {
            // `Guid.Empty` means `Add` has not yet assigned an id.
            if (package.Id == Guid.Empty)
            {
                throw new InvalidOperationException("The package must be saved before it can be used in this scope");
            }
            if (team.Id == Guid.Empty)
            {
                throw new InvalidOperationException("The team must be saved before it can be added to a package");
            }

            var queryablePackage = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = package.Id.ToString() })
                .First();

            // A package holds at most one team; this overwrites any previous one.
            queryablePackage.team_id = team.Id.ToString();

            _syncService.Update(queryablePackage);
            raisePackagesChanged(null, package, null);
        }

                       
        public void RemoveTeamFromPackage(Package package)
        {
            var queryablePackage = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = package.Id.ToString() })
                .First();

            queryablePackage.team_id = null;

            _syncService.Update(queryablePackage);
            raisePackagesChanged(null, package, null);
        }

        public void UpdateSceneInPackage(Package package, IEnumerable<SceneInPackage> scenesInPackage)
        {
            // The list holds the caller's objects, so the `Order` values assigned below are set on
            // them too.
            var scenesInPackageList = new List<SceneInPackage>(scenesInPackage);

           for (int i = 0; i < scenesInPackageList.Count; i++)
           { 
                // Order is 1-based by position, e.g. three scenes get 1, 2 and 3. If a later item
                // has a foreign `PackageId`, earlier items have already been renumbered, but
                // nothing has been written to the database.
                scenesInPackageList[i].Order = i + 1;

                if(scenesInPackageList[i].PackageId != package.Id)
                {
                    throw new ArgumentException("These scene is contained in another packge");
                }
            }

            // Membership is replaced wholesale: every existing link row for the package is
            // deleted, then the given list is inserted.
            var queryableScenesInPackage = _syncService.Query<Models.Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @package_id",
                new { package_id = package.Id.ToString() });
            _syncService.DeleteMany(queryableScenesInPackage);

            _syncService.InsertMany(scenesInPackage.Select(x => { return _sceneInPackageMapper.ToQueryable(x); }).ToList());

            if (UpdatedScenesInPackage != null)
            {
                UpdatedScenesInPackage(package, scenesInPackage);
            }
        }

        /// <summary>
        /// The copy gets a new random id and type Single. Its other columns, including `team_id`
        /// and `group_id`, are taken from the stored row. Its scene links keep their `inner_order`.
        /// </summary>
        public Package CloneAsLocalPackage(Package packageToCopy)
        {
            Package result = null;
            using (var transaction = _syncService.BeginTransaction())
            {
                var packageToCloneQueryable = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = packageToCopy.Id.ToString() }).First();
                // Changing the id on the queried row turns the following Insert into a new row
                // instead of touching the original.
                packageToCloneQueryable.id = Guid.NewGuid().ToString();
                packageToCloneQueryable.package_type = PackageMapper.PackageTypeToString(PackageType.Single);

                _syncService.Insert(packageToCloneQueryable);

                //Clone relationships
                var relationShips = _syncService.Query<Models.Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE package_id = @package_id ORDER BY inner_order", 
                    new { package_id = packageToCopy.Id.ToString() });

                // Each copied link is repointed at the new package id before being inserted.
                relationShips.ForEach(item => item.package_id = packageToCloneQueryable.id);

                _syncService.InsertMany(relationShips);

                
                result = _packageMapper.ToEntity(packageToCloneQueryable);
                transaction.Commit();
            }
            // `result` is null only if an exception escaped before the assignment, in which case
            // nothing is returned.
            return result;
        }

        public IEnumerable<SceneInPackage> GetAllScenesInPackage(Package package)
        {
            // Reads the browse rows ordered by `inner_order`, matching the `Order` numbering
            // written by `UpdateSceneInPackage`.
            return _syncService.Query<Models.Queryable.SceneInPackageBrowse>("SELECT * FROM SceneInPackageBrowse WHERE package_id = @package_id ORDER BY inner_order", 
                new { package_id = package.Id.ToString() })
                .Select(x => { return _sceneInPackageBrowseMapper.ToEntity(x); });
        }
        public IEnumerable<SceneInPackage> GetScenesLocatedOnlyInPackage(Package package)
        {
            // Returns scenes that belong to this package and to no other; a scene linked to both A
            // and B is left out when asking for A.
            return _syncService.Query<Models.Queryable.SceneInPackageBrowse>(@"
                    SELECT sipb.* FROM SceneInPackageBrowse sipb
                    WHERE package_id = @package_id AND 
                    scene_id NOT IN
                    (
	                    SELECT scene_id
	                    FROM SceneInPackage sip
	                    WHERE sip.package_id <> @package_id
                    )",
                 new { package_id = package.Id.ToString() })
                .Select(x => { return _sceneInPackageBrowseMapper.ToEntity(x); });
        }

        public IEnumerable<SceneInPackage> GetAllScenesInPackagesByUids(IEnumerable<Guid> packageIds)
        {
            // Builds a quoted, comma-separated list for the IN clause, e.g. two ids give
            // "'id1','id2'".
            string idCsv = string.Join(",", packageIds.Select(x => "'"+x.ToString()+"'").ToArray());

            // Rows from all the requested packages come back in one sequence sorted by
            // `inner_order` only, so scenes from different packages interleave.
            return _syncService.Query<Models.Queryable.SceneInPackageBrowse>(@"SELECT * FROM SceneInPackageBrowse WHERE package_id IN ("+idCsv+") ORDER BY inner_order")
                .Select(x => { return _sceneInPackageBrowseMapper.ToEntity(x); });
        }

        public IEnumerable<Package> GetPackagesInGroup(Package package)
        {
            // Returns only direct children, and leaves out calendar copies.
            return _syncService.Query<Models.Queryable.Package>(@"
                SELECT p.* FROM Package p
                LEFT JOIN PackageInCalendar pic ON pic.id = p.id
                WHERE group_id= @group_id AND pic.id IS NULL", 
                new { group_id = package.Id.ToString() })
                .Select(x => { return _packageMapper.ToEntity(x); });
        }
        public void AddPackageToGroup(Package group, Package toAdd)
        {
            // Only the types Single and DownlodablePackage are rejected; any other type is
            // accepted as a group.
            if(group.Type == PackageType.Single || group.Type == PackageType.DownlodablePackage)
            {
                throw new InvalidOperationException("The first package argument must have a type Group or DownlodableGroup");
            }

            var queryable = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = toAdd.Id.ToString() })
                .First();
            queryable.group_id = group.Id.ToString();
            _syncService.Update(queryable);

            if (AddedPackageToGroup != null)
            {
                // Raises `AddedPackageToGroup` with the added package first and the group second;
                // `PackagesChanged` is not raised.
                AddedPackageToGroup(toAdd, group);
            }
        }
        /// <summary>
        /// Clears `group_id` without checking that `toRemove` was in this group, and raises no
        /// event.
        /// </summary>
        public void RemovePackageFropGroup(Package group, Package toRemove)
        {
            if (group.Type == PackageType.Single || group.Type == PackageType.DownlodablePackage)
            {
                throw new InvalidOperationException("The first package argument must have a type Group or DownlodableGroup");
            }

            var queryable = _syncService.Query<Models.Queryable.Package>("SELECT * FROM Package WHERE id = @id", new { id = toRemove.Id.ToString() })
                .First();

            queryable.group_id = null;

            _syncService.Update(queryable);
        }

        private void raisePackagesChanged(Package inserted, Package updated, Package deleted)
        {
            // Skips raising when nothing is subscribed, since invoking a null delegate would
            // throw.
            if (PackagesChanged != null)
            {
                PackagesChanged(inserted, updated, deleted);
            }
        }
    }
}
