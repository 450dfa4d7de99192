/*
 * Shows the coach's package list, a nested package group view, and drag and drop through the
 * shared DragDropManager. OnInitialized creates the view model, looks up named XAML parts, and
 * subscribes to the singleton's drag events and the list's press events. OnUnloaded removes the
 * drag subscriptions again. Pressing a package's drag icon starts a package drag. A scene or team
 * dragged over a Single package opens that package's popup, and dropping it there adds it through
 * the item's commands. NavigateTo installs an internal callback that switches between the list and
 * the group view locally and forwards every other view name outward.
 */
using GALLANIX;
using GALLANIX.MVVM;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using Noesis;
using System;
using System.Linq;
using Zenject;

namespace TELTALIA.Views.Coach
{
    public class PackageBrowserView : UserControl, INavigationAware
    {
        /// <summary>
        /// Every handler here except onDragEnd returns at once unless ApplicationType is Coach.
        /// </summary>
        private IUSerSettings _userSettings;
        private Noesis.ItemsControl _packageList;
        /// <summary>
        /// This is the item button whose popup was last opened during a drag. The handlers close it
        /// before opening another popup, or when the pointer leaves the items.
        /// </summary>
        private Noesis.Button _lastPackageItemDragedOver;
        private FrameworkElement _packagesContainer;
        private FrameworkElement _dragIconVisibilityPlaceholder;
        private ScrollViewer _scrollViewer;
        

        private PackageBrowserViewModel _viewModel;
        /// <summary>
        /// This nested view is shown in place of _packagesContainer when the internal navigation
        /// asks for PackageGroup.
        /// </summary>
        private PackageGroupView _packageGroupView;
        /// <summary>
        /// This outer callback is stored by NavigateTo. requestNavigationDelegate and the Package
        /// branch of onDragOver send view names through it.
        /// </summary>
        private Action<string, object[]> _requestNavigation;
        /// <summary>
        /// This holds the pointer position, relative to _packageList, at the moment a package drag
        /// starts. onDragOver compares against it and onDragEnd resets it to the origin.
        /// </summary>
        private Point _mousePosition;

        #region Public Methods

        public PackageBrowserView()
        {
            this.Initialized += OnInitialized;
            this.Unloaded += OnUnloaded;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/PackageBrowserView.xaml");
        }

        #endregion

        #region Event Handlers

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _viewModel = ServiceLocator.Instance.Container.Instantiate<PackageBrowserViewModel>();
            this.DataContext = _viewModel;

            // These lookups depend on names in PackageBrowserView.xaml. A name that is not found,
            // or an element of another type, leaves the field null.
            _packageList = this.FindName("PackageList") as Noesis.ItemsControl;
            _scrollViewer = this.FindName("ScrollViewer") as ScrollViewer;
            _packagesContainer = this.FindName("PackagesContainer") as FrameworkElement;
            _dragIconVisibilityPlaceholder = this.FindName("DragIconVisibilityPlaceholder") as FrameworkElement;
            _packageGroupView = this.FindName("PackageGroupView") as PackageGroupView;
            // onDragDrop and onDragEnd are both attached to OnDragDrop. Multicast handlers run in
            // subscription order, so the drop is handled before the start position is reset.
            Singleton<DragDropManager>.Instance.OnDrag += onDragOver;

            Singleton<DragDropManager>.Instance.OnDragDrop += onDragDrop;
            Singleton<DragDropManager>.Instance.OnDragDrop += onDragEnd;
            

            // Preview events arrive before the list's own handling, so a press that starts a drag
            // can be marked handled before the list reacts to it.
            _packageList.PreviewTouchDown += scenesListbox_PreviewTouchDown;
            _packageList.TouchUp += scenesListbox_TouchUp;
            _packageList.PreviewMouseDown += packageList_PreviewMouseDown;
            
        }

