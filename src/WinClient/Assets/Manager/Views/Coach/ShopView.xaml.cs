/*
 * Code-behind for the shop screen. It creates its view model on initialization, plays a show
 * storyboard when navigated to, and plays a hide storyboard when navigated away. It reports the
 * end of navigation only once the hide animation completes. It also turns mouse wheel input on its
 * scroll viewer into horizontal scrolling.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;
using GALLANIX.Localization;
using UnityEngine;
using Type = System.Type;

namespace TELTALIA.Views.Coach
{
    public class ShopView : NoesisUserControl, INavigationAware
    {
        private Storyboard _hideAnimation;
        private Storyboard _showAnimation;
        private ScrollViewer _scrollViewer;
        private ShopViewModel _viewModel;
        private Action _navigationEnded;

        public ShopView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/ShopView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<ShopViewModel>();
            DataContext = _viewModel;

            _showAnimation = FindResource("ShowAnimation") as Storyboard;
            _hideAnimation = FindResource("HideAnimation") as Storyboard;

            _scrollViewer = FindName("ScrollViewer") as ScrollViewer;
            _scrollViewer.PreviewMouseWheel += scrollViewwer_PreviewMouseWheel;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            _scrollViewer.PreviewMouseWheel -= scrollViewwer_PreviewMouseWheel;

            _showAnimation = null;
            _hideAnimation = null;
            _scrollViewer = null;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _viewModel.NavigateTo(navigateAway, parameters);
            _showAnimation.Begin();
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            // Leaving is always allowed, so the request is granted immediately.
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _navigationEnded = navigationEnded;
            // The Completed handler is attached just before Begin and detached in
            // onAnimationCompleted, so each NavigateFrom results in a single call to the stored
            // callback.
            _hideAnimation.Completed += onAnimationCompleted;
            _hideAnimation.Begin();
        }

        private void scrollViewwer_PreviewMouseWheel(object sender, MouseWheelEventArgs args)
        {
            // The wheel delta is divided by four and subtracted from the horizontal offset: a
            // notch of 120 moves 30 units, and scrolling up moves left. Marking the preview event
            // handled keeps the scroll viewer from also scrolling vertically.
            _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - args.Delta / 4f);
            args.Handled = true;
        }

        private void onAnimationCompleted(object sender, Noesis.EventArgs args)
        {
            // Detaching first means the storyboard, which is reused on the next NavigateFrom, does
            // not call this handler again.
            _hideAnimation.Completed -= onAnimationCompleted;
            _navigationEnded();
        }
    }
}
