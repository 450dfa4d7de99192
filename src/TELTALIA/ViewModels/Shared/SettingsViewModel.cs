/*
 * Backs the settings screen. Each NavigateTo clears the password fields and the warning, reloads
 * the background colours and reselects the stored one, and NavigateFrom saves UserSettings on the
 * way out. Changing the password first checks the new and confirmation fields locally. It then
 * sends the EncryptPasswordAsString forms of the old and new password to the registration service,
 * and stores the new password and its length in UserSettings only on success. The club icon is
 * written to SynchronizedUserSettings, while the background colour goes to
 * UserSettings.AppBackgroundId through the SelectedBackgroundColor setter. Logging out closes the
 * database, sets the user id to 0, saves and requests the login view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Shared
{
    /// <summary>
    /// The user's settings: password, club icon, background colour (the rest binds to UserSettings), and logging out.
    /// </summary>
    public class SettingsViewModel : BaseViewModel, INavigationAware
    {
        private readonly RegistrationService _registrationService;
        /// <summary>
        /// Club icon changes are written here, not to UserSettings.
        /// </summary>
        private readonly SynchronizedUserSettings _synchronizedUserSettings;
        private readonly IBackgroundColorRepository _backgroundColorRepository;
        private readonly IImagePicker _imagePicker;
        private readonly IDataAccessSetup _dataAccessSetup;
        private Action<string, object[]> _requestNavigation;
        private string _password;
        private string _newPassword;
        private string _confirmPassword;
        private string _warningMessage;
        private List<AppBackgroundColor> _backgroundColors;
        private AppBackgroundColor _selectedBackgroundColor;

        public string Password
        {
            get { return _password; }
            set { _password = value; NotifyPropertyChanged(nameof(Password)); }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; NotifyPropertyChanged(nameof(NewPassword)); }
        }

        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { _confirmPassword = value; NotifyPropertyChanged(nameof(ConfirmPassword)); }
        }

        public string WarningMessage
        {
            get { return _warningMessage; }
            set { _warningMessage = value; NotifyPropertyChanged(nameof(WarningMessage)); }
        }

        public List<AppBackgroundColor> BackgroundColors
        {
            get { return _backgroundColors; }
            private set { _backgroundColors = value; NotifyPropertyChanged(nameof(BackgroundColors)); }
        }

        public AppBackgroundColor SelectedBackgroundColor
        {
            get { return _selectedBackgroundColor; }
            set
            {
                _selectedBackgroundColor = value;
                // A null selection stores id 0. The id is only set on UserSettings here, and
                // NavigateFrom later calls Save.
                UserSettings.AppBackgroundId = value == null ? 0 : value.Id;
                NotifyPropertyChanged(nameof(SelectedBackgroundColor));
            }
        }

        public IUSerSettings UserSettings { get; private set; }
        public Localizator Localizator { get; private set; }

        public ICommand ChangePasswordCommand { get; private set; }
        public ICommand ChangeClubIconCommand { get; private set; }
        public ICommand RemoveClubIconCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }

        public SettingsViewModel(IUSerSettings userSettings, RegistrationService registrationService, SynchronizedUserSettings synchronizedUserSettings,
            IBackgroundColorRepository backgroundColorRepository, IImagePicker imagePicker, IDataAccessSetup dataAccessSetup, Localizator localizator)
        {
            UserSettings = userSettings;
            _registrationService = registrationService;
            _synchronizedUserSettings = synchronizedUserSettings;
            _backgroundColorRepository = backgroundColorRepository;
            _imagePicker = imagePicker;
            _dataAccessSetup = dataAccessSetup;
            Localizator = localizator;

            ChangePasswordCommand = new BaseCommand(execute_ChangePassword);
            // Opens the library picker and stores the JPEG preview of the chosen image as the club
            // icon. If the picker never calls back, nothing changes.
            ChangeClubIconCommand = new BaseCommand(o => _imagePicker.Show(MediaType.Library, path => _synchronizedUserSettings.ClubIcon = _imagePicker.GetPreviewAsJpeg(path, -1, 512)));
            RemoveClubIconCommand = new BaseCommand(o => _synchronizedUserSettings.ClubIcon = null);
            LogoutCommand = new BaseCommand(execute_Logout);
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // Reset on every visit, so passwords typed earlier do not survive leaving the screen.
            Password = "";
            NewPassword = "";
            ConfirmPassword = "";
            WarningMessage = null;
            BackgroundColors = _backgroundColorRepository.GetAll();
            // The backing field is set directly to bypass the setter. For example, if the stored
            // AppBackgroundId is 5 and no colour in the list has id 5, the selection becomes null,
            // and going through the setter would overwrite the stored id with 0.
            _selectedBackgroundColor = BackgroundColors.FirstOrDefault(x => x.Id == UserSettings.AppBackgroundId);
            NotifyPropertyChanged(nameof(SelectedBackgroundColor));
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // The background id and the other changes bound to UserSettings are saved before the
            // navigation completes.
            UserSettings.Save();
            navigationEnded();
        }

        private void execute_ChangePassword(object o)
        {
            WarningMessage = null;
            // An empty new password or a mismatch, such as "abc" and "abd", stops here with a
            // warning and nothing is sent.
            if (string.IsNullOrEmpty(NewPassword) || NewPassword != ConfirmPassword)
            {
                WarningMessage = Localizator.GetTranslationByKey("Enter_A_Valid_Password_Message");
                return;
            }

            // Captured now, so the success callback stores the values that were sent even if the
            // fields change while the request runs.
            var newPassword = SecurityHelper.EncryptPasswordAsString(NewPassword);
            var newPasswordLength = NewPassword.Length;
            // A null old password is sent as the encrypted form of the empty string.
            _registrationService.ChangePassword(UserSettings.Email, SecurityHelper.EncryptPasswordAsString(Password ?? ""), newPassword,
                message =>
                {
                    // Only the encrypted form and the length of the new password are kept locally.
                    UserSettings.Password = newPassword;
                    UserSettings.PasswordLength = newPasswordLength;
                    UserSettings.Save();
                    Password = "";
                    NewPassword = "";
                    ConfirmPassword = "";
                    WarningMessage = Localizator.GetTranslationByKey("Password_Changed_Message");
                },
                error =>
                {
                    // Only InvalidPassword gets its own message. Every other error shows the
                    // generic one.
                    WarningMessage = Localizator.GetTranslationByKey(error == ChangePasswordError.InvalidPassword ? "Invalid_Password_Message" : "Unknown_Error_Message");
                });
        }

        private void execute_Logout(object o)
        {
            _dataAccessSetup.CloseDatabase();
            // Id 0 means nobody is logged in, and the save records this before the login view is
            // requested.
            UserSettings.ChangeUser(0);
            UserSettings.Save();
            _requestNavigation("LoginView", null);
        }
    }
}
