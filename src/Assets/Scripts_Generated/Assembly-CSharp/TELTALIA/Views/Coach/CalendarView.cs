/*
 * Shows a month calendar with a selected day whose hour canvas accepts drag-and-drop of packages
 * and notes, and passes each placement to CalendarViewModel. OnInitialized resolves the services
 * and wires the pointer events. NavigateTo subscribes to DragDropManager and to view-model
 * changes, and NavigateFrom removes those subscriptions again, so the two calls must be paired.
 * While an item is dragged, onDrag snaps the pointer to a quarter-hour on the day canvas and
 * stores that time in _lastSelectedDateTimeInCanvas, which onDragDrop then reads. Pressing an
 * existing package or note and moving it a few units starts a new drag and hides the item until
 * the drop.
 */
using System;
using GALLANIX;
using Noesis;
using GALLANIX.UI.UserControls;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.ViewModels.Coach;
using TELTALIA.Models;
using System.ComponentModel;
using EventArgs = Noesis.EventArgs;

namespace TELTALIA.Views.Coach
{
    public class CalendarView : NoesisUserControl, INavigationAware
    {
        private Storyboard _showAnimation;
        private Grid _container;
        /// <summary>
        /// Marker shown on the day canvas at the snapped drop position; its TimeText shows the
        /// matching time.
        /// </summary>
        private Grid _positionStoper;
        private TextBlock _currentMonthTextBlock;
        private TextBlock _selectedDateTextBlock;
        /// <summary>
        /// Quarter-hour time computed by the last onDrag over the day canvas. It is reset to
        /// default when the pointer leaves the valid band, and isValidDateTime rejects that value
        /// because its hour is 0.
        /// </summary>
        private DateTime _lastSelectedDateTimeInCanvas;
        private CalendarViewModel _viewModel;
        private IWindowContentPresenter _widowContentPresenter;
        private Localizator _localizator;
        private IUSerSettings _userSettings;
        private Action<string, object[]> _navigateAway;
        /// <summary>
        /// Height of one hour on the day canvas, so a quarter-hour is 6.5 units.
        /// </summary>
        private readonly float _hourHeight = 26f;
        /// <summary>
        /// Number of hours the day canvas spans from 04:00; the position maths treats 20 × 26 = 520
        /// units as the full day.
        /// </summary>
        private readonly int _hoursPerDay = 20;
        /// <summary>
        /// Set while a touch on a selected list item holds capture; container_MouseMove ignores
        /// mouse input during that time.
        /// </summary>
        private bool _useTouch = false;
        /// <summary>
        /// Pointer position where the current press began; the point (0,0) means no press is being
        /// tracked.
        /// </summary>
        private Point __mousePosition;
        /// <summary>
        /// Item hidden when its drag started; onDragDrop shows it again.
        /// </summary>
        private ContentPresenter _dragedContentPresenter = null;

        public CalendarView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Coach/CalendarView.xaml");
        }

