/*
 * Converts files between entity and row, storing the Guid id as its string form and copying the
 * other fields unchanged.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class FileContentMapper : IEntityMapper<FileContent, Queryable.FileContent>
    {
        public FileContent ToEntity(Queryable.FileContent queryable)
        {
            // new Guid throws FormatException when the stored id isn't a valid Guid string.
            return new FileContent { Id = new Guid(queryable.id), Name = queryable.name, AdditionalInfo = queryable.additional_info };
        }

        public Queryable.FileContent ToQueryable(FileContent file)
        {
            return new Queryable.FileContent { id = file.Id.ToString(), name = file.Name, additional_info = file.AdditionalInfo };
        }
    }
}
