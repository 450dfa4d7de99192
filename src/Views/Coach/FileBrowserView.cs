/*
 * Lays out a filter panel, a scene list and a details panel across the four columns of a grid, and
 * moves between those layouts with chained DoubleAnimations. OnInitialized resolves services,
 * builds the view model as DataContext, looks up the named XAML elements and wires every handler,
 * so it must run before any navigation call. NavigateTo and NavigateFrom pick one of three layouts
 * from the view model's file-type flags and SelectedScene: only the filter, the filter beside the
 * list, or the list beside the details. Later, selection changes, the back button and the
 * file-type flags switch layouts, and header clicks cycle ListSorting. Pointer movement over an
 * already selected list item starts a drag through DragDropManager.
 */
#define TRACE

using System;
using Noesis;
using NoesisExtensions;
using System.ComponentModel;
using UnityEngine;
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI;
using GALLANIX.UI.UserControls;
using TELTALIA.ViewModels;
using TELTALIA.ViewModels.Shared;
using TELTALIA.Models;

namespace TELTALIA.Views.Coach
{
    public class FileBrowserView : UserControl, INavigationAware
    {
        // Constants
        private static float _sceneListMargin = 40f;

        // Injected services
        IUSerSettings _userSettings;

        // Elements
        private Button _nameHeader;
        private Button _playersHeader;
        private Button _ratingsHeader;
        /// <summary>
        /// The column grids are read only through ActualWidth, as animation targets, so those
        /// targets are meaningful only once layout has run.
        /// </summary>
        private Grid _container;
        private Grid _containerColumn0;
        private Grid _containerColumn1;
        private Grid _containerColumn2;
        private Grid _containerColumn3;
        private Grid _backButtonContainer;
        private Grid _filter;
        private Grid _scenesList;
        private Grid _detailsView;
        private TextBlock _nameHeaderText;
        private TextBlock _playersHeaderText;
        /// <summary>
        /// These Runs and the two header TextBlocks are the six targets whose FontWeight
        /// updateSorting resets and bolds.
        /// </summary>
        private Run _fitnessHeaderText;
        private Run _technicsHeaderText;
        private Run _tacticsHeaderText;
        private Run _funHeaderText;
        private Expander _flagExpander;
        private Expander _levelExpander;
        private Expander _tagExpander;
        private FrameworkElement _attributesContainer;
        private HelpButton _dragSceneHelpButton;
        /// <summary>
        /// Made visible when a drag starts and collapsed again in onDragEnd once a Scene drop is
        /// reported.
        /// </summary>
        private Border _overlay;
        private ListBox _scenesListbox;
        private Button _backButton;

        // Private ViewModel
        FileBrowserViewModel _viewModel;

        //animations helpers
        private bool _ignoreOtherAnimations = false;
        /// <summary>
        /// Stored by NavigateTo; navigationRequest forwards to it every view name that it does not
        /// open as a window itself.
        /// </summary>
        private Action<string, object[]> _navigateAway;
        /// <summary>
        /// Stored by NavigateFrom and invoked from the completion of whichever hide animation runs,
        /// so navigation away ends only after the slide-out finishes.
        /// </summary>
        private Action _navigationEnded;
        private IWindowContentPresenter _widowContentPresenter;

        //decides if running show animation for detail view needed
        private bool scheduledRunAnimationDecision = false;
        /// <summary>
        /// Net count of selected items added minus removed across all selection events that arrive
        /// before the scheduled decision in onSelectScene runs, and reset to 0 after it.
        /// </summary>
        private int addedItemsTotalCount = 0;

        //decides if scenes list container needs to show/hide
        private bool _listIsVisible = false;
        //tells if touch or cursore (mouse left) is used
        private bool _useTouch = false;
        //holds mouse point position
        private Point __mousePosition;
        //holds touch point position 
        private Vector2 _touchDownPoint;

