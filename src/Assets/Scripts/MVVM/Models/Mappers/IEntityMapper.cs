/*
 * Generic two-way conversion between an entity type and its queryable counterpart.
 */
namespace TELTALIA.Models.Mappers
{
    public interface IEntityMapper<TEntity, TQueryable>
    {
        TEntity ToEntity(TQueryable queryable);
        TQueryable ToQueryable(TEntity queryable);
    }
}
