/*
 * Drives the login, registration and password-reset screen. Each command checks the bound Email
 * and password fields locally and sets MessageText while a RegistrationService call is pending.
 * The service answers through success and error callbacks, which clear MessageText and either
 * store the user or put a localized message in WarningText. NavigateTo must run before the
 * commands are used, because it captures the navigation callback that the login success path calls
 * and resets the inputs. A confirmed login writes the session, the credentials and the server's
 * account data into IUSerSettings, saves them and moves to the file browser.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using GALLANIX.MVVM;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using UnityEngine.Purchasing;
using UnityEngine;
using Application = UnityEngine.Application;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using GALLANIX.Localization;
using GALLANIX;

namespace TELTALIA.ViewModels.Shared
{
	public class FlagItem
	{
		public string Name { get; set; }
		public object Value { get; set; }
		public long Id { get; set; }
	}

	public class LoginViewModel : BaseViewModel, INavigationAware
	{
		readonly RegistrationService registrationService;
		readonly IUSerSettings userSettings;
		readonly IHCVApplication application;
		readonly IDataAccessSetup dataAccessSetup;
		readonly ApplicationUtility applicationUtility;
		readonly IWarningDialogPresenter warningDialogPresenter;
		readonly ConfigurationService configurationService;
		/// <summary>
		/// Navigation callback captured in NavigateTo and invoked only after a confirmed login.
		/// </summary>
		Action<string, object[]> _requestNavigation;

		List<Language> _supportedLanguages;
		Language _selectedLanguage;

		string _email;
		string _password;
		string _confirmPassword;
		string _warningText;
		string _messageText;
		bool _waitingResponseFromServer;
		/// <summary>
		/// Item1 is the type sent to the server on registration; Item2 is the label shown for it.
		/// </summary>
		Tuple<ApplicationType, string> _selectedApplicationTypeToRegister;
		bool _confirmedNewsletterApproval;

		public string Email
		{
			get { return _email; }
			set { _email = value; NotifyPropertyChanged("Email"); }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; NotifyPropertyChanged("Password"); }
		}

		public string ConfirmPassword
		{
			get { return _confirmPassword; }
			set { _confirmPassword = value; NotifyPropertyChanged("ConfirmPassword"); }
		}

		public string WarningText
		{
			get { return _warningText; }
			set { _warningText = value; NotifyPropertyChanged("WarningText"); }
		}

		public string MessageText
		{
			get { return _messageText; }
			set { _messageText = value; NotifyPropertyChanged("MessageText"); }
		}

		public bool WaitingResponseFromServer
		{
			get { return _waitingResponseFromServer; }
			set { _waitingResponseFromServer = value; NotifyPropertyChanged("WaitingResponseFromServer"); }
		}

		public List<Language> SupportedLanguages
		{
			get { return _supportedLanguages; }
			set { _supportedLanguages = value; NotifyPropertyChanged("SupportedLanguages"); }
		}

		public Language SelectedLanguage
		{
			get { return _selectedLanguage; }
			// Setting a language switches the shared Localizator at once, so every later
			// GetTranslationByKey call in this class returns text in the new language.
			set
			{
				_selectedLanguage = value;
				// Load new traslation
				// Save it to settings so it will be used the next time
				Localizator.LoadTranslation(_selectedLanguage.Tag);
				userSettings.SelectedLanguageTag = _selectedLanguage.Tag;
				NotifyPropertyChanged("SelectedLanguage");
			}
		}

		/// <summary>
		/// Fixed list of two registration choices built in the constructor; Coach is first and is
		/// therefore selected by default.
		/// </summary>
		public List<Tuple<ApplicationType, string>> ApplicationTypeToRegister { get; private set; }

		public Tuple<ApplicationType, string> SelectedApplicationTypeToRegister
		{
			get { return _selectedApplicationTypeToRegister; }
			set { _selectedApplicationTypeToRegister = value; NotifyPropertyChanged("SelectedApplicationTypeToRegister"); }
		}

		public bool ConfirmedNewsletterApproval
		{
			get { return _confirmedNewsletterApproval; }
			set { _confirmedNewsletterApproval = value; NotifyPropertyChanged("ConfirmedNewsletterApproval"); }
		}

		public GALLANIX.Localization.Localizator Localizator { get; set; }

		public ICommand ChangeContext { get; private set; }
		public ICommand LoginCommand { get; private set; }
		public ICommand ResetPasswordCommand { get; private set; }
		public ICommand RegisterCommand { get; private set; }

		public LoginViewModel(RegistrationService registrationService,
			IUSerSettings userSettings, IHCVApplication application,
			IDataAccessSetup dataAccessSetup, Localizator localizator,
			ApplicationUtility applicationUtility, IWarningDialogPresenter warningDialogPresenter, ConfigurationService configurationService)
		{
			this.registrationService = registrationService;
			this.userSettings = userSettings;
			this.application = application;
			this.dataAccessSetup = dataAccessSetup;
			this.Localizator = localizator;
			this.applicationUtility = applicationUtility;
			this.warningDialogPresenter = warningDialogPresenter;
			this.configurationService = configurationService;

			// ChangeContext and RegisterCommand have no can-execute check; the login and reset
			// commands are RelayCommands with one.
			ChangeContext = new BaseCommand(execute_changeContext);
			LoginCommand = new RelayCommand(execute_Login, canExecute_Login, this);
			ResetPasswordCommand = new RelayCommand(execute_ResetPassword, canExecute_ResetPassword);
			RegisterCommand = new BaseCommand(execute_Registration);

			ApplicationTypeToRegister = new List<Tuple<ApplicationType, string>>();
			ApplicationTypeToRegister.Add(new Tuple<ApplicationType, string>(ApplicationType.Coach, "COACH LIMITED"));
			ApplicationTypeToRegister.Add(new Tuple<ApplicationType, string>(ApplicationType.Player, "PLAYER"));
			SelectedApplicationTypeToRegister = ApplicationTypeToRegister.First();
		}

		/// <summary>
		/// Leaving this screen does no work here; the login success path saves the settings itself.
		/// </summary>
		public void NavigateFrom(Action navigationEnded) { }

		public void RequestNavigateFrom(Action navigateFrom) { }

		public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
		{
			_requestNavigation = requestNavigation;
			SupportedLanguages = Localizator.GetSupportedLanguages();
			// Restores the language saved by an earlier SelectedLanguage assignment by matching
			// its tag against the supported list.
			SelectedLanguage = SupportedLanguages.FirstOrDefault(x =>
				x.Tag == userSettings.SelectedLanguageTag);
			// Inputs start as empty strings rather than null, so canExecute_Login is already true
			// when the screen opens.
			Email = "";
			Password = "";
			ConfirmPassword = "";
			WarningText = null;
			MessageText = null;
		}

		/// <summary>
		/// Clears the inputs and feedback the same way NavigateTo does, but keeps the language list
		/// and the current selection.
		/// </summary>
		void execute_changeContext(object o)
		{
			Email = "";
			Password = "";
			ConfirmPassword = "";
			WarningText = null;
			MessageText = null;
		}

		void execute_Login(object o)
		{
			WarningText = null;
			MessageText = null;

			// Connectivity is checked before settings are touched, so an offline attempt leaves
			// the stored user unchanged.
			if (!applicationUtility.IsConnectionAviable()) {
				WarningText = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message_2");
				return;
			}
			// From here on only the encrypted password goes to settings and to the server; the
			// plain text is used again only for its length on success.
			string encryptedPassword = SecurityHelper.EncryptPasswordAsString(_password);
			MessageText = Localizator.GetTranslationByKey("Connecting_To_Server_Message");

			// The stored settings for this email are loaded first so that an existing SessionId is
			// reused; a new GUID is made only when none is stored, for example on a first login.
			userSettings.LoadUser(Email);
			if(userSettings.SessionId == null){
				userSettings.SessionId = Guid.NewGuid().ToString();
			}

			// The credentials are written before the server answers, so they remain in settings
			// even when verification fails.
			userSettings.Email = Email;
			userSettings.Password = encryptedPassword;

			// The Coach flag sent to the server comes from the application type stored for the
			// loaded user, not from the registration picker.
			registrationService.VerifyCredentials(Email, encryptedPassword, userSettings.SessionId, Application.platform, userSettings.ApplicationType == ApplicationType.Coach,
				(response) => {
					MessageText = null;
					if (response.AccountConfirmed) {
						// Steps run in this order: the user's database is set up and settings are
						// switched to the returned UserId before the configuration is loaded and
						// the account fields are written and saved.
						dataAccessSetup.SetupDatabaseForUser(response.UserId);
						userSettings.ChangeUser(response.UserId);
						configurationService.LoadApplicationConfiguration();
						userSettings.ApplicationType = response.AppVersion;
						userSettings.UserId = response.UserId;
						userSettings.Email = Email;
						userSettings.Password = encryptedPassword;
						// Only the character count of the plain password is kept; an 8-character
						// password stores 8.
						userSettings.PasswordLength = _password.Length;
						userSettings.LastUserVerification = DateTime.Now;
						userSettings.Organisations = new List<MemberInOrganisation>(response.Organisations);
						userSettings.ExpirationDate = response.ExpirationDate;
						userSettings.Save();
						MessageText = null;
						// The single argument true is passed on to FileBrowserView as its
						// navigation parameter.
						_requestNavigation("FileBrowserView", new object[] { true});
					}
					else {
						// A valid but unconfirmed account saves nothing further and stays on this
						// screen with a prompt to confirm.
						WarningText = Localizator.GetTranslationByKey("Confirm_Account_Message");
					}
				}, (errorCode) => {
					MessageText = null;
					// Invalid email and invalid password show the same message, so the screen does
					// not reveal which of the two was wrong.
					if (errorCode == AuthorizationUserError.InvalidEmail)
					{
						WarningText = Localizator.GetTranslationByKey("Invalid_Email_Or_Password_Messge");
					}
					else if (errorCode == AuthorizationUserError.InvalidPassword)
					{
						WarningText = Localizator.GetTranslationByKey("Invalid_Email_Or_Password_Messge");
					}
					else if(errorCode == AuthorizationUserError.ApplicationAlreadyInUse)
					{
						WarningText = Localizator.GetTranslationByKey("Application_Already_In_Use_Error_Message");
					}
					else if(errorCode == AuthorizationUserError.DeviceAlreadyRegistered)
                    {
						WarningText = "Application already in use by another user on this device";
					}
					else if(errorCode == AuthorizationUserError.AccountExpired)
                    {
						WarningText = Localizator.GetTranslationByKey("Expired_Account_Error_Message");
					}
					else
					{
						// Any error code not listed above falls back to the generic unknown-error
						// text.
						WarningText = Localizator.GetTranslationByKey("Unknown_Error_Message");
					}
				});
		}

		/// <summary>
		/// Only null blocks login; empty strings pass, so empty credentials go to the server.
		/// </summary>
		bool canExecute_Login(object o)
		{
			if (Email != null && Password != null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure: newsletter approval,
		/// connectivity, a non-empty email, both passwords non-empty, then both passwords equal.
		/// Empty passwords and mismatched passwords show the same message.
		/// </summary>
		void execute_Registration(object o)
		{
			WarningText = null;
			MessageText = null;

			if (!ConfirmedNewsletterApproval) {
				WarningText = "Newsletter confirmation warning";
				return;
			}

			if (!applicationUtility.IsConnectionAviable()) {
				WarningText = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message_2");
				return;
			}

			if (string.IsNullOrEmpty(Email))
			{
				WarningText = Localizator.GetTranslationByKey("Enter_Valid_Email_Message");
				return;
			}

			if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(ConfirmPassword))
			{
				WarningText = Localizator.GetTranslationByKey("Enter_A_Valid_Password_Message");
				return;
			}

			if (!Password.Equals(ConfirmPassword))
			{
				WarningText = Localizator.GetTranslationByKey("Enter_A_Valid_Password_Message");
				return;
			}

			MessageText = Localizator.GetTranslationByKey("Connecting_To_Server_Message");

			string encryptedPassword = SecurityHelper.EncryptPasswordAsString(Password);
			// Success neither logs in nor navigates; it only reports that a confirmation email was
			// sent. Mobile builds show this in a dialog and clear MessageText, while other builds
			// leave it in MessageText.
			registrationService.RegisterUser(Email, encryptedPassword, SelectedApplicationTypeToRegister.Item1, (userId) => {
				if(application.IsMobileVersion){
					MessageText = null;
					warningDialogPresenter.Show("", string.Format(Localizator.GetTranslationByKey("Sent_Confirmation_Email_Message"), Email));
				}else{
					MessageText = string.Format(Localizator.GetTranslationByKey("Sent_Confirmation_Email_Message"), Email);
				}
			}, (errorCode) => {
				MessageText = null;
				if (errorCode == UserRegistrationError.InvalidEmail)
				{
					WarningText = Localizator.GetTranslationByKey("Invalid_Email_Message_2");
				}
				else if (errorCode == UserRegistrationError.UserAlreadyExists)
				{
					WarningText = Localizator.GetTranslationByKey("User_With_Email_Already_Exists_Message");
				}
				else
				{
					WarningText = Localizator.GetTranslationByKey("Unknown_Error_Message_2");
				}
			});
		}

		/// <summary>
		/// Needs only an email. Success is also reported through WarningText, and every error
		/// except an unknown user is shown as a connection failure.
		/// </summary>
		void execute_ResetPassword(object o)
		{
			WarningText = null;
			MessageText = null;
			if (string.IsNullOrEmpty(Email))
			{
				WarningText = Localizator.GetTranslationByKey("Enter_Email_Adress_Message");
				return;
			}
			MessageText = Localizator.GetTranslationByKey("Connecting_To_Server_Message");

			registrationService.ForgotPassword(Email, (message) => {
				MessageText = null;
				WarningText = Localizator.GetTranslationByKey("Recieving_Email_With_New_Password_Message");
			}, (errorCode) => {
				MessageText = null;
				if (errorCode == ForgotPasswordError.UserDoesNotExists)
				{
					WarningText = Localizator.GetTranslationByKey("User_With_Email_Does_Not_Exist");
				}
				else
				{
					WarningText = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message_2");
				}
			});
		}

		/// <summary>
		/// Always executable; the check for an empty email happens inside execute_ResetPassword.
		/// </summary>
		bool canExecute_ResetPassword(object o)
		{
			return true;
		}
	}
}