        protected override void OnInitialized(object sender, EventArgs args)
        {
            _viewModel = ServiceLocator.Instance.Container.Instantiate<CalendarViewModel>();
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();
            _localizator = ServiceLocator.Instance.Container.Resolve<Localizator>();
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();

            this.DataContext = _viewModel;

            //Find resource
            _showAnimation = FindResource("ShowAnimation") as Storyboard;

            //Find Names
            _currentMonthTextBlock = FindName("CurrentMonthTextBlock") as TextBlock;
            _selectedDateTextBlock = FindName("SelectedDateTextBlock") as TextBlock;
            _container = FindName("Container") as Grid;
            _positionStoper = FindName("PositionStoper") as Grid;

            //Register events
            _container.TouchMove += container_TouchMove;
            // These touch and preview-mouse handlers detect the press-and-move that starts
            // dragging an item already on the calendar.
            _container.PreviewTouchDown += container_PreviewTouchDown;
            _container.TouchUp += container_TouchUp;
            _container.PreviewMouseMove += container_MouseMove;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _showAnimation.Begin();
            _navigateAway = navigateAway;
            // Passing navigationRequest instead of navigateAway lets this view handle the
            // calendar-event editor itself before other targets reach the host.
            _viewModel.NavigateTo(navigationRequest, parameters);
            updateCurrnetMonthText();
            updateSelectedDayText();

            // These subscriptions and the Package registration must be balanced by NavigateFrom,
            // because each NavigateTo adds them again.
            DragDropManager.Instance.OnDragDrop += onDragDrop;
            DragDropManager.Instance.OnDrag += onDrag;
            DragDropManager.Instance.RegisterType(this, typeof(Package));


            _viewModel.PropertyChanged += onViewModelPropertyChange;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            // There is no confirmation step, so navigation proceeds at once.
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            DragDropManager.Instance.OnDragDrop -= onDragDrop;
            DragDropManager.Instance.OnDrag -= onDrag;
            DragDropManager.Instance.UnregisterType(this, typeof(Package));

            _viewModel.PropertyChanged -= onViewModelPropertyChange;
            _viewModel.NavigateFrom(navigationEnded);
        }

        /// <summary>
        /// For "EditCalendarEvent" it opens the note editor in a window, and whatever target the
        /// editor asks for, its callback only closes that window. Every other request goes to the
        /// host's navigateAway.
        /// </summary>
        private void navigationRequest(string viewName, object[] args)
        {
            if (viewName.Equals("EditCalendarEvent"))
            {
                var editNewNoteView = new EditNoteWindow();
                _widowContentPresenter.Open(editNewNoteView);

                editNewNoteView.NavigateTo((nextView, nextArgs) =>
                {
                    _widowContentPresenter.Close();
                }, args);
            }
            else
            {
                _navigateAway(viewName, args);
            }
        }

