/*
 * A Noesis settings screen with password-change fields, a club icon and a background colour
 * preview. The password boxes are kept in step with the view model by hand: each box's
 * PasswordChanged writes to the view model, and the view model's PropertyChanged writes back to
 * the box. Club icon bytes come from SynchronizedUserSettings and are decoded into one reused
 * Texture2D. Navigation plays show and hide storyboards, and NavigateFrom reports completion only
 * after the hide storyboard finishes.
 */
namespace TELTALIA.Views.Coach
{
	using System;
	using System.ComponentModel;
	using GALLANIX.MVVM;
	using GALLANIX.UI.UserControls;
	using TELTALIA.DataAccess;
	using TELTALIA.ViewModels.Shared;
	using NoesisExtensions;
	using NoesisExtensions.Utilities;
	using UnityEngine;
	using Zenject;

	public class SettingsView : NoesisUserControl, INavigationAware
	{
		private IUSerSettings _userSettings;
		/// <summary>
		/// The source of the club icon bytes; its ClubIcon change notifications redraw the icon.
		/// </summary>
		private SynchronizedUserSettings _synchronizedUserSettings;

		private Noesis.Storyboard _hideAnimation;
		private Noesis.Storyboard _showAnimation;
		private Noesis.Storyboard _hideResetPasswordContainer;
		private Noesis.PasswordBox _currentPasswordBox;
		private Noesis.PasswordBox _newPasswordBox;
		private Noesis.PasswordBox _confirmPasswordBox;
		private Noesis.TextBlock _warningMessageTextBlock;
		private Noesis.TextBox _passwordPlaceholder;
		private SettingsViewModel _viewModel;
		private Noesis.Border _imageBorder;
		private Noesis.Image _clubIcon;
		private Noesis.Viewbox _clubIconDefault;
		/// <summary>
		/// A single texture reused for every icon load; each LoadImage call replaces its size and
		/// pixels.
		/// </summary>
		private Texture2D _texture;
		/// <summary>
		/// Completion callback stored by NavigateFrom and called by onAnimationCompleted once the
		/// hide storyboard ends.
		/// </summary>
		private Action _navigationEnded;

		public SettingsView()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/SettingsView.xaml");
		}

		protected override void OnInitialized(object sender, Noesis.EventArgs args)
		{
			_userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
			_viewModel = ServiceLocator.Instance.Container.Instantiate<SettingsViewModel>();
			_synchronizedUserSettings = ServiceLocator.Instance.Container.Resolve<SynchronizedUserSettings>();
			DataContext = _viewModel;

			// The texture is created only once, even if initialisation runs again.
			if (_texture == null)
			{
				_texture = new Texture2D(1, 1);
			}

			_showAnimation = FindResource("ShowAnimation") as Noesis.Storyboard;
			_hideAnimation = FindResource("HideAnimation") as Noesis.Storyboard;
			_hideResetPasswordContainer = FindResource("HideResetPasswordContainer") as Noesis.Storyboard;

			//UI Components
			_clubIcon = FindName("ClubIcon") as Noesis.Image;
			_clubIconDefault = FindName("ClubIconDefault") as Noesis.Viewbox;
			_currentPasswordBox = FindName("CurrentPasswordBox") as Noesis.PasswordBox;
			_newPasswordBox = FindName("NewPasswordBox") as Noesis.PasswordBox;
			_confirmPasswordBox = FindName("ConfirmPasswordBox") as Noesis.PasswordBox;
			_warningMessageTextBlock = FindName("WarningMessageTextBlock") as Noesis.TextBlock;
			_passwordPlaceholder = FindName("PasswordPlaceholder") as Noesis.TextBox;
			_imageBorder = FindName("ImageBorder") as Noesis.Border;

			//ViewModel Properties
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

			// With no icon bytes, the default icon stays in whatever visibility the XAML gives it.
			if (_synchronizedUserSettings.ClubIcon != null)
			{
				_clubIconDefault.Visibility = Noesis.Visibility.Collapsed;
				_texture.LoadImage(_synchronizedUserSettings.ClubIcon);
				_clubIcon.Source = new Noesis.TextureSource(_texture);
			}

			// Fills the placeholder now, since it otherwise changes only when PasswordLength
			// changes.
			updatePasswordPlaceholder();
			_viewModel.PropertyChanged += propertyChanged_SelectedBackgroundColor;
			_viewModel.UserSettings.PropertyChanged += propertyChanged_PasswordLength;
			_synchronizedUserSettings.PropertyChanged += propertyChanged_ClubIcon;
		}

		protected override void OnUnloaded(object sender, Noesis.RoutedEventArgs e)
		{
		}

