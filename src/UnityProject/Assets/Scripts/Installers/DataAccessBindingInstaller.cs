/*
 * Registers the data-access, synchronization, storage and utility services with the Zenject
 * container when this installer runs. Most bindings are AsSingle, so every consumer that resolves
 * a type shares one instance of it. Factory bindings (FromMethod) resolve their own dependencies
 * from the container when first needed, so those dependencies must be bound by the time of
 * resolution. The blob storage factory also resolves IHCVApplication, which is not bound here.
 * Transient bindings hand out a new object on each resolution.
 */
using UnityEngine;
using Zenject;
using Mono.Data.Sqlite;
using SqliteExtensions.Synchronization;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Utilities;
using TELTALIA.DataAccess;
using TELTALIA;
using TELTALIA.DataAccess.Repositories;
using GALLANIX.Logging;
using TELTALIA.Utilities;
using GALLANIX.Localization;
using TELTALIA.Helpers;

namespace TELTALIA
{
    public class DataAccessBindingInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // The connection is constructed at install time rather than on first use, with no
            // connection string. The single instance is what the synchronization factory below
            // receives.
            Container.Bind<SqliteConnection>().FromInstance(new SqliteConnection()).AsSingle();
            Container.Bind<IServerConnector>().To<SyncServerConnector>().AsSingle();
            Container.Bind<IDataMigrator>().To<DataMigrator>().AsSingle();
            // A factory is used so a fresh JsonSerializer can be passed in without registering a
            // serializer type in the container. The other three arguments are the singletons bound
            // above.
            Container.Bind<SynchronizationService>().FromMethod(context =>
                new SynchronizationService(context.Container.Resolve<SqliteConnection>(), 
                    context.Container.Resolve<IServerConnector>(), 
                    new JsonSerializer(), 
                    context.Container.Resolve<IDataMigrator>()
                )).AsSingle();
            Container.Bind<IDataAccessSetup>().To<DataAccessSetup>().AsSingle();
            Container.Bind<ShopService>().AsSingle();
            Container.Bind<LevelRepository>().AsSingle();
            Container.Bind<TagRepository>().AsSingle();
            Container.Bind<ISpielfeldModelSerializer>().To<SpielfeldModelSerializer>().AsSingle();
            Container.Bind<IFileContentRepository>().To<FileContentRepository>().AsSingle();
            Container.Bind<SynchronizedUserSettings>().AsSingle();
            Container.Bind<IPlayerRepository>().To<PlayerRepository>().AsSingle();
            Container.Bind<ILineRepository>().To<LineRepository>().AsSingle();
            Container.Bind<ISceneRepository>().To<SceneRepository>().AsSingle();
            Container.Bind<ITeamRepository>().To<TeamRepository>().AsSingle();
            Container.Bind<IArticleRepository>().To<ArticleRepository>().AsSingle();
            Container.Bind<IPackageRepository>().To<PackageRepository>().AsSingle();
            Container.Bind<IRecievedFileRepository>().To<RecievedFileRepository>().AsSingle();
            Container.Bind<IBackgroundColorRepository>().To<AppBackgroundColorRepository>().AsSingle();
            Container.Bind<IPdfService>().To<PdfService>().AsSingle();
            Container.Bind<UtilityService>().AsSingle();
            Container.Bind<RegistrationService>().AsSingle();
            Container.Bind<ApplicationUtility>().AsSingle();
            // Because this binding is transient, every resolution reads the account and key from
            // the application object again and builds a new service. With TELTALIAApplication
            // those values come from environment variables on each read.
            Container.Bind<AzureBlobStorageService>().FromMethod(context =>
                new AzureBlobStorageService(context.Container.Resolve<IHCVApplication>().AzureAccount, context.Container.Resolve<IHCVApplication>().AzureAccessKey))
                .AsTransient();
            Container.Bind<IAuthorizationService>().To<AuthorizationService>().AsSingle();
            Container.Bind<IShareService>().To<ShareService>().AsSingle();
            Container.Bind<IPackageInCalendarRepository>().To<PackageInCalendarRepository>().AsSingle();
            Container.Bind<INoteRepository>().To<NoteRepository>().AsSingle();
            Container.Bind<IAttributesStatisticsRepository>().To<AttributesStatisticsRepository>().AsSingle();

            // Binding a concrete type to itself is equivalent to binding it alone; transient gives
            // each consumer its own instance.
            Container.Bind<FileUtilities>().To<FileUtilities>().AsTransient();
            // Built by a factory because the constructor takes plain string arguments that the
            // container cannot supply on its own.
            Container.Bind<Localizator>().FromMethod(context => new Localizator("Localization/KeyTranslations", "Localization/TextTranslations", "****")).AsSingle();
            Container.Bind<ISceneUtilities>().To<SceneUtilities>().AsTransient();
            Container.Bind<EnumUtilities>().To<EnumUtilities>().AsTransient();

            Container.Bind<ConfigurationService>().To<ConfigurationService>().AsSingle();
            Container.Bind<ConfigurationValueRepository>().To<ConfigurationValueRepository>().AsSingle();
            // As a singleton, every consumer shares one Configuration, so a value set in one
            // place, and its change notification, is seen everywhere.
            Container.Bind<Configuration>().To<Configuration>().AsSingle();
            Container.Bind<IInAppPurchaseStore>().To<InAppPurchaseStore>().AsSingle();
        }
    }
}