        /// <summary>
        /// The DragDropManager singleton outlives this view, so its three subscriptions are removed
        /// here. Otherwise it would keep calling into an unloaded view.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.Initialized -= OnInitialized;
            this.Unloaded -= OnUnloaded;
            Singleton<DragDropManager>.Instance.OnDrag -= onDragOver;
            Singleton<DragDropManager>.Instance.OnDragDrop -= onDragDrop;
            Singleton<DragDropManager>.Instance.OnDragDrop -= onDragEnd;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _requestNavigation = navigateAway;
            // The view model receives requestNavigationDelegate rather than navigateAway, so its
            // PackageBrowser and PackageGroup requests are handled inside this view.
            _viewModel.NavigateTo(requestNavigationDelegate, parameters);
            // If the group view is still visible, it is navigated to again with the same internal
            // callback and no parameters.
            if (_packageGroupView.Visibility == Visibility.Visible)
            {
                _packageGroupView.NavigateTo(requestNavigationDelegate, null);
            }
            
            // The drag icon placeholder is shown only when DragDropManager reports Package as a
            // registered type.
            if (Singleton<DragDropManager>.Instance.HasRegisteredType(typeof(Package)))
            {
                _dragIconVisibilityPlaceholder.Visibility = Visibility.Visible;
            }
            else
            {
                _dragIconVisibilityPlaceholder.Visibility = Visibility.Collapsed;
            }
        }

        public void RequestNavigateFrom(Action requestNavigation)
        {
            _viewModel.RequestNavigateFrom(requestNavigation);
        }

        public void NavigateFrom(Action navigationEnded)
        {
            UnityEngine.Debug.Log("Package browser view: Navigat from");
            _viewModel.NavigateFrom(navigationEnded);
        }

        /// <summary>
        /// SelectedGroup is cleared first in every case. PackageGroup with args collapses the
        /// package list container, shows the group view and passes args on to it. PackageBrowser
        /// reloads the list through UpdatePackageList and shows the container again. Any other name
        /// goes to _requestNavigation, so NavigateTo must have run before then.
        /// </summary>
        private void requestNavigationDelegate(string viewName, params object[] args)
        {
            
            _viewModel.SelectedGroup = null;
            if (viewName.Equals("PackageBrowser") || viewName.Equals("PackageGroup"))
            {
                if (viewName.Equals("PackageBrowser"))
                {
                    _viewModel.UpdatePackageList();
                    _packageGroupView.Visibility = Visibility.Collapsed;
                    _packagesContainer.Visibility = Visibility.Visible;
                }
                if (viewName.Equals("PackageGroup"))
                {
                    _packageGroupView.Visibility = Visibility.Visible;
                    _packagesContainer.Visibility = Visibility.Collapsed;
                    _packageGroupView.NavigateTo(requestNavigationDelegate, args);
                }
            }
            else
            {
                _requestNavigation(viewName, args);
            }
        }

        /// <summary>
        /// This runs on each drag movement. For a Scene or Team over a Single package, it opens
        /// that item's popup and remembers its button. Leaving the list, hitting no item, or
        /// hitting a package of another type closes the remembered popup. For a dragged Package, it
        /// requests navigation once the pointer is far enough from the drag start.
        /// </summary>
        private void onDragOver(object data, Func<UIElement, Point> getPosition)
        {
            if(_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }

            if (data is Scene || data is Team)
            {
                // The bounds check uses the pointer shifted up by the scroll viewer's
                // VerticalOffset, but the hit test below uses the unshifted point. For example,
                // with ActualHeight 600, an offset of 200 and the pointer at Y 700 relative to the
                // list, the check sees Y 500 and passes.
                Vector itemsBounds = translateDragPosition(getPosition(_packageList)) - new Point() { Y = _scrollViewer.VerticalOffset };
                // The bounds are exclusive, so a point at exactly 0 or on the far edge counts as
                // outside.
                if (itemsBounds.X < _packageList.ActualWidth && itemsBounds.X > 0 && itemsBounds.Y < _packageList.ActualHeight && itemsBounds.Y > 0)
                {
                    DependencyObject hitVisual = VisualTreeHelper.HitTest(_packageList, this.translateDragPosition(getPosition(_packageList))).VisualHit as DependencyObject;
                    if (hitVisual != null)
                    {
                        ContentPresenter objectUnderMouse = null;

                        // The walk climbs from the hit visual to the nearest ContentPresenter,
                        // whose DataContext is read as the item's view model below. It stops at
                        // _packageList so the search never leaves the list.
                        DependencyObject current = hitVisual;
                        while(current != null)
                        {
                            if(current is ContentPresenter)
                            {
                                objectUnderMouse = current as ContentPresenter;
                                break;
                            }
                            if(current == _packageList)
                            {
                                break;
                            }
                            current = VisualTreeHelper.GetParent(current);
                        }
                        try
                        {
                            if (objectUnderMouse == null)
                            {
                                // The popup is closed here but the field keeps its button, so the
                                // next hovered item closes that popup again before opening its
                                // own.
                                if (_lastPackageItemDragedOver != null)
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                }
                                return;
                            }
                            // The item template's root must contain an element named Grid that is
                            // a Button. setPopupOpen looks for that button's Popup.
                            var button = (VisualTreeHelper.GetChild(objectUnderMouse, 0) as FrameworkElement).FindName("Grid") as Noesis.Button;
                            if (button == null)
                            {
                                setPopupOpen(_lastPackageItemDragedOver, false);
                                _lastPackageItemDragedOver = null;
                            }
                            else
                            {
                                PackageItemViewModel packageItem = objectUnderMouse.DataContext as PackageItemViewModel;

                                // A package whose type is not Single closes the previous popup and
                                // opens none.
                                if (packageItem != null && packageItem.Package.Type != PackageType.Single)
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                    _lastPackageItemDragedOver = null;
                                    return;
                                }


                                if (_lastPackageItemDragedOver != null)
                                {
                                    setPopupOpen(_lastPackageItemDragedOver, false);
                                }
                                setPopupOpen(button, true);
                                _lastPackageItemDragedOver = button;
                            }
                        }
                        catch
                        {
                            // Any exception while resolving the item closes the remembered popup
                            // and forgets it.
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
            // For a dragged Package, navigation to AnyView is requested through the stored
            // callback when NoesisHelper.Norm of the start position and the current position
            // exceeds 30. The check runs on every drag event, so the request can be made more than
            // once per drag.
            if (data is Package)
            {
                if(NoesisHelper.Norm(_mousePosition, getPosition(_packageList)) > 30)
                {
                    _requestNavigation("AnyView", null);
                }
            }
        }

        /// <summary>
        /// This handles a drop in Coach mode. It finds the item under the point the same way
        /// onDragOver does. It then adds a Scene or Team through that item's AddSceneCommand or
        /// AddTeamCommand when CanExecute allows it.
        /// </summary>
        private void onDragDrop(object data, Func<UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            // you can drag the sceneItem or a package itemview model

            if (data is Scene || data is Team || data is PackageItemViewModel)
            {
                // No scroll offset is subtracted here, so the bounds check and the hit test use
                // the same point.
                Point itemsBounds = translateDragPosition(getPosition(_packageList));
                if (itemsBounds.X< _packageList.ActualWidth && itemsBounds.X > 0 && itemsBounds.Y < _packageList.ActualHeight && itemsBounds.Y > 0)
                {
                    DependencyObject hitVisual = VisualTreeHelper.HitTest(_packageList, this.translateDragPosition(getPosition(_packageList))).VisualHit as DependencyObject;
                    if (hitVisual != null)
                    {
                        ContentPresenter objectUnderMouse = null;

                        DependencyObject current = hitVisual;
                        while (current != null)
                        {
                            if (current is ContentPresenter)
                            {
                                objectUnderMouse = current as ContentPresenter;
                                break;
                            }
                            if (current == _packageList)
                            {
                                break;
                            }
                            current = VisualTreeHelper.GetParent(current);
                        }
                        try
                        {
                            if (objectUnderMouse == null)
                            {
                                return;
                            }
                            var button = (VisualTreeHelper.GetChild(objectUnderMouse, 0) as FrameworkElement).FindName("Grid") as Noesis.Button;
                            if (button == null)
                            {
                                return;
                            }
                            else
                            {
                                PackageItemViewModel packageItem = objectUnderMouse.DataContext as PackageItemViewModel;
                                if(data is Scene &&packageItem.AddSceneCommand.CanExecute(data))
                                {
                                    packageItem.AddSceneCommand.Execute(data);
                                }
                                if (data is Team && packageItem.AddTeamCommand.CanExecute(data))
                                {
                                    packageItem.AddTeamCommand.Execute(data);
                                }

                                // The target's button becomes the remembered one, so the close
                                // after the try acts on it.
                                setPopupOpen(button, true);
                                _lastPackageItemDragedOver = button;
                            }
                        }
                        catch
                        {
                            
                        }
                    }

                }
                // This line is reached after a drop outside the list, after a successful add, and
                // after an exception swallowed by the empty catch. It is not reached when no item
                // or item button was found, because those paths return early. It closes whichever
                // popup is remembered.
                if (_lastPackageItemDragedOver != null)
                {
                    setPopupOpen(_lastPackageItemDragedOver, false);
                }
            }
        }

        /// <summary>
        /// Returns a new Point with the same X and Y, so positions pass through unchanged.
        /// </summary>
        private Point translateDragPosition(Point p)
        {
            return new Point() { X = p.X, Y = p.Y };
        }

        /// <summary>
        /// Looks up an element named Popup in the button's name scope and sets IsOpen on it.
        /// Buttons without one are left alone.
        /// </summary>
        private void setPopupOpen(Noesis.Button button, bool isOpen)
        {
            Popup popup = button.FindName("Popup") as Popup;
            if(popup == null)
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
            // Marking the press handled once it has started a drag keeps the list from also
            // handling it.
            if (checkForDragStart((uie) => e.GetPosition(uie)))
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
            if(checkForDragStart((uie) => e.GetTouchPoint(uie)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hit-tests the press point in _packageList and starts a drag only when the hit lies
        /// inside an ancestor named DragIcon. The item is found by climbing to the ancestor named
        /// Button, then to its ContentPresenter, whose Content is the PackageItemViewModel. Its
        /// Package is handed to DragDropManager with a transparent and an opaque black brush, the
        /// PackageIcon geometry and the position callback. The start point is stored for
        /// onDragOver, and the method returns true only when a drag was started.
        /// </summary>
        private bool checkForDragStart(Func<UIElement, Point> getPosition)
        {
            HitTestResult mouseOver = VisualTreeHelper.HitTest(_packageList, getPosition(_packageList));
            
            Visual element = mouseOver.VisualHit as Visual;
            FrameworkElement grid = element.GetParentByName<FrameworkElement>(_packageList, "DragIcon");
            if (grid != null)
            {
                PackageItemViewModel packageItem =
                element.GetParentByName<FrameworkElement>(_packageList, "Button")
                    .GetParentOfType<ContentPresenter>(_packageList)
                    .Content
                as PackageItemViewModel;

                Noesis.Geometry shape = FindResource("PackageIcon") as Noesis.Geometry;
                Singleton<DragDropManager>
                    .Instance
                    .StartDrag(packageItem.Package,
                    new SolidColorBrush(Noesis.Color.FromArgb(0, 0, 0, 0)),
                    new SolidColorBrush(Noesis.Color.FromArgb(255, 0, 0, 0)),
                    shape,
                    getPosition);
                _mousePosition = getPosition(_packageList);
                return true;
                
            }
            return false;
        }

        private void scenesListbox_TouchUp(object sender, TouchEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
            {
                return;
            }
            // Lifting a finger releases every touch the list has captured.
            _packageList.ReleaseAllTouchCaptures();
        }

        /// <summary>
        /// This handler has no Coach check, so the stored drag start is reset on every drop
        /// whatever the application type.
        /// </summary>
        private void onDragEnd(object sender, Func<UIElement, Point> getPosition)
        {
            _mousePosition = new Point(0, 0);
        }

        #endregion
    }
}
