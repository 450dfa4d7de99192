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
        private readonly SynchronizationService _synchronizationService;
        private readonly IHCVApplication _application;
        private readonly IUSerSettings _userSettings;
        private readonly ShopService _shopService;
        private readonly AzureBlobStorageService _azureBlobStorageService;
        private bool _asyncActionsRegistered;

        public event Action DatabaseChanged;
        public SqliteConnection DatabaseConnection { get; private set; }
        public bool IsDatabaseSetup { get; private set; }

        public DataAccessSetup(SqliteConnection connection, IDataMigrator dataMigrator, SynchronizationService synchronizationService, IHCVApplication application,
            IUSerSettings userSettings, ShopService shopService, AzureBlobStorageService azureBlobStorageService)
        {
            DatabaseConnection = connection;
            _dataMigrator = dataMigrator;
            _synchronizationService = synchronizationService;
            _application = application;
            _userSettings = userSettings;
            _shopService = shopService;
            _azureBlobStorageService = azureBlobStorageService;
        }

        public void SetupDatabaseForUser(int userId)
        {
            CloseDatabase();
            Directory.CreateDirectory(_application.AppDataFolder);
            DatabaseConnection.ConnectionString = "URI=file:" + Path.Combine(_application.AppDataFolder, userId + ".db") + ", version=3";
            DatabaseConnection.Open();
            _dataMigrator.Migrate();

            if (!_asyncActionsRegistered)
            {
                _synchronizationService.RegisterAsyncAction(new FileContentDownloadProvider(_synchronizationService, _userSettings, _azureBlobStorageService));
                _synchronizationService.RegisterAsyncAction(new SceneFileDownloadProvider(_synchronizationService, _application, _shopService));
                _synchronizationService.RegisterAsyncAction(new DeletedFileFromServerProvider(_application));
                _asyncActionsRegistered = true;
            }

            IsDatabaseSetup = true;
            DatabaseChanged?.Invoke();
        }

        public void CloseDatabase()
        {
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
