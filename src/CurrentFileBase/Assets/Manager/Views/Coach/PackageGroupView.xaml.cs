/*
 * Shows the packages of one group in a list and makes that list both a drop target and a drag
 * source for the shared DragDropManager. OnInitialized resolves the services, creates the view
 * model as DataContext, finds the named XAML parts and hooks the drag and pointer events. The
 * host's callback from NavigateTo is stored, and the view model is given navigateToView instead,
 * so its requests either open the add-package window or go back to the host. While a Scene or Team
 * is dragged, onDragOver finds the item under the pointer and opens that item's popup, and
 * onDragDrop hands a dropped Scene to the item's AddSceneCommand. Pressing an item's DragIcon
 * starts a drag of that item's Package, and all drag and pointer handling is skipped unless the
 * application type is Coach.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using Noesis;
using NoesisExtensions.Utilities;
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using EventArgs = Noesis.EventArgs;
using GUI = Noesis.GUI;

namespace TELTALIA.Views.Coach
{
    public class PackageGroupView : UserControl, INavigationAware
    {
        private IUSerSettings _userSettings;
        private PackageGroupViewModel _viewModel;
        private Button _closeButton;
        private FrameworkElement _dragIconVisibilityPlaceholder;
        private ItemsControl _packageList;

        /// <summary>
        /// Button of the item whose popup was opened last during a drag. The drag handlers close
        /// this popup before opening another one, and clear the field when the pointer leaves a
        /// valid target.
        /// </summary>
        private Button _lastPackageItemDragedOver;
        /// <summary>
        /// Set in NavigateTo. The close button and navigateToView call it, so NavigateTo has to run
        /// before either of them is used.
        /// </summary>
        private Action<string, object[]> _requestNavigation;

        /// <summary>
        /// Created once in OnInitialized and reopened every time the view model asks for
        /// "AddPackageToGroup".
        /// </summary>
        private AddPackageToGroupWindow _addPackageToGroupWindow;

        private IWindowContentPresenter _widowContentPresenter;

        public PackageGroupView()
        {
            // The real setup happens in OnInitialized, because it needs the named parts that
            // LoadComponent builds from the XAML.
            Initialized += OnInitialized;
            Unloaded += OnUnloaded;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/PackageGroupView.xaml");
        }

        public void OnInitialized(object sender, EventArgs args)
        {
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();

            // Instantiate builds a new view model for this view with its dependencies injected,
            // while Resolve returns services already registered in the container.
            _viewModel = ServiceLocator.Instance.Container.Instantiate<PackageGroupViewModel>();
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();

            DataContext = _viewModel;

            // These casts are used without null checks, so the XAML must define elements of these
            // types with exactly these names.
            _closeButton = FindName("CloseButton") as Button;
            _packageList = FindName("PackageList") as ItemsControl;
            _dragIconVisibilityPlaceholder = FindName("DragIconVisibilityPlaceholder") as FrameworkElement;

            // The close button skips the view model and asks the host for PackageBrowser directly.
            _closeButton.Click += (s, e) => { _requestNavigation("PackageBrowser", null); };

            _addPackageToGroupWindow = new AddPackageToGroupWindow();

            // Each drag handler checks application type, visibility and payload type itself before
            // it acts.
            DragDropManager.Instance.OnDrag += onDragOver;
            DragDropManager.Instance.OnDragDrop += onDragDrop;

            // Presses are caught in the Preview (tunneling) phase, so a press on a drag icon can
            // be marked handled before the item's own controls receive it.
            _packageList.PreviewTouchDown += scenesListbox_PreviewTouchDown;
            _packageList.TouchUp += scenesListbox_TouchUp;
            _packageList.PreviewMouseDown += packageList_PreviewMouseDown;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Initialized -= OnInitialized;
            Unloaded -= OnUnloaded;
        }

        /// <summary>
        /// Passes navigateToView rather than the host callback to the view model, so every request
        /// from the view model is routed through this view first.
        /// </summary>
        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;

            _viewModel.NavigateTo(navigateToView, parameters);

            // The drag icon placeholder is visible only when DragDropManager reports a registered
            // type for Package.
            if (DragDropManager.Instance.HasRegisteredType(typeof(Package)))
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
            _viewModel.NavigateFrom(navigationEnded);
        }

        /// <summary>
        /// "AddPackageToGroup" is handled here by opening the window. Any other name is passed to
        /// the host callback with its arguments unchanged.
        /// </summary>
        private void navigateToView(string viewName, object[] args)
        {
            if (viewName.Equals("AddPackageToGroup"))
            {
                _widowContentPresenter.Open(_addPackageToGroupWindow);

                // The window's callback ignores the view name and arguments it receives. Any
                // request from the window ends it through NavigateFrom and then closes the
                // presenter.
                _addPackageToGroupWindow.NavigateTo((viewNAme, windowArgs) =>
                {
                    _addPackageToGroupWindow.NavigateFrom(() =>
                    {
                        _widowContentPresenter.Close();
                    });
                },
                    args);
            }
            else if (viewName.Equals("PackageBrowser"))
            {
                _requestNavigation(viewName, args);
            }
            else
            {
                _requestNavigation(viewName, args);
            }
        }

        /// <summary>
        /// Tracks which package item a dragged Scene or Team is over and keeps only that item's
        /// popup open.
        /// </summary>
        private void onDragOver(object data, Func<UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
                return;

            if (!IsVisible)
                return;

            if (!(data is Scene) && !(data is Team))
                return;

            // The position is relative to the list, and the bounds test excludes the edges. For
            // example, with ActualWidth 300, X must satisfy 0 < X < 300.
            Point p = translateDragPosition(getPosition(_packageList));

            if (p.X < _packageList.ActualWidth && p.X > 0 && p.Y < _packageList.ActualHeight && p.Y > 0)
            {
                // The hit is the deepest visual under the point. The loop climbs parents until it
                // reaches a ContentPresenter (an item container) or the list itself, so
                // itemContainer is null when the point lies on the list's own chrome.
                DependencyObject dragoverObject = VisualTreeHelper.HitTest(_packageList, translateDragPosition(getPosition(_packageList))).VisualHit;

                if (dragoverObject == null)
                    return;

                ContentPresenter itemContainer = null;

                while ((dragoverObject != null) && (dragoverObject as ContentPresenter) == null &&
                       dragoverObject != _packageList)
                {
                    dragoverObject = VisualTreeHelper.GetParent(dragoverObject);
                }

                itemContainer = dragoverObject as ContentPresenter;

                // Any exception in the item inspection below closes the tracked popup and forgets
                // its button.
                try
                {
                    if (itemContainer == null)
                    {
                        if (_lastPackageItemDragedOver != null)
                            setPopupOpen(_lastPackageItemDragedOver, false);

                        return;
                    }

                    var itemVisualChild = VisualTreeHelper.GetChild(itemContainer, 0) as FrameworkElement;

                    // The item template's root must contain an element named "Grid" that is a
                    // Button, since that button owns the popup.
                    var button = itemVisualChild.FindName("Grid") as Button;

                    if (button == null)
                    {
                        setPopupOpen(_lastPackageItemDragedOver, false);
                        _lastPackageItemDragedOver = null;

                        return;
                    }

                    PackageInGroupViewModel itemData = itemContainer.DataContext as PackageInGroupViewModel;

                    // Only packages of type Single accept the payload, so hovering any other type
                    // closes the tracked popup. If the DataContext is not a
                    // PackageInGroupViewModel, the code falls through: the old popup closes and no
                    // new one opens.
                    if (itemData != null && itemData.Package.Type != PackageType.Single)
                    {
                        setPopupOpen(_lastPackageItemDragedOver, false);
                        _lastPackageItemDragedOver = null;
                        return;
                    }

                    // When the pointer stays on the same item, its popup is closed and then
                    // reopened straight away.
                    if (_lastPackageItemDragedOver != null)
                    {
                        setPopupOpen(_lastPackageItemDragedOver, false);
                    }

                    if (itemData != null)
                    {
                        setPopupOpen(button, true);

                        _lastPackageItemDragedOver = button;
                    }
                }
                catch (Exception)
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
                // The pointer is outside the list bounds, so the popup is closed and no item is
                // tracked.
                if (_lastPackageItemDragedOver != null)
                {
                    setPopupOpen(_lastPackageItemDragedOver, false);
                }

                _lastPackageItemDragedOver = null;
            }
        }

        /// <summary>
        /// Finishes a drag over the list. Only a Scene changes data; a Team passes the filter but
        /// only affects the popups.
        /// </summary>
        private void onDragDrop(object data, Func<UIElement, Point> getPosition)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
                return;

            if (!IsVisible)
                return;

            if (data is Scene || data is Team)
            {
                Point p = translateDragPosition(getPosition(_packageList));

                if (p.X < _packageList.ActualWidth && p.X > 0 && p.Y < _packageList.ActualHeight && p.Y > 0)
                {
                    DependencyObject dragoverObject = VisualTreeHelper.HitTest(_packageList, translateDragPosition(getPosition(_packageList))).VisualHit;

                    if (dragoverObject == null)
                        return;

                    ContentPresenter itemContainer = null;

                    while ((dragoverObject != null) && (dragoverObject as ContentPresenter) == null &&
                           dragoverObject != _packageList)
                    {
                        dragoverObject = VisualTreeHelper.GetParent(dragoverObject);
                    }

                    itemContainer = dragoverObject as ContentPresenter;

                    try
                    {
                        // A return inside this block leaves the whole method, so the popup-closing
                        // step at the end is skipped for this drop.
                        if (itemContainer == null)
                            return;

                        var itemVisualChild = VisualTreeHelper.GetChild(itemContainer, 0) as FrameworkElement;

                        var button = itemVisualChild.FindName("Grid") as Button;

                        if (button == null)
                            return;

                        PackageInGroupViewModel itemPackageInGroup = itemContainer.DataContext as PackageInGroupViewModel;

                        if (data is Scene)
                        {
                            // CanExecute is checked first, so the item's command decides whether
                            // the scene may be added to that package.
                            if (itemPackageInGroup.AddSceneCommand.CanExecute(data))
                            {
                                itemPackageInGroup.AddSceneCommand.Execute(data);
                            }
                        }

                        // The popup opened here is tracked and then closed by the step after the
                        // bounds test, before the handler returns.
                        setPopupOpen(button, true);

                        _lastPackageItemDragedOver = button;
                    }
                    catch (Exception ex)
                    {
                        // Failures are only written to the Unity log, and the drop is abandoned.
                        Debug.Log(ex.Message);

                        Debug.Log(ex.StackTrace);
                    }
                }

                // Runs for every Scene or Team drop that did not return early, whether inside or
                // outside the list, and closes the last tracked popup. The field itself is left
                // set.
                if (_lastPackageItemDragedOver != null)
                {
                    setPopupOpen(_lastPackageItemDragedOver, false);
                }
            }
        }

        /// <summary>
        /// Returns a point with the same X and Y. Both drag handlers pass positions through it
        /// before the bounds test and the hit test.
        /// </summary>
        private Point translateDragPosition(Point p)
        {
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// Looks up the element named "Popup" from the given button and ignores the call if there
        /// is none. The button argument is dereferenced, so it must not be null.
        /// </summary>
        private void setPopupOpen(Button button, bool isOpen)
        {
            Popup popup = button.FindName("Popup") as Popup;

            if (popup == null)
                return;

            popup.IsOpen = isOpen;
        }

        private void packageList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
                return;

            // Passing e.GetPosition as a delegate lets the drag manager ask for the pointer
            // position relative to any element later on.
            if (checkForDragStart(e.GetPosition))
            {
                e.Handled = true;
            }
        }

        private void scenesListbox_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
                return;

            // Marking the touch handled keeps the item from reacting to a press that began a drag.
            if (checkForDragStart(e.GetTouchPoint))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Starts a drag only when the pressed visual has an ancestor named "DragIcon" below the
        /// list. From the hit it climbs to the ancestor named "Button" and that button's
        /// ContentPresenter, then drags the item's Package with the PackageIcon geometry. It
        /// returns true only when a drag was started.
        /// </summary>
        private bool checkForDragStart(Func<UIElement, Point> getPosition)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(_packageList, getPosition(_packageList));

            var hitObject = hit.VisualHit as Visual;

            FrameworkElement dragOverBorder = VisualTreeUtilityMethods.GetParentByName<FrameworkElement>(hitObject, _packageList, "DragIcon");

            if (dragOverBorder != null)
            {
                FrameworkElement button = VisualTreeUtilityMethods.GetParentByName<FrameworkElement>(hitObject, _packageList, "Button");

                ContentPresenter cp =
                    VisualTreeUtilityMethods.GetParentOfType<ContentPresenter>(button, _packageList);

                PackageInGroupViewModel vm = cp.Content as PackageInGroupViewModel;

                Geometry g = FindResource("PackageIcon") as Geometry;

                // The two brushes are built from RGBA values with alpha 0 and alpha 1, and the
                // drag manager receives them together with the icon geometry.
                DragDropManager.Instance.StartDrag(vm.Package, new SolidColorBrush(ColorFactory.FromRgba(0f, 0f, 0f, 0f)),
                    new SolidColorBrush(ColorFactory.FromRgba(0f, 0f, 0f, 1f)),
                    g,
                    getPosition);

                return true;
            }

            return false;
        }

        private void scenesListbox_TouchUp(object sender, TouchEventArgs e)
        {
            if (_userSettings.ApplicationType != ApplicationType.Coach)
                return;

            // Releases every touch capture held by the list when any touch ends.
            _packageList.ReleaseAllTouchCaptures();
        }
    }
}
