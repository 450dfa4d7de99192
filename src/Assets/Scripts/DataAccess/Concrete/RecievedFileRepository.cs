/*
 * Keeps records of files received from the server and unpacks downloaded package archives into the
 * application data folder. Record writes go through the synchronization service; the
 * downloaded-package rows go through the raw SQLite connection. Removal is soft: the `active` flag
 * is set to 0 and the row stays. Reads go through `executeQuery`, which queries the
 * `RecievedFileBrowse` rows, materializes them and flags files past their expiration date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using Mono.Data.Sqlite;
using SqliteExtensions.SimpleOrm;
using SqliteExtensions.Synchronization;
using TELTALIA.Models.Serialization;
using GALLANIX;

namespace TELTALIA.DataAccess
{
    public class RecievedFileRepository : IRecievedFileRepository
    {
        private RecievedFileMapper _mapper;

        
        private SynchronizationService _syncService;
        private SqliteConnection _sqliteConnection;
        private IHCVApplication _application;

        public RecievedFileRepository(SynchronizationService syncService, SqliteConnection sqliteConnection, IHCVApplication application)
        {
            _syncService = syncService;
            _sqliteConnection = sqliteConnection;
            _application = application;
            _mapper = new RecievedFileMapper();
        }

        public void AddRange(IEnumerable<RecievedFile> files)
        {
            foreach (var file in files)
            {
                // Ids are derived from `ServerFileId`, so a zero value is rejected. The loop
                // checks every file before anything is inserted, but the ids of earlier files are
                // already set when a later one throws.
                if (file.ServerFileId == 0)
                {
                    throw new ArgumentException();
                }
                file.Id = RecievedFileMapper.UidToId(file.ServerFileId);
            }

            _syncService.InsertMany(files.Select(x => { return _mapper.ToQueryable(x, 1); }).ToList());
        }


        public void Update(RecievedFile file)
        {
            if (file.Id == Guid.Empty)
            {
                throw new ArgumentException();
            }

            _syncService.Update(_mapper.ToQueryable(file, 1));
        }

        public void Remove(RecievedFile file)
        {
            // `First` throws if the record is missing. Queries that filter on `active = 1` hide
            // the row afterwards, but `GetById`, `GetLastRecieved` and the downloaded-package
            // query do not filter on it.
            var existing = _syncService.Query<Models.Queryable.RecievedFile>("SELECT * FROM RecievedFile WHERE id = @id", new { id = file.Id.ToString() }).
                First();

            existing.active = 0;

            _syncService.Update(existing);
        }

        public RecievedFile GetById(Guid id)
        {
            return executeQuery("SELECT * FROM RecievedFileBrowse WHERE id= @id", new { id= id.ToString()}).
                FirstOrDefault();
        }


        public IEnumerable<RecievedFile> GetAllBySentTimeDescending()
        {
            return executeQuery("SELECT * FROM RecievedFileBrowse WHERE active = 1 ORDER BY sent_date DESC");
        }

        public IEnumerable<RecievedFile> GetAllNotDeletedBySentTimeDescending()
        {
            return executeQuery("SELECT * FROM RecievedFileBrowse WHERE active = 1 ORDER BY sent_date DESC");
        }

        public IEnumerable<RecievedFile> GetAllDownloadedPackageBySentTime()
        {
            return executeQuery("SELECT * FROM RecievedFileBrowse WHERE is_downloaded = 1 AND file_type = 'package' ORDER BY sent_date DESC");
        }

        public IEnumerable<RecievedFile> GetFromTime(DateTime time)
        {
            // `time` is expected in UTC, because `ToUnixTimeStampFromUtc` is applied to it.
            var unixTimestamp = time.ToUnixTimeStampFromUtc();

            return executeQuery("SELECT * FROM RecievedFileBrowse WHERE recieved_date >= @time AND active = 1", new { time = unixTimestamp });
        }

       public RecievedFile GetLastRecieved()
        {
            // Sorts by the `id` text, not by any date column.
            return executeQuery("SELECT * FROM RecievedFileBrowse ORDER BY id DESC LIMIT 1").FirstOrDefault();
        }

        public string AddDownoadedPackage(RecievedFile recievedFile, string archiveFilePath)
        {
            // Each package gets its own folder named after its `ServerFileId`. The folder is
            // created before the archive is validated and is left in place if validation fails.
            string unzipFolder = _application.AppDataFolder + _application.ImportedPackagesFolderRelativePath + "/" + recievedFile.ServerFileId;

            Directory.CreateDirectory(unzipFolder);

            var archive = new HockeyArchive(archiveFilePath, unzipFolder);

            // On failure an error message string is returned; on success the method returns null.
            if(!archive.IsValid)
            {
                return "Error while importing the file";
            }
       
            // Only the relative path is stored, and `RemoveDownoadedPackage` prefixes it with
            // `AppDataFolder` again.
            string relativePath = _application.ImportedPackagesFolderRelativePath + "/" + recievedFile.ServerFileId;

            using (var command = _sqliteConnection.CreateCommand())
            {
                command.Insert(new Models.Queryable.DownloadedRecievedPackage { id = recievedFile.Id.ToString() , directory_path = relativePath });
            }

            // The in-memory entity is updated to match the row just inserted, so callers need not
            // reload it.
            recievedFile.RelativeDirectoryPath = relativePath;
            recievedFile.IsDownloaded = true;

            return null;
        }
        public void RemoveDownoadedPackage(RecievedFile recievedFile)
        {
            using (var transaction = _sqliteConnection.BeginTransaction())
            {
                using (var command = _sqliteConnection.CreateCommand())
                {
                    command.Transaction = transaction;
                    // `First` throws if the file was never recorded as downloaded.
                    var val = command.Query<Models.Queryable.DownloadedRecievedPackage>("SELECT * FROM DownloadedRecievedPackage WHERE id = @id", new { id = recievedFile.Id.ToString() })
                        .First();

                    command.Delete(val);

                    // The full path is rebuilt from `AppDataFolder` plus the stored relative path;
                    // a missing folder is tolerated and only the row is removed.
                    var fullDirectoryPath = _application.AppDataFolder + System.IO.Path.DirectorySeparatorChar + val.directory_path;

                    if (Directory.Exists(fullDirectoryPath))
                    {
                        Directory.Delete(fullDirectoryPath, true);
                    }
                }
                transaction.Commit();
            }

            recievedFile.RelativeDirectoryPath = null;
            recievedFile.IsDownloaded = false;
        }

        private IEnumerable<RecievedFile> executeQuery(string query, object parameters = null)
        {
            IEnumerable<RecievedFile> result;
            if (parameters == null)
            {
                // `ToList` materializes the entities, so the `HasExpired` flags set below stay on
                // the returned objects instead of being lost to re-mapping on each enumeration.
                result = _syncService.Query<Models.Queryable.RecievedFileBrowse>(query)
                    .Select(x => _mapper.ToEntity(x)).ToList();
            }
            else
            {
                result = _syncService.Query<Models.Queryable.RecievedFileBrowse>(query, parameters)
                    .Select(x => _mapper.ToEntity(x)).ToList();
            }

            var currentDate = DateTime.UtcNow.ToUnixTimeStampFromUtc();

            foreach (var file in result)
            {
                // A file expires only when its expiration date is strictly earlier than now; an
                // equal timestamp still counts as valid.
                if (file.ExpirationDate < currentDate)
                {
                    file.HasExpired = true;
                }
            }

            return result;
        }
    }
}
