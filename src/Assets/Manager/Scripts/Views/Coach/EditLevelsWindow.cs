using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;

namespace TELTALIA.Views.Coach
{
    /// <summary>
    /// Dialog for editing levels, opened by EditFileView. It leaves by calling the navigation
    /// callback it was given, which in EditFileView refreshes attributes and closes the dialog.
    /// </summary>
    public class EditLevelsWindow : NoesisUserControl
	{
        private EditLevelsViewModel _viewModel;
        private Button _closeButton;
        private Button _discardButton;
        private Action<string, object[]> _navigationRequest;

        public EditLevelsWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditLevelsWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditLevelsViewModel>();
            DataContext = _viewModel;

            _closeButton = FindName("CloseButton") as Button;
            _discardButton = FindName("DiscardButton") as Button;

            // Close and Discard take the same path. EditFileView's callback does not use the view
            // name passed to it.
            _closeButton.Click += OnClose;
            _discardButton.Click += OnClose;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            _closeButton.Click -= OnClose;
            _discardButton.Click -= OnClose;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        /// <summary>
        /// There is no confirmation or exit animation, so both callbacks run at once.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            _navigationRequest("AnyView", null);
        }
    }
}