        /// <summary>
        /// The Initialized handler is attached before InitializeComponent, so it is in place before
        /// the XAML is loaded.
        /// </summary>
        public FileBrowserView()
        {
            Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/FileBrowserView.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // Both services are kept in fields: the settings gate every pointer handler in player
            // mode, and the presenter hosts the windows opened by navigationRequest.
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();

            // The view model is created through the container and set as DataContext, so XAML
            // bindings resolve against the same instance that this code reads.
            _viewModel = ServiceLocator.Instance.Container.Instantiate<FileBrowserViewModel>();
            DataContext = _viewModel;

            // Both handlers receive every PropertyChanged notification, and each one filters by
            // property name.
            _viewModel.PropertyChanged += onSortingPropertyChange;
            _viewModel.PropertyChanged += fileTypeCheckedChanged;

            // Each lookup uses an as cast, so an element that is missing or has a different type
            // leaves its field null, and the subscriptions below would then throw.
            _container = FindName("Container") as Grid;
            _containerColumn0 = FindName("ContainerColumn0") as Grid;
            _containerColumn1 = FindName("ContainerColumn1") as Grid;
            _containerColumn2 = FindName("ContainerColumn2") as Grid;
            _containerColumn3 = FindName("ContainerColumn3") as Grid;

            _backButtonContainer = FindName("BackButtonContainer") as Grid;

            _filter = FindName("Filter") as Grid;
            _scenesList = FindName("ScenesList") as Grid;
            _detailsView = FindName("DetailsView") as Grid;

            _nameHeader = FindName("NameHeader") as Button;
            _ratingsHeader = FindName("RatingsHeader") as Button;
            _playersHeader = FindName("PlayersHeader") as Button;

            _nameHeaderText = FindName("NameHeaderText") as TextBlock;
            _playersHeaderText = FindName("PlayersHeaderText") as TextBlock;
            _fitnessHeaderText = FindName("FitnessHeaderText") as Run;
            _technicsHeaderText = FindName("TechnicsHeaderText") as Run;
            _tacticsHeaderText = FindName("TacticsHeaderText") as Run;
            _funHeaderText = FindName("FunHeaderText") as Run;

            _flagExpander = FindName("FlagExpander") as Expander;
            _tagExpander = FindName("TagExpander") as Expander;
            _levelExpander = FindName("LevelExpander") as Expander;
            _attributesContainer = FindName("AttributesContainer") as FrameworkElement;

            _dragSceneHelpButton = FindName("DragSceneHelpButton") as HelpButton;
            _overlay = FindName("Overlay") as Border;
            _scenesListbox = FindName("ScenesListbox") as ListBox;
            _backButton = FindName("BackButton") as Button;

            // The three headers share one click handler, which tells them apart by sender.
            _nameHeader.Click += onSortingPropertyChangeInView;
            _ratingsHeader.Click += onSortingPropertyChangeInView;
            _playersHeader.Click += onSortingPropertyChangeInView;
            _scenesListbox.SelectionChanged += onSelectScene;
            _backButton.Click += onBackButton;
            // All three expanders share one handler, which keeps at most one of them open.
            _flagExpander.Expanded += expanderExpanedeHandler;
            _tagExpander.Expanded += expanderExpanedeHandler;
            _levelExpander.Expanded += expanderExpanedeHandler;
            // PreviewTouchDown, TouchMove, TouchUp and MouseMove together detect a drag gesture
            // that starts on a selected scene.
            _scenesListbox.TouchMove += scenesListbox_TouchMove;
            _scenesListbox.PreviewTouchDown += scenesListbox_PreviewTouchDown;
            _scenesListbox.TouchUp += scenesListbox_TouchUp;
            _scenesListbox.MouseMove += scenesListbox_MouseMove;

            // The drag manager is a singleton, so this handler receives drops from any drag, and
            // onDragEnd reacts only to Scene payloads.
            DragDropManager.Instance.OnDragDrop += onDragEnd;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            // Passing navigationRequest rather than navigateAway lets this view intercept the
            // dialog names before anything reaches the outer navigator.
            _navigateAway = navigateAway;

            // The flag is raised only for these synchronous lines. onSelectScene reads it inside
            // its scheduled task, so what matters is its value when that task runs, not when the
            // selection event fired.
            _ignoreOtherAnimations = true;
            _viewModel.NavigateTo(navigationRequest, parameters);
            // A reset request also collapses all three filter expanders.
            if (FileBrowserViewModel.HasResetParameter(parameters))
            {
                _levelExpander.IsExpanded = false;
                _tagExpander.IsExpanded = false;
                _flagExpander.IsExpanded = false;
            }
            _ignoreOtherAnimations = false;

            // With no file type checked only the filter is shown. With a type checked and nothing
            // selected the filter and list are shown. With a selected scene the list is shown
            // beside the details.
            if (!_viewModel.AnimationChecked && !_viewModel.PictureChecked && !_viewModel.VideoChecked)
            {
                RunShowAnimation();
            }
            else
            {
                if (_viewModel.SelectedScene == null)
                {
                    RunShowWithListAnimation();
                }
                else
                {
                    RunShowWithDetailsAnimation();
                }
            }
            // Headers are bolded from the current ListSorting even if it did not change during
            // navigation.
            updateSorting();
        }