		public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
		{
			// The navigation parameters are dropped, and the view model always receives null.
			_viewModel.NavigateTo(navigationRequest, null);
			// The reset-password container is hidden each time the view is shown, and then the
			// view is animated in.
			_hideResetPasswordContainer.Begin();
			_showAnimation.Begin();
		}

		public void RequestNavigateFrom(Action navigateFrom)
		{
			navigateFrom();
		}

		public void NavigateFrom(Action navigationEnded)
		{
			_navigationEnded = navigationEnded;
			// The view model gets an empty callback; the real completion waits for the hide
			// animation.
			_viewModel.NavigateFrom(() => {});
			// The handler is attached on each call and detached when it runs, so each hide run
			// calls it once.
			_hideAnimation.Completed += onAnimationCompleted;
			_hideAnimation.Begin();
		}

		private void propertyChanged_ClubIcon(object sender, PropertyChangedEventArgs args)
		{
			if (!args.PropertyName.Equals("ClubIcon"))
			{
				return;
			}

			// This returns early if the ClubIcon element was not found.
			if (_clubIcon == null)
			{
				return;
			}

			// A null icon shows the default icon again but leaves the previous image source in
			// place.
			if (_synchronizedUserSettings.ClubIcon == null)
			{
				_clubIconDefault.Visibility = Noesis.Visibility.Visible;
			}

			if (_synchronizedUserSettings.ClubIcon != null)
			{
				_clubIconDefault.Visibility = Noesis.Visibility.Collapsed;
				_texture.LoadImage(_synchronizedUserSettings.ClubIcon);
				_clubIcon.Source = new Noesis.TextureSource(_texture);
			}
		}

		private void propertyChanged_SelectedBackgroundColor(object sender, PropertyChangedEventArgs args)
		{
			if (!args.PropertyName.Equals("SelectedBackgroundColor"))
			{
				return;
			}

			// Only R, G and B are passed to FromRgb, so any alpha on the selected colour is not
			// applied.
			if (_viewModel.SelectedBackgroundColor != null)
			{
				_imageBorder.Background = new Noesis.SolidColorBrush(ColorFactory.FromRgb(_viewModel.SelectedBackgroundColor.R,
					_viewModel.SelectedBackgroundColor.G, _viewModel.SelectedBackgroundColor.B));
			}
		}

		private void propertyChanged_Password(object sender, PropertyChangedEventArgs args)
		{
			if (!args.PropertyName.Equals("Password"))
			{
				return;
			}

			// A view-model change is mirrored into the box; the handler below mirrors box edits
			// back.
			_currentPasswordBox.Password = _viewModel.Password;
		}

		private void currentPasswrodBox_PasswordChanged(object sender, Noesis.RoutedEventArgs e)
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

		private void newPasswrodBox_PasswordChanged(object sender, Noesis.RoutedEventArgs e)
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

		private void confirmPasswrodBox_PasswordChanged(object sender, Noesis.RoutedEventArgs e)
		{
			_viewModel.ConfirmPassword = _confirmPasswordBox.Password;
		}

		private void propertyChanged_WarningMessage(object sender, PropertyChangedEventArgs args)
		{
			if (!args.PropertyName.Equals("WarningMessage"))
			{
				return;
			}

			// Null and empty messages both hide the text block; any other text shows it.
			if (string.IsNullOrEmpty(_viewModel.WarningMessage))
			{
				_warningMessageTextBlock.Visibility = Noesis.Visibility.Collapsed;
			}
			else
			{
				_warningMessageTextBlock.Visibility = Noesis.Visibility.Visible;
			}
		}

		private void propertyChanged_PasswordLength(object sender, PropertyChangedEventArgs args)
		{
			if (!args.PropertyName.Equals("PasswordLength"))
			{
				return;
			}

			updatePasswordPlaceholder();
		}

		private void onAnimationCompleted(object sender, Noesis.EventArgs args)
		{
			// Detaching first stops later runs of the storyboard from calling a stale callback.
			_hideAnimation.Completed -= onAnimationCompleted;
			if (_navigationEnded != null)
			{
				_navigationEnded();
			}
		}

		private void updatePasswordPlaceholder()
		{
			// A length of -1 shows a fixed four-star placeholder instead of a star count.
			if (_viewModel.UserSettings.PasswordLength == -1)
			{
				_passwordPlaceholder.Text = "****";
				return;
			}

			var passwordPlaceholderText = "";

			// One star per character, so a length of 6 gives "******". A length of 0, or any
			// negative length other than -1, gives an empty placeholder because the loop never
			// runs.
			for (int i = 0; i < _viewModel.UserSettings.PasswordLength; i++)
			{
				passwordPlaceholderText += "*";
			}

			_passwordPlaceholder.Text = passwordPlaceholderText;
		}
	}
}
