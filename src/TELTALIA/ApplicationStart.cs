using GALLANIX.Logging;
using Noesis;
using TELTALIA.DataAccess;
using TELTALIA.Views;
using UnityEngine;

namespace TELTALIA
{
    /// <summary>
    /// Starts the app once the installers have composed the container: logging on (the logs of earlier runs are
    /// uploaded), the application files set up, the database opened, then the Coach or the Mobile main view shown in the root XAML of
    /// the NoesisView beside it and started.
    /// </summary>
    public class ApplicationStart : MonoBehaviour
    {
        private void Start()
        {
            var container = ServiceLocator.Instance.Container;
            var application = container.Resolve<IHCVApplication>();
            var logger = (UnityLogger)container.Resolve<GALLANIX.Logging.ILogger>();
            UnityLogger.GlobalLogLevel = LogLevel.All;
            logger.LogLevel = LogLevel.All;
            new ApplicationFilesSetup(logger, application).Setup();
            logger.UploadLogFiles();
            // the views read the database as they are built: the logged in user's (or the one of no user) is opened first
            container.Resolve<IDataAccessSetup>().SetupDatabaseForUser(container.Resolve<IUSerSettings>().UserId);

            IMainView mainView = application.IsMobileVersion ? (IMainView)new Views.Mobile.MainView() : new Views.Coach.MainView();
            ((ContentControl)GetComponent<NoesisView>().Content.FindName("MainViewContainer")).Content = mainView;
            mainView.Start();
        }
    }
}