        /// <summary>
        /// Navigation away is never blocked; the callback runs immediately.
        /// </summary>
        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Stored before any animation starts, because each hide path invokes it on completion.
            _navigationEnded = navigationEnded;

            _viewModel.NavigateFrom(null);

            // Mirrors the decision in NavigateTo, so the hide animation matches the layout that is
            // currently shown.
            if (!_viewModel.AnimationChecked && !_viewModel.PictureChecked && !_viewModel.VideoChecked)
            {
                RunHideAnimation();
            }
            else
            {
                if (_viewModel.SelectedScene == null)
                {
                    RunHideWithListAnimation();
                }
                else
                {
                    RunHideWithDetailsAnimation();
                }
            }
        }

        /// <summary>
        /// EditLevels, EditTags and Share open a window in the presenter instead of leaving this
        /// view; any other name goes to the outer navigator. A null viewName throws at the first
        /// Equals.
        /// </summary>
        private void navigationRequest(string viewName, object[] args)
        {
            if (viewName.Equals("EditLevels"))
            {
                EditLevelsWindow editLevelsView = new EditLevelsWindow();
                _widowContentPresenter.Open(editLevelsView);
                // The window is opened before NavigateTo, and its navigate-away callback ignores
                // the target it is given. Any navigation from the window closes it, and for levels
                // and tags it also refreshes the attribute lists first.
                editLevelsView.NavigateTo(
                    (viewName1, args1) =>
                    {
                        _viewModel.RefreshAttributesCommand.Execute(null);
                        _widowContentPresenter.Close();
                    },
                    args);
            }
            else if (viewName.Equals("EditTags"))
            {
                EditTagsWindow editTagsView = new EditTagsWindow();
                _widowContentPresenter.Open(editTagsView);
                editTagsView.NavigateTo(
                    (viewName1, args1) =>
                    {
                        _viewModel.RefreshAttributesCommand.Execute(null);
                        _widowContentPresenter.Close();
                    },
                    args);
            }
            else if (viewName.Equals("Share"))
            {
                ShareWindow shareView = new ShareWindow();
                _widowContentPresenter.Open(shareView);
                shareView.NavigateTo(
                    (viewName1, args1) =>
                    {
                        _widowContentPresenter.Close();
                    },
                    args);
            }
            else
            {
                _navigateAway(viewName, args);
            }
        }

        private void onSelectScene(object sender, Noesis.SelectionChangedEventArgs args)
        {
            //addedItemsCount and removedItemsCount are sorted out on trigger and action level.
            //The thing is that single selection is consolidated by two events (removed and added in that order),
            //but multiple selection is triggering these events for each item added/removed.
            addedItemsTotalCount = addedItemsTotalCount + args.AddedItems.Count - args.RemovedItems.Count;

            // Only one decision is pending at a time; further events before it runs only adjust
            // the counter.
            if (!scheduledRunAnimationDecision)
            {
                //schedule decision
                scheduledRunAnimationDecision = true;
                // The deferred task sees the net count of every selection event raised before it
                // runs, not just the first one.
                GALLANIX.MainThreadTaskScheduler.ScheduleTask(() =>
                {
                    // Only a net gain stretches the list. Going from none to A stretches it,
                    // switching from A to B keeps the current layout, and clearing the selection
                    // does nothing here.
                    if (addedItemsTotalCount > 0 && !_ignoreOtherAnimations)
                    {
                        RunListStretchAnimation();
                    }

                    scheduledRunAnimationDecision = false;
                    addedItemsTotalCount = 0;
                }, 1);
            }
        }

        private void onBackButton(object sender, Noesis.RoutedEventArgs args)
        {
            // Clearing the selection can never produce a net gain in onSelectScene, so the reverse
            // layout change is started directly below.
            _viewModel.SelectedScene = null;
            RunListUntretchAnimation();
        }

