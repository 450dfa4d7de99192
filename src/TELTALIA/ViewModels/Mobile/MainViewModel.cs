/*
 * Mobile main view model. It adds no state of its own, passes its ten dependencies unchanged and
 * in the same order to Coach.MainViewModel, and overrides only InitialViewName so that it returns
 * "InitialView".
 */
using GALLANIX.Localization;
using GALLANIX.MVVM;
using SqliteExtensions.Synchronization;
using TELTALIA.DataAccess;

namespace TELTALIA.ViewModels.Mobile
{
    public class MainViewModel : Coach.MainViewModel
    {
        protected override string InitialViewName => "InitialView";

        public MainViewModel(IUSerSettings userSettings, IDataAccessSetup dataAccessSetup, ConfigurationService configurationService,
            SynchronizationService synchronizationService, IShareService shareService, IRecievedFileRepository recievedFileRepository,
            UtilityService utilityService, IProgressPresenter progressPresenter, IWarningDialogPresenter warningDialogPresenter, Localizator localizator)
            : base(userSettings, dataAccessSetup, configurationService, synchronizationService, shareService, recievedFileRepository, utilityService,
                progressPresenter, warningDialogPresenter, localizator)
        {
        }
    }
}
