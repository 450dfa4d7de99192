/*
 * Lets a coach edit one line of a lineup by dragging players into six position slots and picking
 * the line's color. OnInitialized creates the view model, looks up the named XAML elements and
 * resources, and wires mouse, touch, color-button and drag-manager events; it must run before any
 * handler fires. A drag starts either from a selected item in the player list or from a filled
 * slot, which is emptied as the drag begins. The shared DragDropManager then reports pointer moves
 * (placeholder highlighting) and the drop (slot assignment). The color buttons and the color
 * swatch stay in step with EditedLine.Color in both directions.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;
using System.ComponentModel;

namespace TELTALIA.Views.Coach
{
	public class LineupsView : NoesisUserControl, INavigationAware
	{
		// Fields
		// ******
		private const float dragBoxWidth = 62;
		/// <summary>
		/// Width and height in pixels of the floating box that DragDropManager shows during a drag,
		/// passed as height then width to StartDrag.
		/// </summary>
		private const float dragBoxHeight = 55;

		/// <summary>
		/// Storyboards read from resources in OnInitialized: show/hide run on navigation, the other
		/// two switch between the line-editing panel and the line list when EditedLine changes.
		/// </summary>
		private Storyboard _hideAnimation;
		private Storyboard _showAnimation;
		private Storyboard _showEditLine;
		private Storyboard _showLineList;
		/// <summary>
		/// Source list for new drags; only its selected items can start one.
		/// </summary>
		private ListBox _playerList;

		/// <summary>
		/// Drop highlights, one per slot; onDragOver shows only the one under the pointer and
		/// onDragDrop hides all six.
		/// </summary>
		private Border _goaltenderPlaceholder;
		private Border _leftWingPlaceholder;
		private Border _rightWingPlaceholder;
		private Border _leftDefenderPlaceholder;
		private Border _centerPlaceholder;
		private Border _rightDefenderPlaceholder;

		/// <summary>
		/// Slot elements that start a drag of the player already placed there.
		/// </summary>
		private FrameworkElement _goaltenderContainer;
		private FrameworkElement _leftWingContainer;
		private FrameworkElement _rightWingContainer;
		private FrameworkElement _leftDefenderContainer;
		private FrameworkElement _centerContainer;
		private FrameworkElement _rightDefenderContainer;

		/// <summary>
		/// Alpha 0, so the drag box background is fully transparent; the border is opaque black.
		/// </summary>
		private readonly Color playerBackgroundColor = Color.FromArgb(0, 0, 0, 0);
		private readonly Color playerBorderColor = Color.FromRgb(0, 0, 0);

		/// <summary>
		/// One radio button per LineColor value; checking one writes that color to the edited line.
		/// </summary>
		private RadioButton _yellowButton;
		private RadioButton _redButton;
		private RadioButton _greenButton;
		private RadioButton _blueButton;
		private RadioButton _grayButton;
		private RadioButton _whiteButton;


		/// <summary>
		/// Brushes for the color swatch, taken from resources named PlayerGreen, PlayerBlue and so
		/// on.
		/// </summary>
		private Brush _greenPlayerBrush;
		private Brush _bluePlayerBrush;
		private Brush _redPlayerBrush;
		private Brush _yellowPlayerBrush;
		private Brush _grayPlayerBrush;
		private Brush _whitePlayerBrush;

		private Rectangle _colorHolder;

		/// <summary>
		/// Also the DataContext, so XAML bindings and this code-behind share one view model
		/// instance.
		/// </summary>
		private LineupsViewModel _viewModel;

		/// <summary>
		/// Pointer position, relative to _playerList, where a slot drag began; (0,0) means no start
		/// point is recorded yet.
		/// </summary>
		private Point __mousePosition = new Point(0, 0);
		/// <summary>
		/// Same as __mousePosition but for drags out of the player list; reset on touch-up or when
		/// the mouse button is up.
		/// </summary>
		private Point __mousePosition2 = new Point(0, 0);

		/// <summary>
		/// Player lifted out of a slot and the slot it came from, kept so onDragDrop can settle the
		/// origin slot; cleared after every drop.
		/// </summary>
		private Player _backedPlayer;
		private PlayerPosition _backedPlayerPosition;

		/// <summary>
		/// Callback handed to NavigateFrom, held until the hide animation finishes.
		/// </summary>
		private Action _navigationEnded;

		/// <summary>
		/// True while a touch on a selected list item is captured, so mouse moves raised for the
		/// same gesture are ignored.
		/// </summary>
		private bool _useTouch = false;

		// Constructors
		// ************
		public LineupsView() => InitializeComponent();


		// ***********************
		// *** INITIALIZATION *****
		// ***********************
		private void InitializeComponent() => GUI.LoadComponent(this, "Assets/Manager/Views/Coach/LineupsView.xaml");

		/// <summary>
		/// Runs once the XAML is loaded; every lookup uses an "as" cast, so a missing name or
		/// resource leaves a null field and the subscriptions below would then throw.
		/// </summary>
		protected override void OnInitialized(object sender, Noesis.EventArgs args)
		{

			// The view model comes from the service container instead of being constructed here,
			// so its dependencies are injected.
			_viewModel = ServiceLocator.Instance.Container.Instantiate<LineupsViewModel>();
			DataContext = _viewModel;

			// Brushes are cached once so editedLineColorChanged can assign them without further
			// lookups.
			_greenPlayerBrush = FindResource("PlayerGreen") as Brush;
			_redPlayerBrush = FindResource("PlayerRed") as Brush;
			_bluePlayerBrush = FindResource("PlayerBlue") as Brush;
			_yellowPlayerBrush = FindResource("PlayerYellow") as Brush;
			_grayPlayerBrush = FindResource("PlayerGray") as Brush;
			_whitePlayerBrush = FindResource("PlayerWhite") as Brush;

			_showAnimation = FindResource("ShowAnimation") as Storyboard;
			_hideAnimation = FindResource("HideAnimation") as Storyboard;

			_showEditLine = FindResource("ShowEditLine") as Storyboard;
			_showLineList = FindResource("ShowLineList") as Storyboard;

			_yellowButton = FindName("YellowButton") as RadioButton;
			_redButton = FindName("RedButton") as RadioButton;
			_greenButton = FindName("GreenButton") as RadioButton;
			_blueButton = FindName("BlueButton") as RadioButton;
			_grayButton = FindName("GrayButton") as RadioButton;
			_whiteButton = FindName("WhiteButton") as RadioButton;

			// Subscribed before any line is edited, so the first EditedLine change already swaps
			// panels and syncs the color.
			_viewModel.PropertyChanged += editedLine_PropertyChanged;

			_goaltenderPlaceholder = FindName("GoaltenderPlaceholder") as Border;
			_leftDefenderPlaceholder = FindName("LeftDefenderPlaceholder") as Border;
			_rightDefenderPlaceholder = FindName("RightDefenderPlaceholder") as Border;
			_leftWingPlaceholder = FindName("LeftWingPlaceholder") as Border;
			_centerPlaceholder = FindName("CenterPlaceholder") as Border;
			_rightWingPlaceholder = FindName("RightWingPlaceholder") as Border;
			_goaltenderContainer = FindName("GoaltenderContainer") as FrameworkElement;
			_leftDefenderContainer = FindName("LeftDefenderContainer") as FrameworkElement;
			_rightDefenderContainer = FindName("RightDefenderContainer") as FrameworkElement;
			_leftWingContainer = FindName("LeftWingContainer") as FrameworkElement;
			_centerContainer = FindName("CenterContainer") as FrameworkElement;
			_rightWingContainer = FindName("RightWingContainer") as FrameworkElement;

			_playerList = FindName("PlayerList") as ListBox;

			_colorHolder = FindName("ColorHolder") as Rectangle;


			// Subscription for lineup drag & drop
			_goaltenderContainer.MouseMove += onDragPlayerInLineupWithMouse;
			// All six slots share one handler; onDragPlayerInLineup works out which slot was used
			// by comparing sender with the container fields.
			_leftDefenderContainer.MouseMove += onDragPlayerInLineupWithMouse;
			_rightDefenderContainer.MouseMove += onDragPlayerInLineupWithMouse;
			_leftWingContainer.MouseMove += onDragPlayerInLineupWithMouse;
			_centerContainer.MouseMove += onDragPlayerInLineupWithMouse;
			_rightWingContainer.MouseMove += onDragPlayerInLineupWithMouse;

			// Touch drags go through the same logic, with GetTouchPoint in place of GetPosition.
			_goaltenderContainer.TouchMove += onDragPlayerInLineupWithTouch;
			_leftDefenderContainer.TouchMove += onDragPlayerInLineupWithTouch;
			_rightDefenderContainer.TouchMove += onDragPlayerInLineupWithTouch;
			_leftWingContainer.TouchMove += onDragPlayerInLineupWithTouch;
			_centerContainer.TouchMove += onDragPlayerInLineupWithTouch;
			_rightWingContainer.TouchMove += onDragPlayerInLineupWithTouch;


			// Subscription for changing line colors (to update the UI)
			_redButton.Checked += onColorButtonChecked;
			// Checked is raised both by user clicks and by editedLineColorChanged setting
			// IsChecked.
			_greenButton.Checked += onColorButtonChecked;
			_blueButton.Checked += onColorButtonChecked;
			_yellowButton.Checked += onColorButtonChecked;
			_grayButton.Checked += onColorButtonChecked;
			_whiteButton.Checked += onColorButtonChecked;

			// Touch-down is handled in the preview phase so a touch on a selected item can be
			// captured before the list reacts to it.
			_playerList.TouchMove += scenesListbox_TouchMove;
			_playerList.PreviewTouchDown += scenesListbox_PreviewTouchDown;
			_playerList.TouchUp += scenesListbox_TouchUp;

			_playerList.MouseMove += scenesListbox_MouseMove;

			// Subscription for drag & drop
			Singleton<DragDropManager>.Instance.OnDrag += onDragOver;
			// DragDropManager is a process-wide singleton; its OnDrag and OnDragDrop events pass
			// the payload and a function that gives the pointer position relative to any element.
			Singleton<DragDropManager>.Instance.OnDragDrop += onDragDrop;
		}

		protected override void OnUnloaded(object sender, RoutedEventArgs e)
		{
		}

		// ******************************
		// *** INavigationAware ***
		// ******************************
		public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
		{
			// The show animation starts before the view model is told about the navigation
			// parameters.
			_showAnimation.Begin();
			_viewModel.NavigateTo(navigateAway, parameters);
		}

		/// <summary>
		/// Agrees to leave at once by invoking the callback, with no confirmation step.
		/// </summary>
		public void RequestNavigateFrom(Action navigateFrom) => navigateFrom();

		/// <summary>
		/// The caller's navigationEnded runs only after the hide animation completes, through
		/// onAnimationCompleted.
		/// </summary>
		public void NavigateFrom(Action navigationEnded)
		{
			_navigationEnded = navigationEnded;
			// Subscribed before Begin so a completion is never missed; the handler removes itself,
			// so repeated navigations do not stack callbacks.
			_hideAnimation.Completed += onAnimationCompleted;
			_hideAnimation.Begin();
		}

		// ******************************
		// *** EVENT HANDLERS ***
		// ******************************
		private void editedLine_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Only a change of EditedLine matters here; every other view-model property is
			// ignored.
			if (!args.PropertyName.Equals(nameof(_viewModel.EditedLine)))
			{
				return;
			}

			// Runs first so the swatch turns white when the line is cleared and shows the new
			// color when a line is opened.
			editedLineColorChanged();

			// No line being edited: go back to the list of lines.
			if (_viewModel.EditedLine == null)
			{
				_showLineList.Begin();
			}

			if (_viewModel.EditedLine != null)
			{
				_showEditLine.Begin();
				// A new handler is added to each line object that becomes EditedLine, so later
				// color changes on that line refresh the swatch and buttons.
				_viewModel.EditedLine.PropertyChanged += (o, args2) =>
				{
					if (args2.PropertyName.Equals("Color"))
					{
						editedLineColorChanged();
					}
				};
			}
		}

		/// <summary>
		/// Fires when the hide storyboard ends; detaches itself first, then calls the stored
		/// navigation callback.
		/// </summary>
		private void onAnimationCompleted(object sender, Noesis.EventArgs args)
		{
			_hideAnimation.Completed -= onAnimationCompleted;
			_navigationEnded();
		}

		/// <summary>
		/// Walks from the touched visual up to the list; if it passes a selected ListBoxItem, touch
		/// is captured to the list so later TouchMove events reach it even outside the item.
		/// </summary>
		private void scenesListbox_PreviewTouchDown(object sender, TouchEventArgs e)
		{
			for (DependencyObject a = VisualTreeHelper.HitTest(_playerList, e.GetTouchPoint(_playerList)).VisualHit; a != null; a = VisualTreeHelper.GetParent(a))
			{
				if (a == _playerList)
				{
					break;
				}
				// An unselected item lets the touch pass unchanged, so it can still select the
				// item in the normal way.
				if (a is ListBoxItem && (a as ListBoxItem).IsSelected == true)
				{
					// Marks touch mode so scenesListbox_MouseMove skips the mouse events raised
					// for this same gesture.
					_playerList.CaptureTouch(0);
					_useTouch = true;
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Ends a touch gesture: drops the start point, releases capture and leaves touch mode.
		/// </summary>
		private void scenesListbox_TouchUp(object sender, TouchEventArgs e)
		{
			__mousePosition2 = new Point(0, 0);
			_playerList.ReleaseAllTouchCaptures();
			_useTouch = false;
		}
		/// <summary>
		/// Touch moves reuse the mouse logic, with the touch-point function passed as getPosition.
		/// </summary>
		private void scenesListbox_TouchMove(object sender, TouchEventArgs e) => onCursorMoveInScenesListBox(e.GetTouchPoint, e.Source);
		/// <summary>
		/// With the left button up there is no drag in progress, so the start point is reset for
		/// the next press.
		/// </summary>
		private void scenesListbox_MouseMove(object sender, MouseEventArgs e)
		{
			if (_useTouch)
			{
				return;
			}

			if (e.LeftButton == MouseButtonState.Released)
			{
				__mousePosition2 = new Point(0, 0);
				return;
			}
			onCursorMoveInScenesListBox(e.GetPosition, e.Source);
		}
		/// <summary>
		/// Starts a drag from the player list once the pointer has moved more than 6 pixels from
		/// where it was first seen, and only over a selected item; returns true when a drag was
		/// started.
		/// </summary>
		private bool onCursorMoveInScenesListBox(Func<UIElement, Point> getPosition, object source)
		{
			// Players can only be dragged into a line, so without an edited line nothing happens.
			if (_viewModel.EditedLine == null) { return false; }
			// First move of a gesture: remember where it began.
			if (__mousePosition2 == new Point(0, 0))
			{
				__mousePosition2 = getPosition(_playerList);
			}

			// Worked example: a start at (100,40) and a current point at (104,45) are about 6.4
			// apart, which passes; (103,44) is exactly 5 and does not.
			if (Norm(__mousePosition2, getPosition(_playerList)) > 6)
			{
				// Hit-tests at the current pointer position and climbs the visual tree until it
				// reaches an item or the list itself.
				for (DependencyObject parent = VisualTreeHelper.HitTest(_playerList, getPosition(_playerList)).VisualHit; parent != null; parent = VisualTreeHelper.GetParent(parent))
				{
					// Reached the list without meeting an item: the pointer is over empty list
					// space or padding.
					if (parent == _playerList)
					{
						return false;
					}

					ListBoxItem listBoxItem;
					if ((listBoxItem = parent as ListBoxItem) != null)
					{
						// Dragging an unselected item is refused; the gesture must first select
						// it.
						if (!listBoxItem.IsSelected)
						{
							return false;
						}

						Player player = listBoxItem.Content as Player;
						// The drag manager takes over the gesture, so list capture and touch mode
						// end here.
						_playerList.ReleaseAllTouchCaptures();
						_useTouch = false;

						// The payload carries the edited line's color so the drag box can show it.
						PlayerWithColor playerWithColor = new PlayerWithColor(player, _viewModel.EditedLine.Color);
						Singleton<DragDropManager>.Instance.StartDrag(playerWithColor, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Maps the checked button to a LineColor and writes it to the edited line; each sender
		/// matches at most one branch.
		/// </summary>
		private void onColorButtonChecked(object sender, RoutedEventArgs args)
		{
			if (_viewModel.EditedLine == null)
			{
				return;
			}
			// Gray maps to LineColor.Grey; the other buttons map to the color of the same name.
			if (sender as RadioButton == _redButton)
			{
				_viewModel.EditedLine.Color = LineColor.Red;
			}
			if (sender as RadioButton == _greenButton)
			{
				_viewModel.EditedLine.Color = LineColor.Green;
			}
			if (sender as RadioButton == _yellowButton)
			{
				_viewModel.EditedLine.Color = LineColor.Yellow;
			}
			if (sender as RadioButton == _blueButton)
			{
				_viewModel.EditedLine.Color = LineColor.Blue;
			}
			if (sender as RadioButton == _grayButton)
			{
				_viewModel.EditedLine.Color = LineColor.Grey;
			}
			if (sender as RadioButton == _whiteButton)
			{
				_viewModel.EditedLine.Color = LineColor.White;
			}
		}

		/// <summary>
		/// Brings the swatch and radio buttons in line with EditedLine.Color; called on line
		/// changes and on the line's Color property changes.
		/// </summary>
		private void editedLineColorChanged()
		{
			if (_viewModel.EditedLine == null)
			{
				// No edited line: the swatch is filled with opaque white and the buttons keep
				// their last state.
				_colorHolder.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
				return;
			}

			// A LineColor not listed here leaves the swatch and buttons unchanged.
			switch (_viewModel.EditedLine.Color)
			{
				case LineColor.Red:
					_colorHolder.Fill = _redPlayerBrush;
					// Setting IsChecked raises Checked only if the button was not already checked,
					// which writes the same color back through onColorButtonChecked.
					_redButton.IsChecked = true;
					break;
				case LineColor.Blue:
					_colorHolder.Fill = _bluePlayerBrush;
					_blueButton.IsChecked = true;
					break;
				case LineColor.Green:
					_colorHolder.Fill = _greenPlayerBrush;
					_greenButton.IsChecked = true;
					break;
				case LineColor.Yellow:
					_colorHolder.Fill = _yellowPlayerBrush;
					_yellowButton.IsChecked = true;
					break;
				case LineColor.Grey:
					_colorHolder.Fill = _grayPlayerBrush;
					_grayButton.IsChecked = true;
					break;
				case LineColor.White:
					_colorHolder.Fill = _whitePlayerBrush;
					_whiteButton.IsChecked = true;
					break;
			}
		}

		/// <summary>
		/// A move with the left button up clears the start point, so the next press measures from a
		/// fresh position.
		/// </summary>
		private void onDragPlayerInLineupWithMouse(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Released)
			{
				__mousePosition = new Point(0, 0);
				return;
			}
			onDragPlayerInLineup(sender, e.GetPosition, e.Source);
		}
		private void onDragPlayerInLineupWithTouch(object sender, TouchEventArgs e) => onDragPlayerInLineup(sender, e.GetTouchPoint, e.Source);
		/// <summary>
		/// Lifts the player out of the slot that raised the event once the pointer has moved more
		/// than 3 pixels, the start point being measured relative to _playerList like the later
		/// positions.
		/// </summary>
		private void onDragPlayerInLineup(object sender, Func<UIElement, Point> getPosition, object source)
		{
			// (0,0) doubles as "not started", so the first move of each gesture records the start
			// point.
			if (__mousePosition == new Point(0, 0))
			{
				__mousePosition = getPosition(_playerList);
			}
			// Example: a start at (10,10) and a move to (13,14) give a distance of 5, which is
			// above 3, so the drag begins.
			if (Norm(__mousePosition, getPosition(_playerList)) <= 3)
			{
				return;
			}

			// Only a slot holding a player starts a drag; an empty slot does nothing.
			if ((sender as FrameworkElement) == _goaltenderContainer && _viewModel.EditedLine.Goaltender != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.Goaltender, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxHeight);
				// The slot is emptied as the drag starts, and its player and position are
				// remembered for onDragDrop.
				_backedPlayer = _viewModel.EditedLine.Goaltender;
				_backedPlayerPosition = PlayerPosition.Goaltender;
				_viewModel.EditedLine.Goaltender = null;
			}
			if ((sender as FrameworkElement) == _leftDefenderContainer && _viewModel.EditedLine.LeftDefender != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.LeftDefender, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
				_backedPlayer = _viewModel.EditedLine.LeftDefender;
				_backedPlayerPosition = PlayerPosition.LeftDefender;
				_viewModel.EditedLine.LeftDefender = null;
			}
			if ((sender as FrameworkElement) == _rightDefenderContainer && _viewModel.EditedLine.RightDefender != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.RightDefender, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
				_backedPlayer = _viewModel.EditedLine.RightDefender;
				_backedPlayerPosition = PlayerPosition.RightDefender;
				_viewModel.EditedLine.RightDefender = null;
			}
			if ((sender as FrameworkElement) == _leftWingContainer && _viewModel.EditedLine.LeftWing != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.LeftWing, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
				_backedPlayer = _viewModel.EditedLine.LeftWing;
				_backedPlayerPosition = PlayerPosition.LeftWing;
				_viewModel.EditedLine.LeftWing = null;
			}
			if ((sender as FrameworkElement) == _centerContainer && _viewModel.EditedLine.Center != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.Center, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
				_backedPlayer = _viewModel.EditedLine.Center;
				_backedPlayerPosition = PlayerPosition.Center;
				_viewModel.EditedLine.Center = null;
			}
			if ((sender as FrameworkElement) == _rightWingContainer && _viewModel.EditedLine.RightWing != null)
			{
				PlayerWithColor player = new PlayerWithColor(_viewModel.EditedLine.RightWing, _viewModel.EditedLine.Color);
				Singleton<DragDropManager>.Instance.StartDrag(player, new SolidColorBrush(playerBackgroundColor), new SolidColorBrush(playerBorderColor), dragBoxHeight, dragBoxWidth);
				_backedPlayer = _viewModel.EditedLine.RightWing;
				_backedPlayerPosition = PlayerPosition.RightWing;
				_viewModel.EditedLine.RightWing = null;
			}
		}
		// **********************
		// *** DRAG & DROP ******
		// **********************
		private void onDragOver(object data, Func<UIElement, Point> getPosition)
		{
			// Only Player payloads light up slots; other drag data passes through unchanged.
			if (!(data is Player)) { return; }

			// Each placeholder is tested against the pointer position relative to itself and shown
			// only while the pointer is inside it.
			if (_goaltenderPlaceholder.IsRelativePointInside(getPosition(_goaltenderPlaceholder)))
			{
				_goaltenderPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_goaltenderPlaceholder.Visibility = Visibility.Hidden;
			}

			if (_leftDefenderPlaceholder.IsRelativePointInside(getPosition(_leftDefenderPlaceholder)))
			{
				_leftDefenderPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_leftDefenderPlaceholder.Visibility = Visibility.Hidden;
			}

			if (_rightDefenderPlaceholder.IsRelativePointInside(getPosition(_rightDefenderPlaceholder)))
			{
				_rightDefenderPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_rightDefenderPlaceholder.Visibility = Visibility.Hidden;
			}

			if (_leftWingPlaceholder.IsRelativePointInside(getPosition(_leftWingPlaceholder)))
			{
				_leftWingPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_leftWingPlaceholder.Visibility = Visibility.Hidden;
			}

			if (_centerPlaceholder.IsRelativePointInside(getPosition(_centerPlaceholder)))
			{
				_centerPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_centerPlaceholder.Visibility = Visibility.Hidden;
			}

			if (_rightWingPlaceholder.IsRelativePointInside(getPosition(_rightWingPlaceholder)))
			{
				_rightWingPlaceholder.Visibility = Visibility.Visible;
			}
			else
			{
				_rightWingPlaceholder.Visibility = Visibility.Hidden;
			}
		}
		/// <summary>
		/// Places the dropped player in the slot under the pointer, taking the same player out of
		/// any other slot, and then clears the remembered origin slot.
		/// </summary>
		private void onDragDrop(object data, Func<UIElement, Point> getPosition)
		{
			// The payload comes from StartDrag in this class and is read as a PlayerWithColor
			// below.
			if (!(data is Player)) { return; }

			var playerWithColor = data as PlayerWithColor;
			// The line receives a plain Player copy of the dragged data, without the drag color.
			Player player = new Player()
			{
				Id = playerWithColor.Id,
				FirstName = playerWithColor.FirstName,
				LastName = playerWithColor.LastName,
				Block = playerWithColor.Block,
				Position = playerWithColor.Position,
				StickSide = playerWithColor.StickSide,
				Phone = playerWithColor.Phone,
				Number = playerWithColor.Number
			};

			// Highlights are cleared before the null check so they disappear even when no line is
			// being edited.
			_goaltenderPlaceholder.Visibility = Visibility.Hidden;
			_leftDefenderPlaceholder.Visibility = Visibility.Hidden;
			_rightDefenderPlaceholder.Visibility = Visibility.Hidden;
			_centerPlaceholder.Visibility = Visibility.Hidden;
			_leftWingPlaceholder.Visibility = Visibility.Hidden;
			_rightWingPlaceholder.Visibility = Visibility.Hidden;

			// Dropping with no edited line does nothing more.
			if (_viewModel.EditedLine == null) { return; }
			// original position
			var goaltenderOld = _viewModel.EditedLine.Goaltender;
			var leftDefenderOld = _viewModel.EditedLine.LeftDefender;
			var rightDefenderOld = _viewModel.EditedLine.RightDefender;
			var leftWingOld = _viewModel.EditedLine.LeftWing;
			var centerOld = _viewModel.EditedLine.Center;
			var rightWingOld = _viewModel.EditedLine.RightWing;

			// Placeholders are checked in a fixed order (goaltender, left and right defender, left
			// wing, center, right wing) and only the first one containing the pointer gets the
			// player.
			if (_goaltenderPlaceholder.IsRelativePointInside(getPosition(_goaltenderPlaceholder)))
			{
				// Comparisons use the slot values captured before the drop, and players are
				// matched by Id because the dropped player is a new copy.
				if (leftDefenderOld != null)
				{
					if (leftDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftDefender = null;
					}
				}
				if (rightDefenderOld != null)
				{
					if (rightDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightDefender = null;
					}
				}
				if (leftWingOld != null)
				{
					if (leftWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftWing = null;
					}
				}
				if (centerOld != null)
				{
					if (centerOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Center = null;
					}
				}
				if (rightWingOld != null)
				{
					if (rightWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightWing = null;
					}
				}
				// Whatever was in the target slot is overwritten; for example, a left wing dropped
				// on the goaltender slot leaves LeftWing null and Goaltender holding the copy.
				_viewModel.EditedLine.Goaltender = player;
			}


			else if (_leftDefenderPlaceholder.IsRelativePointInside(getPosition(_leftDefenderPlaceholder)))
			{
				if (goaltenderOld != null)
				{
					if (goaltenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Goaltender = null;
					}
				}
				if (rightDefenderOld != null)
				{
					if (rightDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightDefender = null;
					}
				}
				if (leftWingOld != null)
				{
					if (leftWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftWing = null;
					}
				}
				if (centerOld != null)
				{
					if (centerOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Center = null;
					}
				}
				if (rightWingOld != null)
				{
					if (rightWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightWing = null;
					}
				}
				// The left defender slot receives the copy after any other slot holding the same
				// Id has been emptied.
				_viewModel.EditedLine.LeftDefender = player;
			}


			else if (_rightDefenderPlaceholder.IsRelativePointInside(getPosition(_rightDefenderPlaceholder)))
			{
				if (goaltenderOld != null)
				{
					if (goaltenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Goaltender = null;
					}
				}
				if (leftDefenderOld != null)
				{
					if (leftDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftDefender = null;
					}
				}
				if (leftWingOld != null)
				{
					if (leftWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftWing = null;
					}
				}
				if (centerOld != null)
				{
					if (centerOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Center = null;
					}
				}
				if (rightWingOld != null)
				{
					if (rightWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightWing = null;
					}
				}
				_viewModel.EditedLine.RightDefender = player;
			}


			else if (_leftWingPlaceholder.IsRelativePointInside(getPosition(_leftWingPlaceholder)))
			{
				if (goaltenderOld != null)
				{
					if (goaltenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Goaltender = null;
					}
				}
				if (leftDefenderOld != null)
				{
					if (leftDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftDefender = null;
					}
				}
				if (rightDefenderOld != null)
				{
					if (rightDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightDefender = null;
					}
				}
				if (centerOld != null)
				{
					if (centerOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Center = null;
					}
				}
				if (rightWingOld != null)
				{
					if (rightWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightWing = null;
					}
				}
				_viewModel.EditedLine.LeftWing = player;
			}


			else if (_centerPlaceholder.IsRelativePointInside(getPosition(_centerPlaceholder)))
			{
				if (goaltenderOld != null)
				{
					if (goaltenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Goaltender = null;
					}
				}
				if (leftDefenderOld != null)
				{
					if (leftDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftDefender = null;
					}
				}
				if (rightDefenderOld != null)
				{
					if (rightDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightDefender = null;
					}
				}
				if (leftWingOld != null)
				{
					if (leftWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftWing = null;
					}
				}
				if (rightWingOld != null)
				{
					if (rightWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightWing = null;
					}
				}
				_viewModel.EditedLine.Center = player;
			}


			else if (_rightWingPlaceholder.IsRelativePointInside(getPosition(_rightWingPlaceholder)))
			{
				if (goaltenderOld != null)
				{
					if (goaltenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Goaltender = null;
					}
				}
				if (leftDefenderOld != null)
				{
					if (leftDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftDefender = null;
					}
				}
				if (rightDefenderOld != null)
				{
					if (rightDefenderOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.RightDefender = null;
					}
				}
				if (leftWingOld != null)
				{
					if (leftWingOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.LeftWing = null;
					}
				}
				if (centerOld != null)
				{
					if (centerOld.Id.Equals(player.Id))
					{
						_viewModel.EditedLine.Center = null;
					}
				}
				_viewModel.EditedLine.RightWing = player;
			}

			else if (_backedPlayer != null)
			{
				// Reached only when the drop missed every placeholder and the drag began in a
				// slot; that slot is set to null, so the player leaves the line.
				if (_backedPlayerPosition == PlayerPosition.Goaltender)
				{
					_viewModel.EditedLine.Goaltender = null;
				}
				if (_backedPlayerPosition == PlayerPosition.LeftDefender)
				{
					_viewModel.EditedLine.LeftDefender = null;
				}
				if (_backedPlayerPosition == PlayerPosition.RightDefender)
				{
					_viewModel.EditedLine.RightDefender = null;
				}
				if (_backedPlayerPosition == PlayerPosition.LeftWing)
				{
					_viewModel.EditedLine.LeftWing = null;
				}
				if (_backedPlayerPosition == PlayerPosition.Center)
				{
					_viewModel.EditedLine.Center = null;
				}
				if (_backedPlayerPosition == PlayerPosition.RightWing)
				{
					_viewModel.EditedLine.RightWing = null;
				}

			}


			// Cleared on every drop so the next list drag is not treated as coming from a slot.
			_backedPlayer = null;
		}

		/// <summary>
		/// Straight-line distance between two points, used as the drag threshold test.
		/// </summary>
		float Norm(Point p1, Point p2)
		{
			// For example, (0,0) and (3,4) give 5.
			return UnityEngine.Mathf.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}
	}
}