        /// <summary>
        /// Closing the other two expanders raises Collapsed rather than Expanded, so this handler
        /// does not re-enter itself.
        /// </summary>
        private void expanderExpanedeHandler(object sender, Noesis.RoutedEventArgs args)
        {
            Expander expander = sender as Expander;
            if (sender as Expander == _flagExpander)
            {
                _tagExpander.IsExpanded = false;
                _levelExpander.IsExpanded = false;
            }

            if (expander == _levelExpander)
            {
                _tagExpander.IsExpanded = false;
                _flagExpander.IsExpanded = false;
            }

            if (expander == _tagExpander)
            {
                _flagExpander.IsExpanded = false;
                _levelExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// _listIsVisible records whether the list has been shown, so the list animates in only
        /// when the first type is checked and out only when the last one is cleared. Example:
        /// checking Animation shows it, then checking Picture does nothing, and clearing both hides
        /// it.
        /// </summary>
        private void fileTypeCheckedChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals("AnimationChecked") || args.PropertyName.Equals("PictureChecked") || args.PropertyName.Equals("VideoChecked"))
            {
                if (!_listIsVisible)
                {
                    if (_viewModel.AnimationChecked || _viewModel.PictureChecked || _viewModel.VideoChecked)
                    {
                        _listIsVisible = true;
                        RunShowListAnimation();
                    }
                }
                else
                {
                    if (!_viewModel.AnimationChecked && !_viewModel.PictureChecked && !_viewModel.VideoChecked)
                    {
                        _listIsVisible = false;
                        RunHideListAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// A touch on an already selected item captures touch 0 and is marked handled, which
        /// reserves the gesture for dragging. A touch on an unselected item passes through, so it
        /// can still select.
        /// </summary>
        private void scenesListbox_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            //disable when player mode
            if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                return;
            }

            // The hit element is walked up the visual tree until the list box itself is reached; a
            // null hit skips the loop.
            var hit = VisualTreeHelper.HitTest(_scenesListbox, e.GetTouchPoint(_scenesListbox));

            DependencyObject obj = hit.VisualHit;
            // Finding a ListBoxItem does not stop the walk; it continues upward until the list box
            // is reached.
            while (obj != null)
            {
                if (obj == _scenesListbox)
                {
                    break;
                }
                else if (obj is ListBoxItem)
                {
                    //only capture from already selected item
                    if((obj as ListBoxItem).IsSelected)
                    {
                        _scenesListbox.CaptureTouch(0);
                        _useTouch = true;
                        e.Handled = true;
                    }
                }
                obj = VisualTreeHelper.GetParent(obj);
            }
        }

        /// <summary>
        /// Resetting the start point to (0,0) tells onCursorMoveInScenesListBox to record a fresh
        /// origin on the next move.
        /// </summary>
        private void scenesListbox_TouchUp(object sender, TouchEventArgs e)
        {
            //disable when player mode
            if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                return;
            }

            __mousePosition.X = 0;
            __mousePosition.Y = 0;
            _scenesListbox.ReleaseAllTouchCaptures();
            _useTouch = false;
        }

        private void scenesListbox_TouchMove(object sender, TouchEventArgs e)
        {
            //disable when player mode
            if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                return;
            }

            // The touch position accessor is passed as the position function, so the same drag
            // check serves touch and mouse.
            onCursorMoveInScenesListBox(e.GetTouchPoint, e.Source);
        }

        private void scenesListbox_MouseMove(object sender, MouseEventArgs e)
        {
            //disable when player mode
            if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                return;
            }

            // While a touch capture is active, mouse moves are ignored so touch and mouse do not
            // both drive the drag.
            if (_useTouch)
            {
                return;
            }

            // With the button up no drag is possible, so the origin is cleared and the distance
            // check is skipped.
            if (e.LeftButton == MouseButtonState.Released)
            {
                //avoid additional drag and drop checking when left button is not pressed
                __mousePosition.X = 0;
                __mousePosition.Y = 0;
                return;
            }

