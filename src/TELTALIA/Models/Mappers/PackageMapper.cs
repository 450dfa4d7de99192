/*
 * Converts packages between entity and row. Fill is generic so derived package types share the
 * column copying, and the static helpers expose the uid and type conversions to other code.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class PackageMapper : IEntityMapper<Package, Queryable.Package>
    {
        public static Guid UidToId(long uid)
        {
            return UidMapping.UidToId(uid);
        }

        public static string PackageTypeToString(PackageType type)
        {
            return EnumMapper.ToDbValue(type);
        }

        public Package ToEntity(Queryable.Package queryable)
        {
            return Fill(new Package(), queryable);
        }

        /// <summary>
        /// Sets only the row's columns on the given instance and returns it, leaving Team and
        /// ScenesInPackage untouched. Uid is recomputed from the id, so it is 0 unless the id's
        /// first eight bytes are zero.
        /// </summary>
        public static T Fill<T>(T package, Queryable.Package queryable) where T : Package
        {
            package.Id = new Guid(queryable.id);
            package.Uid = UidMapping.IdToUid(package.Id);
            package.GroupId = queryable.group_id == null ? (Guid?)null : new Guid(queryable.group_id);
            package.Name = queryable.name;
            package.Description = queryable.description;
            package.Keypoints = queryable.keypoints;
            package.Type = EnumMapper.FromDbValue(queryable.package_type, PackageType.Single);
            return package;
        }

        public Queryable.Package ToQueryable(Package package)
        {
            // owner and team_id are not set, so they stay null in the returned row.
            return new Queryable.Package
            {
                id = package.Id.ToString(),
                group_id = package.GroupId?.ToString(),
                name = package.Name,
                description = package.Description,
                keypoints = package.Keypoints,
                package_type = PackageTypeToString(package.Type)
            };
        }
    }
}
