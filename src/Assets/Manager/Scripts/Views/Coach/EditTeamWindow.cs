using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;

namespace TELTALIA.Views.Coach
{
	public class EditTeamWindow : NoesisUserControl
	{
        private EditTeamViewModel _viewModel;
        private Button _closeButton;
        private ComboBox _playerPositionSelection;
        private ComboBox _playerSideSelection;
        private Action<string, object[]> _navigationRequest;

        public EditTeamWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditTeamWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditTeamViewModel>();
            DataContext = _viewModel;

            _closeButton = FindName("CloseButton") as Button;
            _closeButton.Click += onCloseButtonClick;
        }

        /// <summary>
        /// Clears the data context and drops the button, so the unloaded window no longer holds the
        /// view model or the click handler.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DataContext = null;
            _closeButton.Click -= onCloseButtonClick;
            _closeButton = null;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        /// <summary>
        /// Both exit steps complete immediately.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        /// <summary>
        /// This passes an empty argument array where the other dialogs pass null. NavigateTo must
        /// have run first, or the callback is still null.
        /// </summary>
        private void onCloseButtonClick(object sender, Noesis.EventArgs args)
        {
            _navigationRequest("AnyView", new object[0]);
        }
    }
}