        /// <summary>
        /// Handles a drop of a Package, PackageInCalendar or Note. A drop on the day canvas uses
        /// the time chosen during onDrag. A drop on a day cell keeps the item's own hour and minute
        /// on the new date, and a new Package gets 19:00. The view model's return value decides
        /// whether the hidden source item is shown again.
        /// </summary>
        private void onDragDrop(object data, Func<UIElement, Point> getPosition)
        {
            if (data is Package || data is PackageInCalendar || data is Note)
            {
                var wasCanceled = false;
                if (_positionStoper != null)
                {                  
                    // The snap marker is hidden on any drop of these types, whether or not it
                    // lands inside the container.
                    _positionStoper.Visibility = Visibility.Collapsed;
                }
                
                var gridPoint = getPosition(_container);

                // The bounds are strict, so a point exactly on an edge of the container counts as
                // outside and the drop is ignored.
                if(gridPoint.X < _container.ActualWidth && gridPoint.X > 0 && gridPoint.Y < _container.ActualHeight && gridPoint.Y > 0)
                {
                    HitTestResult result = VisualTreeHelper.HitTest(_container, getPosition(_container));
                    Visual visual = result.VisualHit as Visual;

                    if (visual != null)
                    {
                        var canvas = visual.GetParentByName<Canvas>(_container, "DayCanvas");
                        if (canvas != null)
                        {
                            var dateWithTimeInCanvas = _lastSelectedDateTimeInCanvas;

                            // If the pointer left the -10 to 505 band, the stored value is
                            // default(DateTime) with hour 0, so the canvas drop is ignored.
                            if (isValidDateTime(dateWithTimeInCanvas))
                            {
                                if (data is PackageInCalendar)
                                {
                                    wasCanceled = _viewModel.UpdatePackageInCalendar(data as PackageInCalendar, dateWithTimeInCanvas);
                                }

                                if (data is Package)
                                {
                                    wasCanceled = _viewModel.AddPackage(data as Package, dateWithTimeInCanvas);
                                }

                                if(data is Note)
                                {
                                    wasCanceled = _viewModel.UpdateCalendarEvent(data as Note, dateWithTimeInCanvas);
                                }
                            }
                        }

                        // This is checked separately from the canvas case. If both ancestors are
                        // found, both view-model calls run and the second result is kept.
                        var day = visual.GetParentByName<Grid>(_container, "CalendarDayContainer");

                        if (day != null)
                        {
                            // The day's date comes from the CalendarDayViewModel bound to the
                            // ContentPresenter that wraps the cell.
                            var date = (day.GetParentOfType<ContentPresenter>(_container).Content as CalendarDayViewModel).Date;

                            if (data is PackageInCalendar)
                            {
                                var package = data as PackageInCalendar;

                                // Example: an item at 08:30 dropped on another day keeps 08:30 on
                                // that date, with seconds set to 0.
                                wasCanceled = _viewModel.UpdatePackageInCalendar(package, new DateTime(date.Year, date.Month, date.Day, package.Date.Hour, package.Date.Minute, 0));
                            }

                            if (data is Package)
                            {
                                wasCanceled = _viewModel.AddPackage(data as Package, new DateTime(date.Year, date.Month, date.Day, 19, 0, 0));
                            }

                            if (data is Note)
                            {
                                var note = data as Note;
                                wasCanceled = _viewModel.UpdateCalendarEvent(note, new DateTime(date.Year, date.Month, date.Day, note.Date.Hour, note.Date.Minute, 0));
                            }
                        }
                    }
                }

                // The item hidden at drag start is shown again only when a view-model call
                // returned false or no call was made.
                if(_dragedContentPresenter != null && !wasCanceled)
                {
                    _dragedContentPresenter.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// During a drag it shows and positions the snap marker while the pointer is over a
        /// DayCanvas, and hides it elsewhere in the container. Outside the container the marker is
        /// left as it is.
        /// </summary>
        private void onDrag(object data, Func<UIElement, Point> getPosition)
        {
            if (data is Package || data is PackageInCalendar || data is Note)
            {
                var gridPoint = getPosition(_container);

                if (gridPoint.X < _container.ActualWidth && gridPoint.X > 0 && gridPoint.Y < _container.ActualHeight && gridPoint.Y > 0)
                {
                    HitTestResult result = VisualTreeHelper.HitTest(_container, getPosition(_container));
                    Visual visual = result.VisualHit as Visual;

                    if (visual != null)
                    {
                        var canvas = visual.GetParentByName<Canvas>(_container, "DayCanvas");

                        if (canvas != null)
                        {
                            setPositionStoperInCanvas(canvas, getPosition);
                            return;
                        }
                        else {
                            _positionStoper.Visibility = Visibility.Collapsed;
                        }
                    }
                }

            }
        }

        private void setPositionStoperInCanvas(Canvas canvas, Func<UIElement, Point> getPosition)
        {
            var gridYPos = getPositionOnCalendar(canvas, getPosition);

            // The valid band runs from -10 to 20 × 26 - 15 = 505. Beyond it the marker is hidden
            // and the stored time cleared, so a drop there is ignored.
            if(gridYPos < -10 || gridYPos > _hoursPerDay * _hourHeight - 15f)
            {
                _lastSelectedDateTimeInCanvas = default(DateTime);
                _positionStoper.Visibility = Visibility.Collapsed;
                return;
            }

            _positionStoper.Visibility = Visibility.Visible;

            var timeText = _positionStoper.FindName("TimeText") as TextBlock;
            var newTimeSpan = getTimeSpanBasedOnPosition(gridYPos);

            // The offset is added to the view model's current day, so a canvas drop always lands
            // on the selected day.
            _lastSelectedDateTimeInCanvas = _viewModel.CurrentCalendarDay.Date + newTimeSpan;

            // Written as two-digit hours and minutes, e.g. 06:15.
            timeText.Text = string.Format("{0:00}:{1:00}", newTimeSpan.Hours, newTimeSpan.Minutes);

            Canvas.SetTop(_positionStoper, gridYPos);
        }

        /// <summary>
        /// Snaps the pointer's Y within the canvas down to a 6.5-unit quarter-hour step and then
        /// subtracts 49. Example: Y = 100 gives floor(15.38) = 15, and 15 × 6.5 = 97.5, minus 49 =
        /// 48.5.
        /// </summary>
        private float getPositionOnCalendar(Canvas canvas, Func<UIElement, Point> getPosition)
        {
            var y = (UnityEngine.Mathf.Floor(getPosition(canvas).Y / (_hourHeight / 4.0f)) * (_hourHeight / 4.0f)) - 49f;

            return y;
        }

        /// <summary>
        /// Turns a snapped position into a time of day. (yPos + 13) / 520 is the fraction of the
        /// 20-hour span; it is rounded to 15 minutes and added to 04:00. Example: 48.5 gives 61.5 /
        /// 520 × 20 h ≈ 141.9 min, which rounds to 135 min, so the result is 06:15.
        /// </summary>
        private TimeSpan getTimeSpanBasedOnPosition(float yPos)
        {
            var roundToTicks = roundToNearestMultiplier((long)(TimeSpan.TicksPerHour * _hoursPerDay * ((yPos + 13f) / (_hoursPerDay * _hourHeight))), TimeSpan.TicksPerMinute * 15);

            var ts = new TimeSpan(0, 4, 0, 0, 0) + new TimeSpan(roundToTicks);
            return ts;
        }

        /// <summary>
        /// Walks up from the touched element to the container. If any ancestor is a selected
        /// ListBoxItem, the container captures touch 0 and the event is marked handled, so the
        /// following TouchMove events arrive here and mouse moves are ignored.
        /// </summary>
        private void container_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            DependencyObject dependencyObject = VisualTreeHelper.HitTest(_container, e.GetTouchPoint(_container)).VisualHit as DependencyObject;

            while (dependencyObject != null)
            {
                if (dependencyObject == _container)
                {
                    break;
                }

                if (dependencyObject is ListBoxItem)
                {
                    var listBoxItem = dependencyObject as ListBoxItem;

                    if (listBoxItem.IsSelected)
                    {
                        _container.CaptureTouch(0);
                        _useTouch = true;
                        e.Handled = true;
                    }
                }

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);            
            }
        }

        /// <summary>
        /// Clears the press origin, the capture and touch mode so the next press starts afresh.
        /// </summary>
        private void container_TouchUp(object sender, TouchEventArgs e)
        {
            __mousePosition = new Point(0f, 0f);
            _container.ReleaseAllTouchCaptures();
            _useTouch = false;
        }

        private void container_TouchMove(object sender, TouchEventArgs e)
        {
            onCursorMoveInContainerBox(e.GetTouchPoint, e.Source);
        }

        private void container_MouseMove(object sender, MouseEventArgs e)
        {
            if (_useTouch)
            {
                return;
            }

            // With the button up, no press is tracked, and resetting the origin makes the next
            // pressed move record a new one.
            if(e.LeftButton == MouseButtonState.Released)
            {
                __mousePosition = new Point(0f, 0f);
                return;
            }

            onCursorMoveInContainerBox(e.GetPosition, e.Source);
        }

        /// <summary>
        /// Records where a press started. Once NoesisHelper.Norm puts the pointer more than 6 units
        /// from that point, it hit-tests for a Button inside a ContentPresenter that holds a
        /// PackageInCalendar or Note. A match starts a drag with that item, hides the presenter and
        /// resets the origin so the same press does not start another drag. The method always
        /// returns false.
        /// </summary>
        private bool onCursorMoveInContainerBox(Func<UIElement, Point> getPosition, object source)
        {
            // The first move of a press stores its position, and later moves are compared against
            // it.
            if (__mousePosition == new Point(0f, 0f))
            {
                __mousePosition = getPosition(_container);
            }


            if (NoesisHelper.Norm(__mousePosition, getPosition(_container)) > 6)
            {
                HitTestResult result = VisualTreeHelper.HitTest(_container, getPosition(_container));
                Visual visual = result.VisualHit as Visual;

                ContentPresenter contentPresenter = visual.GetParentOfType<Button>(_container).GetParentOfType<ContentPresenter>(_container);

                if (contentPresenter != null && contentPresenter.Content is PackageInCalendar)
                {

                    var brokenPackageIcon = this.FindResource("PackageIcon") as Geometry;

                    _useTouch = false;

                    DragDropManager.Instance.StartDrag(
                        contentPresenter.Content as PackageInCalendar,
                        new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)),
                        new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                        brokenPackageIcon);

                    _dragedContentPresenter = contentPresenter;
                    _dragedContentPresenter.Visibility = Visibility.Collapsed;

                    __mousePosition = new Point(0f, 0f);
                }

                // A note starts a drag the same way, but without an icon geometry.
                if (contentPresenter != null && contentPresenter.Content is Note)
                {
                    _useTouch = false;

                    DragDropManager.Instance.StartDrag(
                        contentPresenter.Content as Note,
                        new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)),
                        new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)));

                    _dragedContentPresenter = contentPresenter;
                    _dragedContentPresenter.Visibility = Visibility.Collapsed;

                    __mousePosition = new Point(0f, 0f);
                }
             
            }

            return false;
        }

        /// <summary>
        /// Keeps the two header texts in step with the view model's month and selected day.
        /// </summary>
        private void onViewModelPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentMonth")
            {
                updateCurrnetMonthText();
            }
            if (e.PropertyName == "CurrentCalendarDay")
            {
                updateSelectedDayText();
            }
        }

        /// <summary>
        /// Rounds value to the nearest multiple, with halves going away from zero. With a multiple
        /// of 15 minutes, 22.5 minutes becomes 30 and 22 minutes becomes 15.
        /// </summary>
        public long roundToNearestMultiplier(long value, long multiplier)
        {
            return (long)System.Math.Round((double)value / multiplier, MidpointRounding.AwayFromZero) * multiplier;
        }

        /// <summary>
        /// Accepts hours 4 to 23, matching the 04:00 start of the day canvas; default(DateTime)
        /// fails because its hour is 0.
        /// </summary>
        private bool isValidDateTime(DateTime dateTime)
        {
            if (dateTime.Hour >= 4 && dateTime.Hour < 24)
            {
                return true;
            }

            return false;
        }

        private void updateCurrnetMonthText()
        {
            // The culture comes from the user's language setting and the format string is a
            // translated resource, so month names and their order follow the language.
            var cultureInfo = new System.Globalization.CultureInfo(Localizator.LanguageTagToString(_userSettings.SelectedLanguageTag));
            _currentMonthTextBlock.Text = _viewModel.CurrentMonth.ToString(_localizator.GetTranslationByKey("Current_Month_In_Calendar_Format"), cultureInfo);
        }

        private void updateSelectedDayText()
        {
            if (_viewModel.CurrentCalendarDay != null)
            {
                var cultureInfo = new System.Globalization.CultureInfo(Localizator.LanguageTagToString(_userSettings.SelectedLanguageTag));
                // Two lines: the month name, then the day and year.
                _selectedDateTextBlock.Text = _viewModel.CurrentCalendarDay.Date.ToString("MMMM", cultureInfo) + "\n" + _viewModel.CurrentCalendarDay.Date.ToString("dd. yyyy", cultureInfo);

                // Today's date is drawn in a reddish colour, and other days in dark grey.
                if (_viewModel.CurrentCalendarDay.IsCurrentDay)
                {
                    _selectedDateTextBlock.Foreground = new SolidColorBrush(NoesisExtensions.Utilities.ColorFactory.FromRgb(0.737f, 0.184f, 0.184f));
                }
                else {
                    _selectedDateTextBlock.Foreground = new SolidColorBrush(NoesisExtensions.Utilities.ColorFactory.FromRgb(0.23f, 0.23f, 0.23f));
                }
            }
            else
            {
                // If no day is selected, the label is left empty.
                _selectedDateTextBlock.Text = "";
            }
        }
    }
}
