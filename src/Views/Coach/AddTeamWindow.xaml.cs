/*
 * Hosts a window that loads its XAML when constructed, creates its view model from the service
 * container on initialization and wires the close and discard buttons. NavigateTo keeps the
 * caller's request callback and passes it, with the parameters, on to the view model. Both button
 * handlers then request the same target view with an empty argument array. Unloading detaches
 * those handlers and drops the button references.
 */
using System;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using UserControl = Noesis.UserControl;
using EventArgs = Noesis.EventArgs;


namespace TELTALIA.Views.Coach
{
    public class AddTeamWindow : NoesisUserControl
    {
        private AddTeamViewModel _viewModel;
        private Button _closeButton;
        private Button _discardButton;
        /// <summary>
        /// Stored by NavigateTo and invoked by both click handlers, so navigation must have
        /// happened before a button is clicked.
        /// </summary>
        private Action<string, object[]> _requestNavigation;

        public AddTeamWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/AddTeamWindow.xaml");
        }

        protected override void OnInitialized(object sender2, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<AddTeamViewModel>();
            DataContext = _viewModel;
            _closeButton = FindName("CloseButton") as Button;
            _discardButton = FindName("DiscardButton") as Button;

            _closeButton.Click += onCloseButtonClick;
            _discardButton.Click += onDiscardButtonClick;
        }

        /// <summary>
        /// Unsubscribes before clearing the fields, because the fields are the only way this code
        /// reaches the buttons' Click events.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DataContext = _viewModel;
            _closeButton.Click -= onCloseButtonClick;
            _discardButton.Click -= onDiscardButtonClick;
            _closeButton = null;
            _discardButton = null;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _requestNavigation = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        /// <summary>
        /// Leaves at once by invoking the callback.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }

        private void onCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Close and discard behave identically here: both ask for the same view with no
            // arguments.
            _requestNavigation("AnyView", new object[0]);
        }

        private void onDiscardButtonClick(object sender, RoutedEventArgs e)
        {
            _requestNavigation("AnyView", new object[0]);
        }
    }
}
