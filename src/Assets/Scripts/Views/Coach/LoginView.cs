/*
 * Runs the login screen, which switches between a login panel, a reset-password panel and a
 * registration panel inside one control. A view model resolved from the service container serves
 * as its data context. Password boxes are kept in sync by hand in both directions: each box's
 * PasswordChanged writes into the view model, and the view model's PropertyChanged writes back
 * into the boxes. The control starts collapsed and becomes visible when a host calls NavigateTo.
 * Whenever its view model asks to navigate elsewhere, it collapses again before the host's
 * callback runs.
 */
using Noesis;
using System;
using GALLANIX.UI.UserControls;
using GALLANIX.MVVM;
using TELTALIA.ViewModels.Shared;

namespace TELTALIA.Views.Coach
{
    public class LoginView : NoesisUserControl, INavigationAware
    {
        private IUSerSettings _userSettings;
        private LoginViewModel _viewModel;

        private Button _forgotPasswordButton, _backButton, _registerButton, _backButtonInRegister;
        private FrameworkElement _loginContainer, _resetPasswordContainer, _registerButtonContainer, _registerContainer;
        private PasswordBox _passwordInput, _passwordRegisterInput, _passwordConfirmationRegisterInput;
        private Image _coachBackground, _playerBackground;
        private Button _loginButton;
        /// <summary>
        /// Host callback saved by NavigateTo; requestNavigation hides this control and then
        /// forwards the request to it.
        /// </summary>
        private Action<string, object[]> _navigationRequest;

        public LoginView()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/LoginView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {

            // Each FindName below must find its element: a missing one leaves its field null, and
            // the event wiring that follows then throws NullReferenceException.
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _viewModel = ServiceLocator.Instance.Container.Instantiate<LoginViewModel>();

            this.DataContext = _viewModel;

            _forgotPasswordButton = FindName("ForgotPasswordButton") as Button;
            _backButton = FindName("BackButton") as Button;
            _registerButton = FindName("RegisterButton") as Button;
            _backButtonInRegister = FindName("BackButtonInRegister") as Button;

            _loginContainer = FindName("LoginContainer") as FrameworkElement;
            _resetPasswordContainer = FindName("ResetPasswordContainer") as FrameworkElement;
            _registerButtonContainer = FindName("RegisterButtonContainer") as FrameworkElement;
            _registerContainer = FindName("RegisterContainer") as FrameworkElement;

            _passwordInput = FindName("PasswordInput") as PasswordBox;
            _passwordRegisterInput = FindName("PasswordRegisterInput") as PasswordBox;
            _passwordConfirmationRegisterInput = FindName("PasswordConfirmationRegisterInput") as PasswordBox;
 
            _coachBackground = FindName("CoachBackground") as Image;
            _playerBackground = FindName("PlayerBackground") as Image;
            _loginButton = FindName("LoginButton") as Button;

            // Each secondary panel has its own back button. Each back handler hides only the panel
            // it belongs to before showing the login panel again.
            _backButton.Click += goToLoginPanel;
            _forgotPasswordButton.Click += goToResetPasswordPanel;
            _registerButton.Click += goToRegisterPanel;
            _backButtonInRegister.Click += goToLoginPanelFromRegister;

            // Two handlers on the same event, each filtering by property name. A change to
            // Password updates both the login and register boxes, while ConfirmPassword updates
            // only the confirmation box.
            _viewModel.PropertyChanged += password_PropertyChanged;
            _viewModel.PropertyChanged += confirmPassword_PropertyChanged;


            // The login box and the register box both write the single view-model Password, so
            // typing in one is mirrored into the other through password_PropertyChanged.
            _passwordInput.PasswordChanged += passwordInput_PasswordChanged;
            _passwordRegisterInput.PasswordChanged += passwordRegisterInput_PasswordChanged;
            _passwordConfirmationRegisterInput.PasswordChanged += passwordConfirmationdRegisterInput_PasswordChanged;

            // Stays hidden until a host calls NavigateTo.
            this.Visibility = Visibility.Collapsed;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The parameters are not forwarded, and the view model receives the private
        /// requestNavigation wrapper rather than the host callback. A request from the view model
        /// therefore first collapses this control and then reaches the host.
        /// </summary>
        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            this.Visibility = Visibility.Visible;
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(requestNavigation, null);
        }

        /// <summary>
        /// Leaving is never delayed: the callback runs at once.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        /// <summary>
        /// Only collapses the control; navigationEnded is not invoked here.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Used by the reset-password panel's back button, so only that panel is hidden.
        /// </summary>
        private void goToLoginPanel(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Visible;
            _resetPasswordContainer.Visibility = Visibility.Collapsed;
        }
        private void goToLoginPanelFromRegister(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Visible;
            _registerContainer.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// The login panel and the chosen secondary panel swap visibility, so only one of them is
        /// shown after each click.
        /// </summary>
        private void goToResetPasswordPanel(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Collapsed;
            _resetPasswordContainer.Visibility = Visibility.Visible;
        }
        private void goToRegisterPanel(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Collapsed;
            _registerContainer.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Example: if the view model requests "FileBrowserView" with some args, the control
        /// collapses and the same name and args go to the callback stored by NavigateTo. NavigateTo
        /// must therefore have run first, or _navigationRequest is null.
        /// </summary>
        private void requestNavigation(string name, params object[] args)
        {
            this.Visibility = Visibility.Collapsed;
            _navigationRequest(name, args);
        }

        private void passwordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.Password = _passwordInput.Password;
        }

        private void passwordConfirmationdRegisterInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.ConfirmPassword = _passwordConfirmationRegisterInput.Password;
        }

        private void passwordRegisterInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.Password = _passwordRegisterInput.Password;
        }

        /// <summary>
        /// PropertyName must be non-null because it is compared with Equals; any name other than
        /// "Password" returns immediately.
        /// </summary>
        private void password_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("Password")) return;

            _passwordInput.Password = _viewModel.Password;
            _passwordRegisterInput.Password = _viewModel.Password;
        }

        /// <summary>
        /// Only the registration confirmation box reflects ConfirmPassword; the login panel has no
        /// confirmation field.
        /// </summary>
        private void confirmPassword_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("ConfirmPassword")) return;

            _passwordConfirmationRegisterInput.Password = _viewModel.ConfirmPassword;
        }

    }
}
