/*
 * Maps received files. ToEntity reads the browse view row, which adds download state and
 * directory. ToQueryable writes the plain table row, which lacks those two columns and takes the
 * active flag from the caller instead.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class RecievedFileMapper
    {
        /// <summary>
        /// Turns a server file id into the entity id; for example, 42 gives
        /// 00000000-0000-0000-0000-00000000002a, and ToEntity reverses this.
        /// </summary>
        public static Guid UidToId(long serverFileId)
        {
            return UidMapping.UidToId(serverFileId);
        }

        public RecievedFile ToEntity(Queryable.RecievedFileBrowse queryable)
        {
            // ServerFileId is derived from the id rather than stored, so it is 0 for a row whose
            // id was not made from a uid.
            var id = new Guid(queryable.id);
            return new RecievedFile
            {
                Id = id,
                ServerFileId = UidMapping.IdToUid(id),
                SentFromEmail = queryable.sent_from_email,
                SentFromId = queryable.sent_from_id,
                Message = queryable.message,
                FileName = queryable.file_name,
                SentDate = queryable.sent_date,
                RecievedDate = queryable.recieved_date,
                ExpirationDate = queryable.expiration_date,
                FileType = EnumMapper.FromDbValue(queryable.file_type, RecievedFileType.Animation),
                SceneId = queryable.scene_id == null ? (Guid?)null : new Guid(queryable.scene_id),
                IsDownloaded = queryable.is_downloaded != 0,
                RelativeDirectoryPath = queryable.directory_path
            };
        }

        /// <summary>
        /// The row of the file; active 0 marks a file deleted from the inbox. The file type is stored in lower case ('package').
        /// </summary>
        public Queryable.RecievedFile ToQueryable(RecievedFile file, int active)
        {
            // The dates are copied as stored longs without conversion, and is_downloaded and
            // directory_path have no column in this row.
            return new Queryable.RecievedFile
            {
                id = file.Id.ToString(),
                sent_from_email = file.SentFromEmail,
                sent_from_id = file.SentFromId,
                message = file.Message,
                file_name = file.FileName,
                sent_date = file.SentDate,
                recieved_date = file.RecievedDate,
                expiration_date = file.ExpirationDate,
                file_type = EnumMapper.ToDbValue(file.FileType).ToLowerInvariant(),
                scene_id = file.SceneId?.ToString(),
                active = active
            };
        }
    }
}
