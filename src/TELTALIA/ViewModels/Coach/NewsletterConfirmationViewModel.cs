/*
 * Asks the user to agree to the newsletter. Both answers go through close, which stores the state
 * in the settings, saves them and navigates away with no parameter. Confirm then sends the
 * agreement to the server and, when that call succeeds, moves the state on to Submitted; on
 * failure the state stays Accepted. Since MainViewModel asks only while the state is Unknown,
 * either answer ends the prompts.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Asks the user to agree to the newsletter: an agreement is sent to the server, either answer is kept in the settings.
    /// </summary>
    public class NewsletterConfirmationViewModel : BaseViewModel, INavigationAware
    {
        private readonly UtilityService _utilityService;
        private readonly IUSerSettings _userSettings;
        private Action<string, object[]> _requestNavigation;

        public Localizator Localizator { get; private set; }

        public BaseCommand ConfirmCommand { get; private set; }
        public BaseCommand DeclineCommand { get; private set; }

        public NewsletterConfirmationViewModel(UtilityService utilityService, IUSerSettings userSettings, Localizator localizator)
        {
            _utilityService = utilityService;
            _userSettings = userSettings;
            Localizator = localizator;
            ConfirmCommand = new BaseCommand(execute_Confirm);
            // Declining only stores NotAccepted; nothing is sent to the server.
            DeclineCommand = new BaseCommand(o => close(NewsletterConfirmationState.NotAccepted));
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_Confirm(object o)
        {
            // Closing first leaves the view at once and saves Accepted even if the server call
            // fails.
            close(NewsletterConfirmationState.Accepted);
            _utilityService.UserHasConfirmedToReceiveNewsletter(() =>
            {
                _userSettings.NewsletterConfirmationState = NewsletterConfirmationState.Submitted;
                _userSettings.Save();
            }, (code, message) => { });
        }

        private void close(NewsletterConfirmationState state)
        {
            _userSettings.NewsletterConfirmationState = state;
            _userSettings.Save();
            _requestNavigation("AnyView", null);
        }
    }
}