            onCursorMoveInScenesListBox(e.GetPosition, e.Source);
        }

        /// <summary>
        /// The first move after a reset records the origin, and a drag starts only once the pointer
        /// is more than 6 units away from it. A genuine origin at exactly (0,0) looks the same as
        /// the reset state and is recorded again on each move.
        /// </summary>
        private bool onCursorMoveInScenesListBox(Func<UIElement, Point> getPosition, object source)
        {
            if (__mousePosition.X == 0 && __mousePosition.Y == 0)
            {
                __mousePosition = getPosition(_scenesListbox);
            }

            // Example: from origin (100,50), a move to (104,53) gives a distance of 5 and is
            // ignored, while (106,58) gives sqrt(36+64) = 10 and goes on to the hit test.
            if (Norm(__mousePosition, getPosition(_scenesListbox)) <= 6f)
            {
                return false;
            }

            var hit = VisualTreeHelper.HitTest(_scenesListbox, getPosition(_scenesListbox));

            DependencyObject obj = hit.VisualHit;
            while (obj != null)
            {
                if (obj == _scenesListbox)
                {
                    break;
                }
                else if (obj is ListBoxItem)
                {
                    ListBoxItem item = obj as ListBoxItem;
                    //only drag and drop from already selected item
                    if(!item.IsSelected)
                    {
                        return false;
                    }

                    // Content is cast with as, so a non-Scene item passes null to StartDrag.
                    Scene scene = item.Content as Scene;
                    Geometry geom = FindResource("AnimationsIcon") as Geometry;

                    // Clearing touch capture and _useTouch before the drag means later mouse moves
                    // are no longer filtered out by the _useTouch check.
                    _scenesListbox.ReleaseAllTouchCaptures();
                    _useTouch = false;

                    // The first brush has alpha 0 and the second is opaque white; the icon
                    // geometry comes from the AnimationsIcon resource.
                    DragDropManager.Instance.StartDrag(scene, new SolidColorBrush(Noesis.Color.FromArgb(0, 255, 255, 255)), new SolidColorBrush(Noesis.Color.FromArgb(255, 255, 255, 255)), geom, null);
                    _overlay.Visibility = Visibility.Visible;
                    return true;
                }

                obj = VisualTreeHelper.GetParent(obj);
            }

            return false;
        }

        private void onDragEnd(object sender, Func<UIElement, Point> getPosition)
        {
            //disable when player mode
            if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                return;
            }

            // Drags of other payload types leave the overlay as it is. In player mode no drag
            // starts here, so the overlay is not shown in that mode.
            if (sender is Scene)
            {
                _overlay.Visibility = Visibility.Collapsed;
            }
        }

        private void waitForHoldGesture(object sender, TouchEventArgs args)
        {
            // Records the first touch in Unity screen coordinates and schedules verifyHoldGesture
            // with 2000 as its second argument.
            _touchDownPoint = Input.GetTouch(0).position;
            MainThreadTaskScheduler.ScheduleTask(verifyHoldGesture, 2000);
        }

        /// <summary>
        /// Opens the context menu of the attribute under a touch that is still down and has moved
        /// less than 15 units since waitForHoldGesture.
        /// </summary>
        private void verifyHoldGesture()
        {
            if (Input.touchCount > 0)
            {
                Vector2 p = Input.GetTouch(0).position;
                if ((p - _touchDownPoint).magnitude < 15f)
                {
                    // Unity screen y runs from the bottom, so it is flipped before conversion.
                    // With a screen height of 1080, y = 200 becomes 880.
                    Point p1 = _attributesContainer.PointFromScreen(new Point(p.x, Screen.height - p.y));
                    HitTestResult hit = VisualTreeHelper.HitTest(_attributesContainer, p1);
                    DependencyObject obj = hit.VisualHit;
                    // Walks up from the hit element to the nearest Grid that has a ContextMenu,
                    // and stops at the attributes container if none has one.
                    while (obj != null)
                    {
                        if (obj is Grid)
                        {
                            Grid grid = obj as Grid;
                            if (grid.ContextMenu != null)
                            {
                                grid.ContextMenu.IsOpen = true;
                                break;
                            }
                            else
                            {
                                obj = VisualTreeHelper.GetParent(obj);
                            }
                        }
                        else if (obj == _attributesContainer)
                        {
                            break;
                        }
                        else
                        {
                            obj = VisualTreeHelper.GetParent(obj);
                        }
                    }
                }
            }
        }

        private void onSortingPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields "ListSorting", so this handler reacts to that single property.
            if (!e.PropertyName.Equals(nameof(_viewModel.ListSorting)))
            {
                return;
            }

            updateSorting();
        }

        private void onSortingPropertyChangeInView(object sender, RoutedEventArgs args)
        {
            // The name header always sets NameAscending. The players header cycles Offensive,
            // Defensive, Goalie (all descending) and back. The ratings header cycles Fitness,
            // Technics, Tactics, Fun. Any state outside a cycle restarts it: clicking players
            // while a ratings sort is active selects OffensiveDescending. updateSorting then runs
            // from onSortingPropertyChange when the view model reports the change.
            Button button = sender as Button;
            if (sender as Button == _nameHeader)
            {
                _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.NameAscending;
            }

            if (button == _playersHeader)
            {
                if (_viewModel.ListSorting == FileBrowserViewModel.SceneSorting.OffensiveDescending)
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.DefensiveDescending;
                }
                else if (_viewModel.ListSorting == FileBrowserViewModel.SceneSorting.DefensiveDescending)
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.GoalieDescending;
                }
                else
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.OffensiveDescending;
                }
            }

            if (button == _ratingsHeader)
            {
                if (_viewModel.ListSorting == FileBrowserViewModel.SceneSorting.FitnessDescending)
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.TechnicsDescending;
                }
                else if (_viewModel.ListSorting == FileBrowserViewModel.SceneSorting.TechnicsDescending)
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.TacticsDescending;
                }
                else if (_viewModel.ListSorting == FileBrowserViewModel.SceneSorting.TacticsDescending)
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.FunDescending;
                }
                else
                {
                    _viewModel.ListSorting = FileBrowserViewModel.SceneSorting.FitnessDescending;
                }
            }
        }

        private void updateSorting()
        {
            // All six headers are reset first, so exactly one is bold afterwards, or none for a
            // value that no case lists.
            _fitnessHeaderText.FontWeight = FontWeight.Normal;
            _technicsHeaderText.FontWeight = FontWeight.Normal;
            _tacticsHeaderText.FontWeight = FontWeight.Normal;
            _funHeaderText.FontWeight = FontWeight.Normal;
            _nameHeaderText.FontWeight = FontWeight.Normal;
            _playersHeaderText.FontWeight = FontWeight.Normal;

            // Ascending and descending values map to the same header; for example,
            // TacticsAscending and TacticsDescending both bold the tactics Run.
            switch (_viewModel.ListSorting)
            {
                case FileBrowserViewModel.SceneSorting.NameDescending:
                    _nameHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.NameAscending:
                    _nameHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.GoalieDescending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.GoalieAscending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.DefensiveDescending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.DefensiveAscending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.OffensiveDescending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.OffensiveAscending:
                    _playersHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.FitnessDescending:
                    _fitnessHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.FitnessAscending:
                    _fitnessHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.TechnicsAscending:
                    _technicsHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.TechnicsDescending:
                    _technicsHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.TacticsAscending:
                    _tacticsHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.TacticsDescending:
                    _tacticsHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.FunAscending:
                    _funHeaderText.FontWeight = FontWeight.Bold;
                    break;
                case FileBrowserViewModel.SceneSorting.FunDescending:
                    _funHeaderText.FontWeight = FontWeight.Bold;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Euclidean distance between two points, used as the drag threshold in
        /// onCursorMoveInScenesListBox.
        /// </summary>
        private float Norm(Point p1, Point p2)
        {
            return Mathf.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Changes the layout from filter plus list to list plus details. The list starts in column
        /// 2, where the other layouts leave it.
        /// </summary>
        private void RunListStretchAnimation()
        {
            //hide filter, and show list
            _filter.Visibility = Visibility.Hidden;
            _detailsView.Visibility = Visibility.Visible;

            _backButtonContainer.Visibility = Visibility.Visible;

            // Mouse and touch stay captured by this view until the filter slide completes, which
            // keeps input away from the layout while it moves.
            CaptureMouse();
            CaptureTouch(0);

            //make scenes list column left aligned
            _scenesList.HorizontalAlignment = HorizontalAlignment.Left;

            //reduce width of list, to show new shrinked list, and show it as first column
            new DoubleAnimation()
                .SetupTimeline(0, 200, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(_scenesList.ActualWidth, _containerColumn1.ActualWidth + _containerColumn2.ActualWidth - _sceneListMargin)
                .RunOn(_scenesList, FrameworkElement.WidthProperty);

            new DoubleAnimation()
                .SetupTimeline(0, 200, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_containerColumn1.ActualWidth)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty);

            //show back button, since it is hidden but still occupies space
            _backButtonContainer.RenderTransform = new TranslateTransform()
            {
                X = -_backButtonContainer.ActualWidth,
                Y = 0
            };
            new DoubleAnimation()
                .SetupTimeline(0, 200, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_backButtonContainer.RenderTransform, TranslateTransform.XProperty);

            //slide filter away, then move scenes list to first column
            new DoubleAnimation()
                .SetupTimeline(200, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_containerColumn1.ActualWidth)
                .OnComplete((sender, args) =>
                {
                    _filter.Visibility = Visibility.Hidden;

                    _scenesList.RenderTransform = new TranslateTransform() { X = 0, Y = 0 };
                    Grid.SetColumn(_scenesList, 1);
                    new DoubleAnimation()
                        .SetupValues(float.NaN)
                        .RunOn(_scenesList, FrameworkElement.WidthProperty);
                    _scenesList.HorizontalAlignment = HorizontalAlignment.Stretch;

                    ReleaseMouseCapture();
                    ReleaseTouchCapture(0);
                })
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty);
        }

        /// <summary>
        /// Reverses the stretch. The details panel hides at once, the filter slides back to 0, and
        /// the list moves right by column 1's width while widening to columns 2 and 3 minus the
        /// margin.
        /// </summary>
        private void RunListUntretchAnimation()
        {
            CaptureMouse();
            CaptureTouch(0);

            _detailsView.Visibility = Visibility.Hidden;

            new DoubleAnimation()
                .SetupTimeline(100, 200, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(_containerColumn1.ActualWidth)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty);

            _filter.Visibility = Visibility.Visible;
            new DoubleAnimation()
                .SetupTimeline(0, 200, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty);

            _scenesList.HorizontalAlignment = HorizontalAlignment.Left;
            // Span 3 holds only while the list widens; completion sets column 2 span 2, resets the
            // transform and width, and releases the capture taken above.
            Grid.SetColumnSpan(_scenesList, 3);
            new DoubleAnimation()
                .SetupTimeline(100, 300, new CubicEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(_scenesList.ActualWidth, _containerColumn2.ActualWidth + _containerColumn3.ActualWidth - _sceneListMargin)
                .RunOn(_scenesList, FrameworkElement.WidthProperty)
                .OnComplete(() =>
                {
                    _backButtonContainer.Visibility = Visibility.Hidden;

                    _scenesList.RenderTransform = new TranslateTransform() { X = 0, Y = 0 };
                    Grid.SetColumn(_scenesList, 2);
                    Grid.SetColumnSpan(_scenesList, 2);
                    new DoubleAnimation()
                        .SetupValues(float.NaN)
                        .RunOn(_scenesList, FrameworkElement.WidthProperty);
                    _scenesList.HorizontalAlignment = HorizontalAlignment.Stretch;

                    ReleaseMouseCapture();
                    ReleaseTouchCapture(0);
                });
        }

        /// <summary>
        /// Slides the filter to offset 0 from wherever its transform currently is.
        /// </summary>
        private void RunShowAnimation()
        {
            //show filter
            _filter.Visibility = Visibility.Visible;
            new DoubleAnimation()
                .SetupTimeline(100, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty);
        }

        /// <summary>
        /// Slides the filter from 0 to minus its own width, then hides the filter and the list and
        /// reports the end of navigation.
        /// </summary>
        private void RunHideAnimation()
        {
            //hide filter
            new DoubleAnimation()
                .SetupTimeline(100, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f, -_filter.ActualWidth)
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty)
                .OnComplete((sender, e) =>
                {
                    _filter.Visibility = Visibility.Hidden;
                    _scenesList.Visibility = Visibility.Hidden;
                    _navigationEnded();
                });
        }

        /// <summary>
        /// The list enters from one own-width to the left.
        /// </summary>
        private void RunShowListAnimation()
        {
            //show list
            _scenesList.Visibility = Visibility.Visible;
            new DoubleAnimation()
                .SetupTimeline(0, 700, new QuinticEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_scenesList.ActualWidth, 0f)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty);
        }

        /// <summary>
        /// Slides the list out by its own width and hides it. It does not call _navigationEnded,
        /// because this runs on a filter change, not on navigation.
        /// </summary>
        private void RunHideListAnimation()
        {
            //hide list
            new DoubleAnimation()
                .SetupTimeline(200, 900, new QuinticEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_scenesList.ActualWidth)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty)
                .OnComplete((sender, e) =>
                {
                    _scenesList.Visibility = Visibility.Hidden;
                });
        }

        /// <summary>
        /// The filter slide has no completion handler; navigation ends when the list slide, which
        /// moves left by the summed column widths, completes.
        /// </summary>
        private void RunHideWithListAnimation()
        {
            //hide filter
            new DoubleAnimation()
                .SetupTimeline(200, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_filter.ActualWidth)
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty);

            //hide scenes list
            new DoubleAnimation()
                .SetupTimeline(0, 700, new QuinticEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_containerColumn0.ActualWidth - _containerColumn1.ActualWidth - _containerColumn2.ActualWidth - _containerColumn2.ActualWidth)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty)
                .OnComplete(_navigationEnded);
        }

        /// <summary>
        /// Completion places the list in column 2 span 2, the starting layout that
        /// RunListStretchAnimation expects.
        /// </summary>
        private void RunShowWithListAnimation()
        {
            //show filter
            _filter.Visibility = Visibility.Visible;
            new DoubleAnimation()
                .SetupTimeline(0, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .RunOn(_filter.RenderTransform, TranslateTransform.XProperty);

            //show list
            new DoubleAnimation()
                .SetupTimeline(200, 900, new QuinticEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty)
                .OnComplete(() =>
                {
                    Grid.SetColumn(_scenesList, 2);
                    Grid.SetColumnSpan(_scenesList, 2);
                });
        }

        /// <summary>
        /// Builds the list-plus-details layout directly when navigating in with a scene already
        /// selected. The width here is columns 1 and 2 without the margin, and completion moves the
        /// list to column 1 span 2.
        /// </summary>
        private void RunShowWithDetailsAnimation()
        {
            //hide filter, and show list
            _filter.Visibility = Visibility.Hidden;
            _detailsView.Visibility = Visibility.Visible;

            _backButtonContainer.Visibility = Visibility.Visible;

            //reduce width of list, to show new shrinked list, and fit it beside details view
            _scenesList.HorizontalAlignment = HorizontalAlignment.Left;
            new DoubleAnimation()
                .SetupTimeline(200, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(_containerColumn1.ActualWidth + _containerColumn2.ActualWidth)
                .RunOn(_scenesList, FrameworkElement.WidthProperty);
            new DoubleAnimation()
                .SetupTimeline(200, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty)
                .OnComplete(() =>
                {
                    //make it first column
                    Grid.SetColumn(_scenesList, 1);
                    Grid.SetColumnSpan(_scenesList, 2);
                    _scenesList.HorizontalAlignment = HorizontalAlignment.Stretch;
                });

            //show back button, since it is hidden but still occupies space, so it can stay put
            _backButtonContainer.RenderTransform = new TranslateTransform()
            {
                X = -_backButtonContainer.ActualWidth,
                Y = 0
            };
            new DoubleAnimation()
                .SetupTimeline(0, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(0f)
                .RunOn(_backButtonContainer.RenderTransform, TranslateTransform.XProperty);
        }

        /// <summary>
        /// The filter is already hidden in this layout, so only the back button and the list slide
        /// out, and the end of the list slide reports the end of navigation.
        /// </summary>
        private void RunHideWithDetailsAnimation()
        {
            //move back button away
            new DoubleAnimation()
                .SetupTimeline(200, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_containerColumn0.ActualWidth - _containerColumn1.ActualWidth - _containerColumn2.ActualWidth)
                .RunOn(_backButtonContainer.RenderTransform, TranslateTransform.XProperty);

            //hide scenes list
            new DoubleAnimation()
                .SetupTimeline(0, 300, new PowerEase() { EasingMode = EasingMode.EaseIn })
                .SetupValues(-_scenesList.ActualWidth)
                .RunOn(_scenesList.RenderTransform, TranslateTransform.XProperty)
                .OnComplete(_navigationEnded);
        }
    }
}
