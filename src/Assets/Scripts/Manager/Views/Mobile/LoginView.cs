/*
 * Drives a login panel that swaps between login, reset-password and register sub-panels, and keeps
 * the PasswordBox contents in step with a LoginViewModel. The constructor subscribes OnInitialized
 * and then loads the markup. OnInitialized creates the view model, sets it as DataContext, looks
 * up named elements and wires the click, PasswordChanged and PropertyChanged handlers. Passwords
 * flow both ways: edits in a box are pushed into the view model, and view-model changes to
 * Password or ConfirmPassword are written back into the boxes. Navigation forwards the host's
 * callback to the view model, and the leave methods just run the continuation.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using System.ComponentModel;
    using Noesis;
    using TELTALIA.ViewModels.Shared;
    using Zenject;
    
    
    public class LoginView : UserControl
    {
        private LoginViewModel _viewModel;
        private Button _forgotPasswordButton;
        private Button _backButton;
        private Button _registerButton;
        private Button _backButtonInRegister;
        private FrameworkElement _loginContainer;
        private FrameworkElement _resetPasswordContainer;
        private FrameworkElement _registerContainer;
        private PasswordBox _passwordInput;
        private PasswordBox _passwordRegisterInput;
        private PasswordBox _passwordConfirmationRegisterInput;
        
        public LoginView()
        {
            // Hooked up before the markup is loaded, so the handler is already attached when
            // Initialized fires.
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/LoginView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // The view model comes from the dependency container so its dependencies are injected.
            // It becomes DataContext so that XAML bindings resolve against it.
            this._viewModel = ServiceLocator.Instance.Container.Instantiate<LoginViewModel>();
            this.DataContext = _viewModel;

            // Each lookup uses `as`, so a missing or wrongly typed element yields null and the
            // matching subscription below throws a NullReferenceException.
            this._forgotPasswordButton = this.FindName("ForgotPasswordButton") as Button;
            this._backButton = this.FindName("BackButton") as Button;
            this._registerButton = this.FindName("RegisterButton") as Button;
            this._backButtonInRegister = this.FindName("BackButtonInRegister") as Button;
            this._loginContainer = this.FindName("LoginContainer") as FrameworkElement;
            this._resetPasswordContainer = this.FindName("ResetPasswordContainer") as FrameworkElement;
            this._registerContainer = this.FindName("RegisterContainer") as FrameworkElement;
            this._passwordInput = this.FindName("PasswordInput") as PasswordBox;
            this._passwordRegisterInput = this.FindName("PasswordRegisterInput") as PasswordBox;
            this._passwordConfirmationRegisterInput = this.FindName("PasswordConfirmationRegisterInput") as PasswordBox;

            this._backButton.Click += goToLoginPanel;
            this._forgotPasswordButton.Click += goToResetPasswordPanel;
            this._registerButton.Click += goToRegisterPanel;
            this._backButtonInRegister.Click += goToLoginPanelFromRegister;
            // Two separate handlers on the same event, each filtering on its own property name.
            this._viewModel.PropertyChanged += password_PropertyChanged;
            this._viewModel.PropertyChanged += confirmPassword_PropertyChanged;
            // The login box and the register box both write the same Password property.
            // password_PropertyChanged then copies that value into both boxes, so text typed in
            // one also appears in the other.
            this._passwordInput.PasswordChanged += passwordInput_PasswordChanged;
            _passwordRegisterInput.PasswordChanged += passwordRegisterInput_PasswordChanged;
            _passwordConfirmationRegisterInput.PasswordChanged += passwordConfirmationdRegisterInput_PasswordChanged;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // Only the callback reaches the view model. The parameters array is not forwarded, and
            // null is passed in its place.
            _viewModel.NavigateTo(navigationRequest, null);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            // The continuation runs synchronously with no teardown, and a null argument throws.
            navigateFrom.Invoke();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Unlike RequestNavigateFrom, a null continuation is tolerated and nothing happens.
            if (navigationEnded != null)
            {
                navigationEnded.Invoke();
            }
        }

        /// <summary>
        /// Returns from the reset-password panel and leaves the register panel's visibility as it
        /// is.
        /// </summary>
        private void goToLoginPanel(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Visible;
            _resetPasswordContainer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Returns from the register panel and leaves the reset-password panel's visibility as it
        /// is.
        /// </summary>
        private void goToLoginPanelFromRegister(object sender, RoutedEventArgs args)
        {
            _loginContainer.Visibility = Visibility.Visible;
            _registerContainer.Visibility = Visibility.Collapsed;
        }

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

        private void requestNavigation(string name, params object[] args)
        {
            this.Visibility = Visibility.Collapsed;
        }

        private void passwordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._viewModel.Password = this._passwordInput.Password;
        }

        private void passwordConfirmationdRegisterInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The confirmation box has its own view-model property, so it never overwrites
            // Password.
            this._viewModel.ConfirmPassword = this._passwordConfirmationRegisterInput.Password;
        }

        private void passwordRegisterInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._viewModel.Password = this._passwordRegisterInput.Password;
        }

        private void password_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(!args.PropertyName.Equals("Password"))
            {
                return;
            }

            // Both boxes get the value, whichever box or view-model code changed it.
            this._passwordInput.Password = this._viewModel.Password;
            this._passwordRegisterInput.Password = this._viewModel.Password;
        }

        private void confirmPassword_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(!args.PropertyName.Equals("ConfirmPassword"))
            {
                return;
            }

            this._passwordConfirmationRegisterInput.Password = this._viewModel.ConfirmPassword;
        }
    }
}
