using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;

namespace TELTALIA.Views.Coach
{
	/// <summary>
	/// This keeps no callback of its own. The one given to NavigateTo goes straight to the view
	/// model, so only the view model can use it to close the dialog.
	/// </summary>
	public class EditTagsWindow : NoesisUserControl
	{
        private EditTagsViewModel _viewModel;

        public EditTagsWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/EditTagsWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<EditTagsViewModel>();

            DataContext = _viewModel;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }
        
        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _viewModel.NavigateTo(navigationRequest, parameters);
        }

        /// <summary>
        /// Leaves at once, with no confirmation or animation.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }
    }
}
