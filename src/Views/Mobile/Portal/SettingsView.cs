/*
 * Lets the user change their password. Three password boxes are kept in step with the view model's
 * Password, NewPassword and ConfirmPassword by hand: each box's PasswordChanged writes the view
 * model, and the matching PropertyChanged writes the box back. A warning text block is visible
 * only while WarningMessage is non-empty. A placeholder shows stars for the stored password length
 * from the user settings. NavigateTo hands the view model this view's own navigation handler,
 * which opens a LoginView as a modal when asked for it.
 */
using System;
using System.ComponentModel;
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Shared;
using Noesis;

using UserControl = Noesis.UserControl;
using EventArgs = Noesis.EventArgs;


namespace TELTALIA.Views.Mobile
{
    public class SettingsView : NoesisUserControl, INavigationAware
    {
        private PasswordBox _currentPasswordBox;
        private PasswordBox _newPasswordBox;
        private PasswordBox _confirmPasswordBox;
        private TextBlock _warningMessageTextBlock;
        private TextBox _passwordPlaceolder;

	private SettingsViewModel _viewModel;
	private IModalViewPresenter _modalPresenter;

	public SettingsView()
	{
            InitializeComponent();
	}	

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/SettingsView.xaml");
        }

        /// <summary>
        /// Each box receives its view model value before its PasswordChanged handler is attached,
        /// so that first assignment does not write back into the view model.
        /// </summary>
        protected override void OnInitialized(object sender, EventArgs args)
        {
            _modalPresenter = ServiceLocator.Instance.Container.Resolve<IModalViewPresenter>();

            _viewModel = ServiceLocator.Instance.Container.Instantiate<SettingsViewModel>();
            DataContext = _viewModel;

            _currentPasswordBox = FindName("CurrentPasswordBox") as PasswordBox;
            _newPasswordBox = FindName("NewPasswordBox") as PasswordBox;
            _confirmPasswordBox = FindName("ConfirmPasswordBox") as PasswordBox;
            _warningMessageTextBlock = FindName("WarningMessageTextBlock") as TextBlock;
            _passwordPlaceolder = FindName("PasswordPlaceholder") as TextBox;

            _currentPasswordBox.Password = _viewModel.Password;
            _viewModel.PropertyChanged += propertyChanged_Password;
            _currentPasswordBox.PasswordChanged += currentPasswrodBox_PasswordChanged;

            _newPasswordBox.Password = _viewModel.NewPassword;
            _viewModel.PropertyChanged += propertyChanged_NewPassword;
            _newPasswordBox.PasswordChanged += newPasswrodBox_PasswordChanged;

            _confirmPasswordBox.Password = _viewModel.ConfirmPassword;
            _viewModel.PropertyChanged += propertyChanged_ConfirmPassword;
            _confirmPasswordBox.PasswordChanged += confirmPasswrodBox_PasswordChanged;

            _viewModel.PropertyChanged += propertyChanged_WarningMessage;
            
            // The placeholder is filled once here, and again whenever the user settings report a
            // new PasswordLength.
            updatePasswordPlaceholder();
            _viewModel.UserSettings.PropertyChanged += propertyChanged_PasswordLength;
        }

        protected override void OnUnloaded(object sender, global::Noesis.RoutedEventArgs args)
        {
        }

	public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
	{
		// The caller's callback and parameters are not passed on. The view model gets
		// requestNavigation instead, so only names handled there lead to any navigation.
		_viewModel.NavigateTo(requestNavigation, null);
	}

	public void RequestNavigateFrom(Action navigateFrom)
	{
		navigateFrom();
	}

	public void NavigateFrom(Action navigationEnded)
	{
		// The view model gets an empty completion callback and navigationEnded is called at once,
		// so leaving does not wait for the view model.
		_viewModel.NavigateFrom(() => {});
		navigationEnded();
	}

	/// <summary>
	/// Only LoginView is handled; other names are ignored. The login view is shown through the
	/// modal presenter first and then navigated to. Any navigation request it makes calls its
	/// RequestNavigateFrom with a callback that removes it from the presenter.
	/// </summary>
	private void requestNavigation(string viewName, object[] args)
	{
		if (viewName.Equals("LoginView"))
		{
			var view = new LoginView();
			_modalPresenter.Show(view);
			view.NavigateTo((viewName2, args2) =>
			{
				view.RequestNavigateFrom(() => _modalPresenter.Remove(view));
			}, null);
			return;
		}
	}

        /// <summary>
        /// Writes the box only for Password changes; the NewPassword and ConfirmPassword handlers
        /// filter their own names the same way.
        /// </summary>
        private void propertyChanged_Password(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("Password"))
            {
                return;
            }

            _currentPasswordBox.Password = _viewModel.Password;
        }

        private void currentPasswrodBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.Password = _currentPasswordBox.Password;
        }

        private void propertyChanged_NewPassword(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("NewPassword"))
            {
                return;
            }

            _newPasswordBox.Password = _viewModel.NewPassword;
        }

        private void newPasswrodBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.NewPassword = _newPasswordBox.Password;
        }

        private void propertyChanged_ConfirmPassword(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("ConfirmPassword"))
            {
                return;
            }

            _confirmPasswordBox.Password = _viewModel.ConfirmPassword;
        }

        private void confirmPasswrodBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.ConfirmPassword = _confirmPasswordBox.Password;
        }

        private void propertyChanged_WarningMessage(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("WarningMessage"))
            {
                return;
            }

            // Collapsed for null or empty messages, so the block takes no space when there is
            // nothing to warn about.
            if (String.IsNullOrEmpty(_viewModel.WarningMessage))
            {
                _warningMessageTextBlock.Visibility = Visibility.Collapsed;
                return;
            }

            _warningMessageTextBlock.Visibility = Visibility.Visible;
        }

        private void propertyChanged_PasswordLength(object sender, PropertyChangedEventArgs args)
        {
            if(!args.PropertyName.Equals("PasswordLength"))
            {
                return;
            }

            updatePasswordPlaceholder();
        }

        /// <summary>
        /// A PasswordLength of -1 shows a fixed four stars. Any other value gives one star per
        /// character, so 6 gives ******, while 0 or another negative value gives an empty string
        /// because the loop never runs.
        /// </summary>
        private void updatePasswordPlaceholder()
        {
            if (_viewModel.UserSettings.PasswordLength == -1)
            {
                _passwordPlaceolder.Text = "****";
                return;
            }

            String text = "";
            for (int i = 0; i < _viewModel.UserSettings.PasswordLength; i++)
            {
                text += "*";
            }

            _passwordPlaceolder.Text = text;
        }
    }
}
