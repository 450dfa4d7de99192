/*
 * Keeps file rows in the synchronized FileContent table and the file bytes under the app data
 * folder. Each stored file is named by its id plus the extension of its stored name. Add inserts
 * the row and then moves the source file into place. Remove deletes the row and then the file.
 * GetPath and GetByAdditionalInfo read rows through the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Files kept in {app data}/files as {id}{extension of the name}. The FileContent rows are synchronized; the
    /// file storage providers upload and download the files themselves.
    /// </summary>
    public class FileContentRepository : IFileContentRepository
    {
        private SynchronizationService _syncService;
        private IHCVApplication _application;
        private FileContentMapper _mapper;

        public FileContentRepository(SynchronizationService syncService, IHCVApplication application)
        {
            _syncService = syncService;
            _application = application;
            _mapper = new FileContentMapper();
        }

        public FileContent Add(string filePath)
        {
            return Add(filePath, null);
        }

        public FileContent Add(string filePath, string additionalInfo)
        {
            // Only the file name is kept: /tmp/in/clip.mp4 gives Name clip.mp4 and a stored file
            // named {id}.mp4.
            var file = new FileContent { Id = Guid.NewGuid(), Name = Path.GetFileName(filePath), AdditionalInfo = additionalInfo };
            Add(file, filePath);
            return file;
        }

        public void Add(FileContent file, string filePath)
        {
            var destination = getPath(file.Id, file.Name);
            _syncService.Insert(_mapper.ToQueryable(file));
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            // An existing file at the destination is deleted first, because File.Move throws when
            // the target already exists.
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }
            // The source is moved, not copied, so it no longer exists at filePath afterwards.
            File.Move(filePath, destination);
        }

        /// <summary>
        /// Removes the file and its row.
        /// </summary>
        public void Remove(Guid id)
        {
            var row = getRow(id);
            if (row == null)
            {
                // Unknown ids are ignored.
                return;
            }
            _syncService.Delete(row);
            // The path is rebuilt from the name in the row read before deletion; a file missing on
            // disk is tolerated.
            var path = getPath(id, row.name);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Path of the file (it may not be downloaded yet), null for an unknown id.
        /// </summary>
        public string GetPath(Guid id)
        {
            var row = getRow(id);
            return row == null ? null : getPath(id, row.name);
        }

        public IEnumerable<FileContent> GetByAdditionalInfo(string additionalInfo)
        {
            // Matches additional_info exactly; a null argument matches no rows under SQL equality.
            return _syncService.Query<Queryable.FileContent>("SELECT * FROM FileContent WHERE additional_info = @additional_info", new { additional_info = additionalInfo })
                .Select(x => _mapper.ToEntity(x)).ToList();
        }

        private Queryable.FileContent getRow(Guid id)
        {
            return _syncService.Query<Queryable.FileContent>("SELECT * FROM FileContent WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        private string getPath(Guid id, string name)
        {
            // For example, the name clip.MP4 gives {app data}/files/{id}.MP4. The extension keeps
            // its case, and a name without an extension gives the bare id.
            return _application.AppDataFolder + Path.DirectorySeparatorChar + "files" + Path.DirectorySeparatorChar + id + Path.GetExtension(name);
        }
    }
}
