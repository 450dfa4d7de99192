/*
 * Shows the create-new-file screen: it binds CreateNewFileViewModel, plays a show animation on
 * NavigateTo and hands the host's navigation callback to the view model. When leaving, the view
 * model's NavigateFrom runs first. Only after it completes does this view play the hide animation
 * and, when that ends, call the host back.
 */
using System;
using GALLANIX.MVVM;
using Noesis;

using TELTALIA.ViewModels.Coach;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class CreateNewFileView : GALLANIX.UI.UserControls.NoesisUserControl, INavigationAware
    {
        private Storyboard _hideAnimation;
        private Storyboard _showAnimation;
        private Button _backButton;
        private Action<String, object[]> _navigateAway;
        private Action _navigationEnded;
        private CreateNewFileViewModel _viewModel;

        public CreateNewFileView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/CreateNewFileView.xaml");
        }

        protected override void OnInitialized(object sender, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<CreateNewFileViewModel>();

            DataContext = _viewModel;

            _showAnimation = FindResource("ShowAnimation") as Storyboard;
            _hideAnimation = FindResource("HideAnimation") as Storyboard;
            _backButton = FindName("BackButton") as Button;
            _backButton.Click += onBackButtonClick;
        }

        /// <summary>
        /// Detaches the back handler and drops the stored references once the view is unloaded.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _backButton.Click -= onBackButtonClick;
            _showAnimation = null;
            _hideAnimation = null;
            _backButton = null;
            _navigateAway = null;
        }

        public void NavigateTo(Action<String, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;
            _showAnimation.Begin();
            _viewModel.NavigateTo(navigateAway, parameters);
        }

        /// <summary>
        /// The view model's NavigateFrom serves as the check before leaving here, and it runs again
        /// in NavigateFrom below.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            _viewModel.NavigateFrom(()=>{

                navigateFrom();
            });
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(() => {

                _navigationEnded = navigationEnded;
                // Subscribed just before Begin and removed in onAnimationCompleted, so the host
                // callback runs once per exit.
                _hideAnimation.Completed += onAnimationCompleted;
                _hideAnimation.Begin();
            });
        }

        private void onBackButtonClick(object sender, RoutedEventArgs args)
        {
            // Back always returns to the file browser through the host callback, with no
            // parameters.
            _navigateAway("FileBrowserView", null);
        }

        private void onAnimationCompleted(object sender, EventArgs args)
        {
            _hideAnimation.Completed -= onAnimationCompleted;
            _navigationEnded();
        }
    }
}
