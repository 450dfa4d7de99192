/*
 * A drop-down user control whose popup is opened by an external ToggleButton. Checking that button
 * sets IsOpen, which opens the popup, and captures the mouse to the container. Mouse releases are
 * then handled by the container: inside it, the first CheckBox or Button above the hit element is
 * toggled or has its command run; outside it, the popup closes, the toggle is unchecked and
 * capture is released. Parts are resolved on load and dropped on unload.
 */
using Noesis;

namespace GALLANIX.UI.UserControls
{	
	public class DropDown : NoesisUserControl
    {
        // Public members
        public static DependencyProperty ToggleButtonProperty = DependencyProperty.Register("ToggleButton", typeof(ToggleButton), typeof(DropDown), new PropertyMetadata(null, toggleButtonChanged));
        public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.Register("AdditionalContent", typeof(object), typeof(DropDown), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(float), typeof(DropDown), new PropertyMetadata(0.0f));
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(float), typeof(DropDown), new PropertyMetadata(0.0f));
        /// <summary>
        /// Mirrored into the popup's IsOpen through isOpenChanged.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDown), new PropertyMetadata(false, isOpenChanged));

        /// <summary>
        /// Assigning it moves the Checked subscription from the previous button to the new one.
        /// </summary>
        public ToggleButton ToggleButton
        {
            get { return (ToggleButton) GetValue(ToggleButtonProperty); }
            set { SetValue(ToggleButtonProperty, value); }
        }

        public object AdditionalContent
        {
            get { return GetValue(AdditionalContentProperty); }
            set { SetValue(AdditionalContentProperty, value); }
        }

        public float VerticalOffset
        {
            get { return (float)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        public float HorizontalOffset
        {
            get { return (float)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }


        //////////////////////////////////////
        // Private members
        //////////////////////////////////////

        Popup _popup;
        FrameworkElement _container;


        //////////////////////////////////////
        // Public methods
        //////////////////////////////////////

        public DropDown()
        {
            Initialized += OnInitialized;

			InitializeComponent();
        }
		
		//////////////////////////////////////
		// Private methods
		//////////////////////////////////////

		private void InitializeComponent()
		{
		    GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/DropDown/DropDown.xaml");
		}

        /// <summary>
        /// Runs on every load, so parts are found again after an unload and reload.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs args)
        {
            _popup = FindName("Popup") as Popup;
            _container = FindName("Container") as FrameworkElement;
            _container.MouseUp += mouseDownHandler;
        }

        /// <summary>
        /// Detaches the handler and clears the parts, so nothing keeps referring to the old XAML
        /// parts.
        /// </summary>
        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            _container.MouseUp -= mouseDownHandler;
            _popup = null;
            _container = null;
        }

        /// <summary>
        /// Only IsOpen changes here; the toggle's checked state and the mouse capture stay as they
        /// are, unlike on the outside-release path.
        /// </summary>
        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Capturing sends later mouse input to the container even when the pointer is outside it,
        /// which lets mouseDownHandler see releases outside.
        /// </summary>
        private void toggleButtonChecked(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
            _container.CaptureMouse();
        }

        /// <summary>
        /// Runs on MouseUp. The bounds test is strict, so with a 200-wide container a release at X
        /// 0 or X 200 counts as outside.
        /// </summary>
        private void mouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            var position = e.GetPosition(_container);
            if(position.X > 0 && position.X < _container.ActualWidth && position.Y > 0 && position.Y < _container.ActualHeight)
            {
                // Walks from the hit element up through its parents, e.g. a TextBlock inside a
                // Button reaches the Button; the first CheckBox or Button found ends the walk.
                DependencyObject hit = VisualTreeHelper.HitTest(_container, e.GetPosition(_container)).VisualHit;
                while(hit != null)
                {
                    if(hit is CheckBox)
                    {
                        var checkBox = hit as CheckBox;
                        // Cycles null to true, true to false and false to true.
                        if(checkBox.IsChecked == null)
                        {
                            checkBox.IsChecked = true;
                        }
                        else if(checkBox.IsChecked.Value)
                        {
                            checkBox.IsChecked = false;
                        }
                        else
                        {
                            checkBox.IsChecked = true;
                        }

                        return;
                    }
                    else if(hit is Button)
                    {
                        var button = hit as Button;
                        // Only the command runs; the Button's Click event is not raised by this
                        // path.
                        if(button.Command != null && button.Command.CanExecute(button.CommandParameter))
                        {
                            button.Command.Execute(button.CommandParameter);
                        }
                        
                        return;
                    }
                    else if(hit is Visual)
                    {
                        // A failing parent lookup or a non-Visual hit ends the walk without
                        // action, as does reaching the root, where the parent is null.
                        try
                        {
                            hit = VisualTreeHelper.GetParent(hit as Visual);
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                // Marked handled so later handlers ignore the release outside.
                e.Handled = true;

                IsOpen = false;
                ToggleButton.IsChecked = false;
                _container.ReleaseMouseCapture();
            }
        }
        

        // Dependency properties Callbacks
        private static void toggleButtonChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var dropDown = sender as DropDown;
            // Despite the local names, newValue holds the previous button and oldValue the new
            // one.
            var newValue = args.OldValue as ToggleButton;
            if(newValue != null)
            {
                newValue.Checked -= dropDown.toggleButtonChecked;
            }
            var oldValue = args.NewValue as ToggleButton;
            if(oldValue != null)
            {
                oldValue.Checked += dropDown.toggleButtonChecked;
            }
        }

        private static void isOpenChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var dropDown = sender as DropDown;
            // Relies on OnLoaded having resolved _popup before IsOpen changes.
            bool newValue = (bool)args.NewValue;

            dropDown._popup.IsOpen = newValue;
        }
    }
}
