/*
 * Code-behind for the video tutorials screen. It creates its view model on initialization, hands
 * it the navigation callback and parameters, and lets navigation away finish immediately without
 * any animation.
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
    public class VideoTutorialsView : NoesisUserControl, INavigationAware
    {
        private VideoTutorialsViewModel _viewModel;
        private Action _navigationEnded;

        public VideoTutorialsView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/VideoTutorialsView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // The view model comes from the service container and becomes the DataContext, so the
            // XAML binds to that same instance.
            _viewModel = ServiceLocator.Instance.Container.Instantiate<VideoTutorialsViewModel>();
            DataContext = _viewModel;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _viewModel.NavigateTo(navigateAway, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _navigationEnded = navigationEnded;
            // The callback is stored and then called at once, so the caller learns immediately
            // that the view has finished leaving.
            _navigationEnded();
        }
    }
}
