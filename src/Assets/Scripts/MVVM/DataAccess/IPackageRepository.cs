using TELTALIA.Models;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IPackageRepository
    {
        event Action<Package, Package> AddedPackageToGroup;
        event Action<Package, Package, Package> PackagesChanged;
        event Action<Package, IEnumerable<SceneInPackage>> UpdatedScenesInPackage;
        void Add(Package package);
        Package GetById(Guid id);
        /// <summary>
        /// Packages have a Guid id and a long uid, each with its own lookup.
        /// </summary>
        Package GetByUid(long uid);
        void Update(Package package);
        void Remove(Package package);

        IEnumerable<Package> GetAll();
        IEnumerable<Package> GetTopPackages();

        Package CloneAsLocalPackage(Package package);
        /// <summary>
        /// One team per package: RemoveTeamFromPackage takes no team to choose from.
        /// </summary>
        Team GetTeamInPackage(Package package);
        void AddTeamToPackage(Package package, Team team);
        void RemoveTeamFromPackage(Package package);
        IEnumerable<Package> GetPackagesInGroup(Package package);
        /// <summary>
        /// Group membership links two packages; GetPackagesInGroup lists the members back.
        /// </summary>
        void AddPackageToGroup(Package group, Package toAdd);
        void RemovePackageFropGroup(Package group, Package toRemove);
        void UpdateSceneInPackage(Package package, IEnumerable<SceneInPackage> scenesInPackage);

        /// <summary>
        /// Get all scenes in pacbeage. Some scenes might be present in other packages.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        IEnumerable<SceneInPackage> GetAllScenesInPackage(Package package);

        /// <summary>
        /// Get only scenes located only in this package.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        IEnumerable<SceneInPackage> GetScenesLocatedOnlyInPackage(Package package);
        /// <summary>
        /// Takes package Guid ids and returns their scenes in one call.
        /// </summary>
        IEnumerable<SceneInPackage> GetAllScenesInPackagesByUids(IEnumerable<Guid> packageIds);

        /// <summary>
        /// Count packages created in the app - dont count dowlodable packages.
        /// </summary>
        /// <returns></returns>
        int GetCreatedPackageCount();
    }
}
