/*
 * Shows an article list and, only when the application type is Coach, lets the user drag a Scene
 * onto an article to add it through the view model's AddSceneToArticleCommand. Initialization
 * resolves user settings and the view model, finds the named elements and subscribes to the shared
 * DragDropManager's drag events, to pointer events on the list and to view model property changes.
 * During a drag, onDragStart resets a per-article permission cache, onDragOver opens a popup on
 * the allowed article under the pointer, and onDragDrop runs the command. NavigateTo also sets
 * theme resources from the organisation's colours or from defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using TELTALIA.ViewModels.Shared;
using Noesis;
using OneOf;
using NoesisExtensions.Utilities;
using Brush = Noesis.Brush;
using Button = Noesis.Button;
using FrameworkElement = Noesis.FrameworkElement;
using Point = Noesis.Point;
using Rectangle = Noesis.Rectangle;
using TextBox = Noesis.TextBox;
using UserControl = Noesis.UserControl;
using Thickness = Noesis.Thickness;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class ArticleBrowserView : UserControl, INavigationAware
    {
        /// <summary>
        /// Its ApplicationType gates every drag and pointer handler below; any type other than
        /// Coach makes them return without acting.
        /// </summary>
        private IUSerSettings _userSettings;

        /// <summary>
        /// The list is both the hit-test root and the boundary that stops the visual-tree walks in
        /// the drag handlers.
        /// </summary>
        private ItemsControl _articleList;
        private ScrollViewer _scrollViewer;

        /// <summary>
        /// The article button whose popup was last opened during a drag, kept so that popup can be
        /// closed when the pointer moves to another item or leaves the list.
        /// </summary>
        private Button _lastPackageItemDragedOver;
        
        /// <summary>
        /// The group border's clip is cut around this element's width, so both elements' sizes
        /// drive the clip.
        /// </summary>
        private FrameworkElement _groupNameTextBox;
        private FrameworkElement _groupBorder;
        
        private FrameworkElement _articlesContainer;

        private ArticleBrowserViewModel _viewModel;
        
        /// <summary>
        /// Stored by NavigateTo; the back button's lambda calls it, so it must be set before that
        /// button is pressed.
        /// </summary>
        private Action<string, object[]> _requestNavigation;

        /// <summary>
        /// Caches drop permission by article Uid; a new dictionary is created at each Coach drag
        /// start, so answers never carry over from one drag to the next.
        /// </summary>
        private Dictionary<long, bool> _allowedDragDropForArticle;

        public ArticleBrowserView()
        {
            Initialized += OnInitialized;
            Unloaded += OnUnloaded;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/ArticleBrowserView.xaml");
        }

        /// <summary>
        /// Needs the loaded XAML, since every FindName result here is used right away.
        /// </summary>
        public void OnInitialized(object sender2, EventArgs args)
        {
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _viewModel = ServiceLocator.Instance.Container.Instantiate<ArticleBrowserViewModel>();
            DataContext = _viewModel;

            _articleList = FindName("ArticleList") as ItemsControl;
            _scrollViewer = FindName("ScrollViewer") as ScrollViewer;
            _groupNameTextBox = FindName("GroupNameTextBox") as FrameworkElement;
            FindName("GroupBorder");
            _groupBorder = FindName("GroupBorder") as FrameworkElement;
            _articlesContainer = FindName("ArticlesContainer") as FrameworkElement;
            
            (FindName("BackButtonInList") as Button).Click += (sender, e) => _requestNavigation("PackageBrowser", new object[0]);

            // Both size changes rebuild the same clip, because the cut-out depends on the widths
            // of both the border and the name box.
            _groupNameTextBox.SizeChanged += groupNameTextBox_SizeChanged;
            _groupBorder.SizeChanged += groupBorder_SizeChanged;

            // DragDropManager.Instance is shared, so these handlers stay attached until OnUnloaded
            // removes them.
            DragDropManager.Instance.OnDrag += onDragOver;
            DragDropManager.Instance.OnDragStart += onDragStart;
            DragDropManager.Instance.OnDragDrop += onDragDrop;
            DragDropManager.Instance.OnDragDrop += onDragEnd;

            // Presses are caught in the preview (tunnelling) phase, so a drag can start and mark
            // the event handled before the list's own bubbling handlers see it.
            _articleList.PreviewTouchDown += scenesListbox_PreviewTouchDown;
            _articleList.TouchUp += scenesListbox_TouchUp;

            _articleList.PreviewMouseDown += packageList_PreviewMouseDown;

            _viewModel.PropertyChanged += onViewModelPropertyChange;
        }

        /// <summary>
        /// Removes the same DragDropManager subscriptions added in OnInitialized, so the shared
        /// manager stops calling into this view after it is unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Initialized -= OnInitialized;
            Unloaded -= OnUnloaded;

            DragDropManager.Instance.OnDrag -= onDragOver;
            DragDropManager.Instance.OnDragStart -= onDragStart;
            DragDropManager.Instance.OnDragDrop -= onDragDrop;
            DragDropManager.Instance.OnDragDrop -= onDragEnd;
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            _viewModel.NavigateTo(requestNavigation, parameters);

            // Organisation colours are used only when an organisation exists and both its package
            // and background colour strings are non-empty; all four resources are then set and the
            // method returns. PortalBackgroundColor holds a Color, while the other three hold
            // brushes.
            if (_viewModel.Organisation != null &&
                !String.IsNullOrEmpty(_viewModel.Organisation.OrganisationPackageColor) &&
                !String.IsNullOrEmpty(_viewModel.Organisation.OrganisationBackgroundColor))
            {
                Resources["PortalPackageColor"] =
                    new SolidColorBrush(ColorFactory.FromRgb(_viewModel.Organisation.OrganisationPackageColor));
                Resources["PortalBackgroundColor"] =
                    ColorFactory.FromRgb(_viewModel.Organisation.OrganisationBackgroundColor);
                Resources["PortalStatusIconColor"] = new SolidColorBrush(ColorFactory.FromRgba(1f, 1f, 1f, 1f));
                Resources["PortalButtonColor"] =
                    new SolidColorBrush(ColorFactory.FromRgb(_viewModel.Organisation.OrganisationPackageColor));
                return;
            }

            // Fallback theme: white package colour, a fully transparent background, and the
            // TELTALIABlue resource for status icons and buttons.
            Resources["PortalPackageColor"] = new SolidColorBrush(ColorFactory.FromRgb(1f, 1f, 1f));
            Resources["PortalBackgroundColor"] = ColorFactory.FromRgba(0f, 0f, 0f, 0f);
            Resources["PortalStatusIconColor"] = FindResource("TELTALIABlue");
            Resources["PortalButtonColor"] = FindResource("TELTALIABlue");
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            _viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _viewModel.NavigateFrom(navigationEnded);
        }

        private void groupNameTextBox_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            _groupBorder.Clip = GetGeometryToExcludeElementFromRendering(_groupBorder, _groupNameTextBox);
        }

        private void groupBorder_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            _groupBorder.Clip = GetGeometryToExcludeElementFromRendering(_groupBorder, _groupNameTextBox);
        }

        private void onViewModelPropertyChange(object sender, PropertyChangedEventArgs args)
        {
            // The articles container gets a margin of 10 while an article group is selected and 0
            // when none is; other property names are ignored.
            if (args.PropertyName == "SelectedArticleGroup")
            {
                if (_viewModel.SelectedArticleGroup == null)
                {
                    _articlesContainer.Margin = new Thickness(0);
                    return;
                }

                _articlesContainer.Margin = new Thickness(10);
            }
        }

        /// <summary>
        /// Builds a closed path along the element's outline that leaves out a rectangular notch.
        /// The notch is as wide as elementToExclude, centred horizontally on the element, and runs
        /// from y = 50 down to the element's bottom. For a 300 by 100 element and a 100-wide
        /// excluded element, s = 100 and s2 = 200, giving M 0 0 L 0 100 L 100 100 L 100 50 L 200 50
        /// L 200 100 L 300 100 L 300 0 L 0 0 z. The clip then hides x 100 to 200, y 50 to 100.
        /// </summary>
        private Geometry GetGeometryToExcludeElementFromRendering(FrameworkElement element,
            FrameworkElement elementToExclude)
        {
            var f = FloatToString(element.ActualWidth);
            var f2 = FloatToString(element.ActualHeight);
            var s = FloatToString(element.ActualWidth / 2f - elementToExclude.ActualWidth / 2f);
            var s2 = FloatToString(element.ActualWidth / 2f + elementToExclude.ActualWidth / 2f);

            return Geometry.Parse("M 0 0 L 0 " + f2 +
                                      " L " + s + " " + f2 +
                                      " L " + s + " 50 " +
                                      "L " + s2 + " 50 " +
                                      "L " + s2 + " " + f2 +
                                      " L " + f + " " + f2 +
                                      " L " + f + " 0 L 0 0 z");
        }

        /// <summary>
        /// Invariant culture keeps the decimal point as '.'. A comma separator would be read by
        /// Geometry.Parse as a break between coordinates, turning 12,5 into two numbers.
        /// </summary>
        private string FloatToString(float f)
        {
            return f.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Looks the answer up by article Uid in the per-drag dictionary, with the lambda asking
        /// AddSceneToArticleCommand.CanExecute for this scene and article. The dictionary is
        /// created by onDragStart, and the key is the article alone, so within one drag the cached
        /// answer does not vary by scene.
        /// </summary>
        private Boolean isDragDropAllowed(ArticleItemViewModel articleItem, Scene scene)
        {
            return _allowedDragDropForArticle.GetOrCreate(articleItem.Article.Uid,
                () =>
                {
                    return articleItem != null
                           && _viewModel.AddSceneToArticleCommand.CanExecute(new AddSceneToArticleCommandParameter()
                           {
                               Scene = scene,
                               ArticleItem = articleItem
                           });
                });
        }

        /// <summary>
        /// In Coach mode, each drag starts with an empty permission cache.
        /// </summary>
        private void onDragStart(object data)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            _allowedDragDropForArticle = new Dictionary<long, Boolean>();
        }

        private void onDragOver(object data, Func<global::Noesis.UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            // Acts only for Scene data while an organisation is loaded. The list-relative
            // position, shifted up by the scroll viewer's vertical offset, must lie strictly
            // inside the list's actual width and height. Outside those bounds, the last opened
            // popup is closed and forgotten.
            if (data is Scene scene && _viewModel.Organisation != null)
            {
                var groupPoint = translateDragPosition(getPosition(_articleList)) -
                                 new Point() { Y = _scrollViewer.VerticalOffset };
                if (groupPoint.X < _articleList.ActualWidth && groupPoint.X > 0)
                {
                    if (groupPoint.Y < _articleList.ActualHeight && groupPoint.Y > 0)
                    {
                        // A hit test that finds nothing leaves the tracked popup as it is.
                        var item = Noesis.VisualTreeHelper.HitTest(_articleList,
                            translateDragPosition(getPosition(_articleList))).VisualHit;

                        if (item != null)
                        {
                            ContentPresenter element = null;

                            // Climbs from the hit visual to the nearest ContentPresenter, which is
                            // one item's container. The walk stops at the list itself, so element
                            // stays null when the pointer is over the list but not over an item.
                            var sender = item as DependencyObject;
                            while (sender != null)
                            {
                                if (sender is ContentPresenter)
                                {
                                    element = sender as ContentPresenter;
                                    break;
                                }

                                if (sender == _articleList)
                                    break;

                                sender = Noesis.VisualTreeHelper.GetParent(sender);
                            }

                            try
                            {
                                if (element == null)
                                {
                                    if (_lastPackageItemDragedOver != null)
                                    {
                                        setPopupOpen(_lastPackageItemDragedOver, false);
                                    }

                                    return;
                                }

                                // The item's first visual child must contain an element named Grid
                                // that is a Button; that button's popup is the one shown for the
                                // item.
                                var child = Noesis.VisualTreeHelper.GetChild(element, 0) as FrameworkElement;
                                var button = child.FindName("Grid") as Button;
                                if (button == null)
                                {
                                    if (_lastPackageItemDragedOver != null)
                                    {
                                        setPopupOpen(_lastPackageItemDragedOver, false);
                                    }
                                    _lastPackageItemDragedOver = null;
                                    return;
                                }

                                // Item data contexts are OneOf values: T0 is an article item that
                                // may accept a scene, and T1 is an article group, which is
                                // rejected. Any other data, a group, or a drop that is not allowed
                                // ends the hover on this item.
                                if (!(element.DataContext is
                                    OneOf<ArticleItemViewModel, ArticleGroup> articleItemOrGroup)
                                    || articleItemOrGroup.IsT1 ||
                                    !isDragDropAllowed(articleItemOrGroup.AsT0, data as Scene))
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                    _lastPackageItemDragedOver = null;
                                    return;
                                }

                                // The previous popup is closed before the new one opens, so only
                                // the button now under the pointer shows its popup on this path.
                                if (_lastPackageItemDragedOver != null)
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                }

                                setPopupOpen(button, true);
                                _lastPackageItemDragedOver = button;
                            }
                            catch
                            {
                                // Any exception while inspecting the item closes the tracked popup
                                // and clears the tracking, so the drag simply continues.
                                if (_lastPackageItemDragedOver != null)
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                }

                                _lastPackageItemDragedOver = null;
                            }
                        }
                    }
                    else
                    {
                        if (_lastPackageItemDragedOver != null)
                        {
                            setPopupOpen(_lastPackageItemDragedOver, false);
                        }

                        _lastPackageItemDragedOver = null;
                    }
                }
                else
                {
                    if (_lastPackageItemDragedOver != null)
                    {
                        setPopupOpen(_lastPackageItemDragedOver, false);
                    }

                    _lastPackageItemDragedOver = null;
                }
            }
        }

        private void onDragDrop(object data, Func<global::Noesis.UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            // Uses the same bounds check, hit test and tree walk as onDragOver; a miss on the item
            // or its Grid button simply returns.
            if (data is Scene scene && _viewModel.Organisation != null)
            {
                var groupPoint = translateDragPosition(getPosition(_articleList));
                if (groupPoint.X < _articleList.ActualWidth && groupPoint.X > 0)
                {
                    if (groupPoint.Y < _articleList.ActualHeight && groupPoint.Y > 0)
                    {
                        var item = Noesis.VisualTreeHelper.HitTest(_articleList,
                            translateDragPosition(getPosition(_articleList))).VisualHit;

                        if (item != null)
                        {
                            ContentPresenter element = null;

                            var sender = item as DependencyObject;
                            while (sender != null)
                            {
                                if (sender is ContentPresenter)
                                {
                                    element = sender as ContentPresenter;
                                    break;
                                }

                                if (sender == _articleList)
                                    break;

                                sender = Noesis.VisualTreeHelper.GetParent(sender);
                            }

                            try
                            {
                                if (element == null)
                                {
                                    return;
                                }

                                var child = (Noesis.VisualTreeHelper.GetChild(element, 0) as FrameworkElement);
                                var button = child.FindName("Grid") as Button;
                                if (button == null)
                                {
                                    return;
                                }

                                // This is a direct cast, so a DataContext of another type throws
                                // InvalidCastException. The empty catch below swallows it, and the
                                // drop is ignored.
                                var articleItemOrGroup =
                                    (OneOf<ArticleItemViewModel, ArticleGroup>)element.DataContext;
                                if (articleItemOrGroup.IsT1 ||
                                    !isDragDropAllowed(articleItemOrGroup.AsT0, data as Scene))
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                    _lastPackageItemDragedOver = null;
                                    return;
                                }
                                
                                // The command receives the dropped scene and the article item
                                // whose permission was just checked through the cache.
                                _viewModel.AddSceneToArticleCommand.Execute(new AddSceneToArticleCommandParameter()
                                {
                                    Scene = data as Scene,
                                    ArticleItem = articleItemOrGroup.AsT0
                                });

                                setPopupOpen(button, true);
                                _lastPackageItemDragedOver = button;
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // Paths that reach this point close the tracked popup, so the drop does not leave
                // it open.
                if (_lastPackageItemDragedOver != null)
                {
                    setPopupOpen(_lastPackageItemDragedOver, false);
                }
            }
        }

        /// <summary>
        /// Returns a new point with the same coordinates; both drag handlers pass positions through
        /// it.
        /// </summary>
        private Point translateDragPosition(Point p)
        {
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// Looks for an element named Popup in the button's name scope; a button without one is
        /// left unchanged.
        /// </summary>
        private void setPopupOpen(Button button, bool isOpen)
        {
            var popup = button.FindName("Popup") as Popup;
            if (popup == null)
            {
                return;
            }

            popup.IsOpen = isOpen;
        }

        private void packageList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            // Once a drag has started, Handled stops the press from travelling further, so the
            // list does not also treat it as an ordinary press.
            if (checkForDragStart(e.GetPosition))
            {
                e.Handled = true;
            }
        }

        private void scenesListbox_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            if (checkForDragStart(e.GetTouchPoint))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hit-tests the list at the pointer; a drag starts only when the hit visual lies inside an
        /// element named DragIcon. The payload is the Package of the PackageItemViewModel that is
        /// the content of the ContentPresenter above the item's element named Button. StartDrag
        /// also gets the PackageIcon geometry, a transparent brush, an opaque black brush and the
        /// position function.
        /// </summary>
        private Boolean checkForDragStart(Func<UIElement, Point> getPosition)
        {
            var item = Noesis.VisualTreeHelper.HitTest(_articleList,
                getPosition(_articleList)).VisualHit as Noesis.Visual;

            var packageIcon = item.GetParentByName<FrameworkElement>(_articleList, "DragIcon");
            
            if (packageIcon != null)
            {
                var viewmodel = item.GetParentByName<FrameworkElement>(_articleList, "Button")
                    .GetParentOfType<ContentPresenter>(_articleList)
                    .Content as PackageItemViewModel;

                var brush = new SolidColorBrush();
                brush.Color = Color.FromArgb(255, 0, 0, 0);
                var transparentBrush = new SolidColorBrush();
                transparentBrush.Color = Color.FromArgb(0, 0, 0, 0);
                var geo = FindResource("PackageIcon") as Geometry;
                DragDropManager.Instance.StartDrag(viewmodel.Package, transparentBrush, brush,
                    geo, getPosition);

                return true;
            }

            return false;
        }

        /// <summary>
        /// In Coach mode, lifting a touch releases every touch capture the list holds.
        /// </summary>
        private void scenesListbox_TouchUp(object sender, TouchEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }

            _articleList.ReleaseAllTouchCaptures();
        }

        private void onDragEnd(object sender, Func<UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
            }
        }
    }
}
