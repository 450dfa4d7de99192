using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;

namespace TELTALIA.Views.Coach
{
	/// <summary>
	/// Note editing dialog. Its close button hands control back through the navigation callback
	/// given to NavigateTo.
	/// </summary>
	public class EditNoteWindow : NoesisUserControl
	{
        private EditNoteViewModel _viewModel;
        private Button _closeButton;
        private Button _discardButton;
        private Action<string, object[]> _navigationRequest;

        public EditNoteWindow()
        {
            InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditNoteWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditNoteViewModel>();
            DataContext = _viewModel;
            _closeButton = FindName("CloseButton") as Button;
            // This subscription is paired with the removal in OnUnloaded.
            _closeButton.Click += OnClose;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            _closeButton.Click -= OnClose;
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

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // NavigateTo must run before the button is clicked, or the callback is still null.
            _navigationRequest("AnyView", null);
        }
    }
}
