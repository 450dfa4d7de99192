/*
 * Builds a scene placed in a package from a browse row: SceneMapper.Fill copies the scene columns,
 * then the package id, minutes and order are added.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class SceneInPackageBrowseMapper
    {
        public SceneInPackage ToEntity(Queryable.SceneInPackageBrowse queryable)
        {
            var result = SceneMapper.Fill(new SceneInPackage(), queryable);
            result.PackageId = new Guid(queryable.package_id);
            result.Minutes = queryable.minutes;
            result.Order = queryable.inner_order;
            return result;
        }
    }
}
