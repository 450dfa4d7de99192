/*
 * Writes the link row that places a scene in a package. The scene's own Id becomes scene_id, and
 * additional_scene_description is left null.
 */
namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class SceneInPackageMapper
    {
        public Queryable.SceneInPackage ToQueryable(SceneInPackage sceneInPackage)
        {
            return new Queryable.SceneInPackage
            {
                scene_id = sceneInPackage.Id.ToString(),
                package_id = sceneInPackage.PackageId.ToString(),
                minutes = sceneInPackage.Minutes,
                inner_order = sceneInPackage.Order
            };
        }
    }
}
