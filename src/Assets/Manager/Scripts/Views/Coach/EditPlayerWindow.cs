using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;

namespace TELTALIA.Views.Coach
{
    /// <summary>
    /// This derives from plain UserControl, so it wires its own Initialized handler instead of
    /// overriding OnInitialized.
    /// </summary>
    public class EditPlayerWindow : UserControl
    {
        private EditPlayerViewModel _viewModel;
        private Button _closeButton;
        private Action<string, object[]> _navigationRequest;

        public EditPlayerWindow()
        {
            // The handler is attached before the XAML loads and unsubscribes itself, so setup runs
            // once.
            Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditPlayerWindow.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            Initialized -= OnInitialized;
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditPlayerViewModel>();
            DataContext = _viewModel;

            _closeButton = FindName("CloseButton") as Button;
            // There is no unload handler here, so this subscription remains for the window's
            // lifetime.
            _closeButton.Click += onCloseButtonClick;
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }
        
        private void onCloseButtonClick(object sender, RoutedEventArgs e)
        {
            _navigationRequest("AnyView", null);
        }
    }
}
