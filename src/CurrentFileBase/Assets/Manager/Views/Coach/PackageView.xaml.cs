/*
 * A side panel that is either collapsed to a button or open on a list area, which shows one of
 * three browsers (packages, articles, received packages) or the details of one package.
 * _visibility records the current state and decides what the package button, NavigateTo and
 * NavigateFrom do. Child views get requestNavigationDelegate as their callback, so their requests
 * for the known view names are handled here by switching visibility and playing storyboards, and
 * any other name goes to the host callback. The last browser request is remembered, so reopening
 * the panel returns to the same browser. Storyboard Completed handlers finish the steps that must
 * wait for an animation.
 */
using GALLANIX;
using GALLANIX.UI;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using Noesis;
using NoesisExtensions.Utilities;
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.ViewModels.Shared;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class PackageView : UserControl, INavigationAware
    {
        /// <summary>
        /// Panel states: None after NavigateFrom, Button when collapsed, one value for each
        /// browser, and Details while the details view is shown.
        /// </summary>
        enum PackageViewVisibility
        {
            None,
            Button,
            RecievedPackages,
            Articles,
            List,
            PackagesInGroup,
            Details
        }

        private Storyboard _showBrowserAnimation;
        private Storyboard _hideBrowserAnimation;

        private Storyboard _showPackageDetailsAnimation;
        private Storyboard _hidePackageDetailsAnimation;

        private Storyboard _showAnimation;
        private Storyboard _hideAnimation;

        private Storyboard _hideCompleteAnimation;

        private Button _packageButton;

        private PackageViewVisibility _visibility;

        private TextBlock _packageListText;
        private TextBlock _closePackageText;

        private PackageBrowserView _browserView;
        private ArticleBrowserView _articleBrowserView;
        private RecievedPackageBrowserView _recievedPackageBrowserView;
        private PackageDetailsView _detailsView;

        private Localizator _localizator;
        private Action<string, object[]> _requestNavigation;
        /// <summary>
        /// The last browser shown (view name and arguments), recorded for PackageBrowser,
        /// ArticleBrowser and RecievedPackageBrowser. Null means the default PackageBrowser with no
        /// arguments.
        /// </summary>
        private Tuple<string, object[]> _lastListRequest;

        /// <summary>
        /// Details arguments held back until the show-details storyboard completes, then passed to
        /// _detailsView.NavigateTo and cleared.
        /// </summary>
        private object[] _detailsArguments;

        /// <summary>
        /// Completion callback from NavigateFrom. It is invoked once, when HideAnimation completes.
        /// </summary>
        private Action _navigationEnded;

        public PackageView()
        {
            Initialized += OnInitialized;
            Unloaded += OnUnloaded;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/PackageView.xaml");
        }

        public void OnInitialized(object sender, EventArgs args)
        {
            _localizator = ServiceLocator.Instance.Container.Resolve<Localizator>();

            // Storyboards are cast without checks, and those whose Completed is hooked below must
            // exist in the resources.
            _showAnimation = FindResource("ShowAnimation") as Storyboard;
            _hideAnimation = FindResource("HideAnimation") as Storyboard;

            _showBrowserAnimation = FindResource("ShowPackageListAnimation") as Storyboard;
            _showPackageDetailsAnimation = FindResource("ShowPackageDetailsAnimation") as Storyboard;

            _hideBrowserAnimation = FindResource("HidePackageListAnimation") as Storyboard;
            _hidePackageDetailsAnimation = FindResource("HidePackageDetailsAnimation") as Storyboard;

            _hideCompleteAnimation = FindResource("HideCompleteAnimation") as Storyboard;
            
            _packageListText = FindName("PackageListText") as TextBlock;

            _closePackageText = FindName("ClosePackageText") as TextBlock;
            
            _detailsView = FindName("DetailsView") as PackageDetailsView;
            
            _browserView = FindName("BrowserView") as PackageBrowserView;
            
            _articleBrowserView = FindName("ArticleBrowserView") as ArticleBrowserView;
            
            _recievedPackageBrowserView = FindName("RecievedPackageBrowserView") as RecievedPackageBrowserView;
            
            _packageButton = FindName("PackageButton") as Button;
            _packageButton.Click += onPackageButtonClick;

            _showPackageDetailsAnimation.Completed += showPackageDetailsAnimation_Completed;
            _hidePackageDetailsAnimation.Completed += hidePackageDetailsAnimation_Completed;
            _hideAnimation.Completed += hideAnimation_Completed;

            // The panel starts collapsed to its button.
            _visibility = PackageViewVisibility.Button;

            // Dragging a Scene or Team while the panel is collapsed opens the list.
            DragDropManager.Instance.OnDrag += onDragEover;

            // the next user starts from the package list (and the portal from his own memberships)
            ServiceLocator.Instance.Container.Resolve<IUSerSettings>().PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "UserId")
                {
                    _lastListRequest = null;
                }
            };
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Initialized -= OnInitialized;
            Unloaded -= OnUnloaded;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _requestNavigation = navigateAway;
            // The labels are fetched again on each navigation, so they follow the current
            // translation.
            _packageListText.Text = _localizator.GetTranslationByKey("Package_List_Text").ToUpper();
            _closePackageText.Text = _localizator.GetTranslationByKey("Close_Package_List_Text").ToUpper();

            // A single Package argument opens its details directly. For example, NavigateTo(cb,
            // pkg) leads to requestNavigationDelegate("PackageDetails", [pkg]), which shows the
            // details view and passes pkg on once its storyboard completes.
            if (parameters != null && parameters.Length == 1 && parameters[0] is Package == true)
            {
                requestNavigationDelegate("PackageDetails", parameters);
            }else if (_visibility == PackageViewVisibility.Details)
            {
                // If the details view is open, it is asked to leave first; then the panel
                // collapses with HideCompleteAnimation.
                _detailsView.NavigateFrom(() =>
                {
                    _hideCompleteAnimation.Begin();

                    _visibility = PackageViewVisibility.Button;
                });
            }
            else
            {
                _showAnimation.Begin();

                _visibility = PackageViewVisibility.Button;
            }
        }
        
        /// <summary>
        /// Leaving is always granted at once, without asking the child views.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }
        
        public void NavigateFrom(Action navigationEnded)
        {
            if (_visibility == PackageViewVisibility.Details)
            {
                // The details view must finish its own NavigateFrom before the hide animation
                // starts. The host callback is stored and is invoked by hideAnimation_Completed.
                _detailsView.NavigateFrom(() =>
                {
                    _navigationEnded = navigationEnded;

                    _hideAnimation.Begin();

                    _visibility = PackageViewVisibility.None;
                });
            }
            else
            {
                _navigationEnded = navigationEnded;

                _hideAnimation.Begin();

                // The article and received-package browsers are collapsed here, while the package
                // browser's visibility is left as it is.
                if (_visibility == PackageViewVisibility.Articles)
                {
                    _articleBrowserView.Visibility = Visibility.Collapsed;
                }
                else if (_visibility == PackageViewVisibility.RecievedPackages)
                {
                    _recievedPackageBrowserView.Visibility = Visibility.Collapsed;
                }

                _visibility = PackageViewVisibility.None;
            }
        }

        private void hideAnimation_Completed(object sender, EventArgs e)
        {
            // The field is cleared before the call, so each NavigateFrom fires its callback at
            // most once, and a new NavigateFrom started from inside the callback keeps its own.
            Action ended = _navigationEnded;
            _navigationEnded = null;
            ended?.Invoke();
        }

        /// <summary>
        /// The button toggles the panel. From Button it opens the last list; from any browser it
        /// asks that browser to leave, then hides the list and returns to Button; from Details it
        /// closes the details and returns to the last list rather than collapsing.
        /// </summary>
        private void onPackageButtonClick(object sender, RoutedEventArgs args)
        {
            if (_visibility == PackageViewVisibility.Button)
            {
                // The state is set to List first, and requestNavigationDelegate then sets the real
                // state, for example Articles when the last request was ArticleBrowser.
                _visibility = PackageViewVisibility.List;

                requestNavigationDelegate  (GetLastListNavigationRequestOrDefault().Item1, GetLastListNavigationRequestOrDefault().Item2);

                _showBrowserAnimation.Begin();
            }
            else if (_visibility == PackageViewVisibility.Articles)
            {
                _articleBrowserView.NavigateFrom(() =>
                {
                    _hideBrowserAnimation.Begin();

                    _visibility = PackageViewVisibility.Button;
                });
            }
            else if (_visibility == PackageViewVisibility.RecievedPackages)
            {
                _recievedPackageBrowserView.NavigateFrom(() =>
                {
                    _hideBrowserAnimation.Begin();

                    _visibility = PackageViewVisibility.Button;
                });
            }
            else if (_visibility == PackageViewVisibility.List)
            {
                _browserView.NavigateFrom(() =>
                {
                    _hideBrowserAnimation.Begin();

                    _visibility = PackageViewVisibility.Button;
                });
            }
            else if (_visibility == PackageViewVisibility.Details)
            {
                _detailsView.NavigateFrom(() =>
                {
                    requestNavigationDelegate(GetLastListNavigationRequestOrDefault().Item1, GetLastListNavigationRequestOrDefault().Item2);
                });
            }
        }

        private Tuple<string, object[]> GetLastListNavigationRequestOrDefault()
        {
            if (_lastListRequest != null)
            {
                return _lastListRequest;
            }

            // The default is the package browser with an empty argument array.
            return new Tuple<string, object[]>("PackageBrowser", new object[] {});
        }

        /// <summary>
        /// Opens the list only while the panel is in Button state. After the browser is shown, the
        /// state is no longer Button, so later drag events do not reopen it.
        /// </summary>
        private void onDragEover(object data, Func<UIElement, Point> getPosition)
        {
            if (data is Scene || data is Team)
            {
                if (_visibility == PackageViewVisibility.Button && _lastListRequest != null)
                {
                    requestNavigationDelegate(_lastListRequest.Item1, _lastListRequest.Item2);

                    _showBrowserAnimation.Begin();
                }
                else if (_visibility == PackageViewVisibility.Button && _lastListRequest == null)
                {
                    // With no arguments, params passes an empty array. In contrast,
                    // showPackageDetailsAnimation_Completed passes null explicitly.
                    requestNavigationDelegate("PackageBrowser");

                    _showBrowserAnimation.Begin();
                }
            }
        }

        private void showPackageDetailsAnimation_Completed(object sender, EventArgs e)
        {
            // After the details slide in, the stored arguments are handed to the details view.
            // Without stored arguments, the panel falls back to the package browser with null
            // arguments.
            if (_detailsArguments != null)
            {
                _detailsView.NavigateTo(requestNavigationDelegate, _detailsArguments);
                _detailsArguments = null;
            }
            else
            {
                requestNavigationDelegate("PackageBrowser", null);
            }
        }

        private void hidePackageDetailsAnimation_Completed(object sender, EventArgs e)
        {
            // After the details slide out, the package browser is navigated again, this time with
            // null arguments.
            _browserView.NavigateTo(requestNavigationDelegate, null);
        }
        
        /// <summary>
        /// The six known names are handled inside the panel: each first collapses the article,
        /// received and details views, then shows its target. Any other name goes to the host
        /// callback, which is set only in NavigateTo.
        /// </summary>
        private void requestNavigationDelegate(string viewName, params object[] args)
        {
            if (viewName.Equals("PackageBrowser") == true || viewName.Equals("PackageDetails") == true ||
                viewName.Equals("ArticleBrowser") == true || viewName.Equals("ArticleDetails") == true ||
                viewName.Equals("RecievedPackageBrowser") == true || viewName.Equals("AnyView") == true)
            {
                _articleBrowserView.Visibility = Visibility.Collapsed;
                _recievedPackageBrowserView.Visibility = Visibility.Collapsed;
                _detailsView.Visibility = Visibility.Collapsed;

                // Leaving Details starts the hide-details storyboard. Its Completed handler
                // navigates the browser a second time, with null arguments.
                if (viewName.Equals("PackageBrowser") == true)
                {
                    _lastListRequest = new Tuple<string, object[]>(viewName, args);

                    _browserView.Visibility = Visibility.Visible;

                    _browserView.NavigateTo(requestNavigationDelegate, args);

                    if (_visibility == PackageViewVisibility.Details)
                    {
                        _hidePackageDetailsAnimation.Begin();
                    }

                    _visibility = PackageViewVisibility.List;

                    // The PortalBackground resource is replaced with a new brush on each call. The
                    // ArticleBrowser branch sets it from the same RGB components using FromRgb.
                    _browserView.Resources["PortalBackground"] = new SolidColorBrush(ColorFactory.FromRgba(0.7f, 0.3f, 0.9f, 0f));
                }

                if (viewName.Equals("PackageDetails") == true)
                {
                    _detailsView.Visibility = Visibility.Visible;

                    _visibility = PackageViewVisibility.Details;

                    // The arguments are stored right after Begin and read in the storyboard's
                    // Completed handler, so the details view is navigated after the animation.
                    _showPackageDetailsAnimation.Begin();

                    _detailsArguments = args;
                }

                if (viewName.Equals("ArticleBrowser") == true)
                {
                    _lastListRequest = new Tuple<string, object[]>(viewName, args);

                    _browserView.Visibility = Visibility.Collapsed;

                    // This view is navigated before it is made visible, whereas the package
                    // browser branch does it the other way round.
                    _articleBrowserView.NavigateTo(requestNavigationDelegate, args);

                    _articleBrowserView.Visibility = Visibility.Visible;

                    if (_visibility == PackageViewVisibility.Details)
                    {
                        _hidePackageDetailsAnimation.Begin();
                    }

                    _visibility = PackageViewVisibility.Articles;

                    _browserView.Resources["PortalBackground"] = new SolidColorBrush(ColorFactory.FromRgb(0.7f, 0.3f, 0.9f));
                }

                if (viewName.Equals("RecievedPackageBrowser") == true)
                {
                    _lastListRequest = new Tuple<string, object[]>(viewName, args);

                    _recievedPackageBrowserView.NavigateTo(requestNavigationDelegate, args);
                    _recievedPackageBrowserView.Visibility = Visibility.Visible;
                    
                    _browserView.Visibility = Visibility.Collapsed;

                    if (_visibility == PackageViewVisibility.Details)
                    {
                        _hidePackageDetailsAnimation.Begin();
                    }

                    _visibility = PackageViewVisibility.RecievedPackages;
                }

                if (viewName.Equals("AnyView") == true)
                {
                    // AnyView collapses the panel and leaves _lastListRequest unchanged.
                    hidePackageList();
                }
            }
            else
            {
                _requestNavigation(viewName, args);
            }
        }

        /// <summary>
        /// The package browser is made visible and then asked to leave. Its callback hides the list
        /// and returns the panel to Button.
        /// </summary>
        private void hidePackageList()
        {
            _browserView.Visibility = Visibility.Visible;

            _browserView.NavigateFrom(() =>
            {
                _hideBrowserAnimation.Begin();

                _visibility = PackageViewVisibility.Button;
            });
        }
    }
}
