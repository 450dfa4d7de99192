/*
 * Hosts a window whose XAML is loaded from an asset path when it is constructed. On initialization
 * it creates its view model from the service container, makes it the data context and looks up the
 * close and discard buttons, the package list and the empty-list text. NavigateTo stores the
 * caller's request callback and passes it, with the parameters, on to the view model. Both buttons
 * later call that stored callback, and two helpers switch between showing the package list and
 * showing the empty-list text.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using GALLANIX.UI.UserControls;
using Noesis;
using UserControl = Noesis.UserControl;
using EventArgs = Noesis.EventArgs;


namespace TELTALIA.Views.Coach
{
    public class AddPackageToGroupWindow : NoesisUserControl
    {
        private AddPackageToGroupViewModel _viewModel;

        private Button _closeButton;
        private Button _discardButton;
        
        private ListBox _packageList;
        private TextBlock _emptyListText;

        /// <summary>
        /// Set by NavigateTo and invoked by the button handler, so NavigateTo must run before
        /// either button is clicked.
        /// </summary>
        private Action<string, object[]> _navigationRequest;

        public AddPackageToGroupWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/AddPackageToGroupWindow.xaml");
        }

        /// <summary>
        /// Runs after the XAML is loaded, so FindName can resolve the named elements; each as-cast
        /// gives null if an element is missing or has another type.
        /// </summary>
        protected override void OnInitialized(object sender, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<AddPackageToGroupViewModel>();
            DataContext = _viewModel;
            _closeButton = FindName("CloseButton") as Button;
            _discardButton = FindName("DiscardButton") as Button;

            _packageList = FindName("PackageList") as ListBox;

            _emptyListText = FindName("EmptyListText") as TextBlock;

            _closeButton.Click += requetsNavigation;
            _discardButton.Click += requetsNavigation;
        }

        protected override void OnUnloaded(object sender, global::Noesis.RoutedEventArgs args)
        {
        }

	public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            _viewModel.NavigateTo(navigationRequest, parameters);
	}

	/// <summary>
	/// Hands control straight back by invoking the callback, so this view never delays leaving.
	/// </summary>
	public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
	}

	public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
	}

        private void packages_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName.Equals("Packages"))
            {
                if(_viewModel.Packages != null)
                {
                    if(_viewModel.Packages.Count != 0)
                    {
                        showList();
                        return;
                    }

                    showText();
                    return;
                }

                showText();
            }
        }

        private void packages_CollectionChnaged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(_viewModel.Packages.Count != 0)
            {
                showList();
                return;
            }

            showText();
        }

        /// <summary>
        /// Both buttons share this handler and request the same target view name with null
        /// parameters.
        /// </summary>
        private void requetsNavigation(object sender, RoutedEventArgs args)
        {
            _navigationRequest("AnyView", null);
        }

        /// <summary>
        /// showText and showList give the two elements opposite visibilities, so only one of them
        /// takes layout space at a time; Collapsed also removes the hidden one from layout.
        /// </summary>
        private void showText()
        {
            _packageList.Visibility = Visibility.Collapsed;
            _emptyListText.Visibility = Visibility.Visible;
        }

        private void showList()
        {
            _packageList.Visibility = Visibility.Visible;
            _emptyListText.Visibility = Visibility.Collapsed;
        }
    }
}
