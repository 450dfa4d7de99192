/*
 * Manages the shared SQLite connection. SetupDatabaseForUser closes any open database, points the
 * connection at the user's file, opens it, runs the migrator and raises DatabaseChanged.
 * CloseDatabase closes the connection and raises the event as well. The constructor also registers
 * three async action providers with the synchronization service.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess.AsyncActionProviders;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Opens the database of the signed-in user ({app data}/{userId}.db) on the shared connection, brings it to the
    /// current schema and lets the synchronization run the file actions.
    /// </summary>
    public class DataAccessSetup : IDataAccessSetup
    {
        private readonly IDataMigrator _dataMigrator;
        private readonly IHCVApplication _application;

        public event Action DatabaseChanged;
        public SqliteConnection DatabaseConnection { get; private set; }
        public bool IsDatabaseSetup { get; private set; }

        public DataAccessSetup(SqliteConnection connection, IDataMigrator dataMigrator, SynchronizationService synchronizationService, IHCVApplication application,
            IUSerSettings userSettings, ShopService shopService, AzureBlobStorageService azureBlobStorageService)
        {
            // The same connection object serves every user; only its connection string changes.
            DatabaseConnection = connection;
            _dataMigrator = dataMigrator;
            _application = application;
            synchronizationService.RegisterAsyncAction(new FileContentDownloadProvider(synchronizationService, userSettings, azureBlobStorageService));
            synchronizationService.RegisterAsyncAction(new SceneFileDownloadProvider(synchronizationService, application, shopService));
            synchronizationService.RegisterAsyncAction(new DeletedFileFromServerProvider(application));
        }

        public void SetupDatabaseForUser(int userId)
        {
            // Closing first lets the connection switch from one user's file to another's. When no
            // database is set up, this step does nothing.
            CloseDatabase();
            Directory.CreateDirectory(_application.AppDataFolder);
            // For example, userId 42 gives URI=file:{app data}/42.db, version=3.
            DatabaseConnection.ConnectionString = "URI=file:" + Path.Combine(_application.AppDataFolder, userId + ".db") + ", version=3";
            DatabaseConnection.Open();
            _dataMigrator.Migrate();
            // The flag is set after migration, so DatabaseChanged listeners see a migrated
            // database.
            IsDatabaseSetup = true;
            DatabaseChanged?.Invoke();
        }

        public void CloseDatabase()
        {
            // DatabaseChanged is raised only when a database was actually closed.
            if (!IsDatabaseSetup)
            {
                return;
            }
            DatabaseConnection.Close();
            IsDatabaseSetup = false;
            DatabaseChanged?.Invoke();
        }
    }
}
