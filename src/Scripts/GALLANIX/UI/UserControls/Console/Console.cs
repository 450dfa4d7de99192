/*
 * A NoesisGUI control that gathers the messages Unity reports through logMessageReceived into an
 * observable list and shows them in a popup. The constructor creates the collection and loads the
 * XAML, and OnInitialized then finds the named elements, binds the list and hooks the Unity log
 * event. The IsOpen dependency property drives the popup, and Root makes the container copy the
 * size of another element and follow its SizeChanged events.
 */
using Noesis;
using System.Collections.ObjectModel;
using UnityEngine;

namespace GALLANIX.UI.UserControls
{
    public class Console : UserControl
    {
        /// <summary>
        /// One entry per received message; the list box displays these objects.
        /// </summary>
        public class Log
        {
            public string Message { get; set; }
            public string StackTrace { get; set; }
            public LogType Type { get; set; }
        }

        //////////////////////////////////////
        // Public methods
        //////////////////////////////////////

        // Dependency properties
        public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Console), new PropertyMetadata(false, isOpenChanged));
        public static DependencyProperty RootProperty = DependencyProperty.Register("Root", typeof(FrameworkElement), typeof(Console), new PropertyMetadata(null, onRootChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public FrameworkElement Root
        {
            get { return (FrameworkElement) GetValue(RootProperty); }
            set { SetValue(RootProperty, value); }
        }

        public Console()
        {
            _logs = new ObservableCollection<Log>();

            // The handler is attached before the XAML is loaded, so it is already in place
            // whenever Initialized is raised.
            Initialized += OnInitialized;
            InitializeComponent();
        }

        //////////////////////////////////////
        // Private methods
        //////////////////////////////////////

        private void InitializeComponent()
		{
		    Noesis.GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/Console/Console.xaml");
		}

        public void OnInitialized(object sender, EventArgs args)
        {
            _logList = FindName("LogList") as ListBox;
            // Because the source is an ObservableCollection, each log added later appears in the
            // list without a manual refresh.
            _logList.ItemsSource = _logs;
            _popup = FindName("Popup") as Popup;
            (FindName("CloseButton") as Button).Click += closeConsole;
            _container = FindName("Container") as FrameworkElement;

            // Messages logged before this subscription are not captured.
            UnityEngine.Application.logMessageReceived += handleLog;
            
            // Workaround to buging size
            if(Root != null)
            {
                _container.Width = Root.ActualWidth;
                _container.Height = Root.ActualHeight;
            }
            
            // This applies any IsOpen value set before the popup existed, because isOpenChanged
            // ignores changes while _popup is null.
            _popup.IsOpen = IsOpen;
        }

        private void handleLog(string message, string stackTrace, LogType type)
        {
            _logs.Add(new Log()
            {
                Message = message,
                StackTrace = stackTrace,
                Type = type
            });
        }

        private void closeConsole(object sender, RoutedEventArgs args)
        {
            // Setting the property rather than the popup lets isOpenChanged close the popup and
            // keeps IsOpen consistent with it.
            IsOpen = false;
        }

        private static void isOpenChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var window = sender as Console;
            // Before OnInitialized the popup has not been found yet; OnInitialized copies IsOpen
            // to it later.
            if(window._popup == null)
            {
                return;
            }
            window._popup.IsOpen = System.Convert.ToBoolean(args.NewValue);
        }

        private void rootSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // If the root is resized to 1280 by 720, the container becomes 1280 by 720 too.
            _container.Width = e.NewSize.Width;
            _container.Height =  e.NewSize.Height;
        }

        private static void onRootChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var view = sender as Console;
            var root = args.NewValue as FrameworkElement;
            var oldRoot = args.OldValue as FrameworkElement;

            if(root != null)
            {
                // Workaround for problem with size when popup is opening
                if(view._container != null)
                {
                    view._container.Width = root.ActualWidth;
                    view._container.Height = root.ActualHeight;
                }
                
                root.SizeChanged += view.rootSizeChanged;
            }

            // Unhooking the old root means only the current root resizes the container.
            if(oldRoot != null)
            {
                oldRoot.SizeChanged -= view.rootSizeChanged;
            }
            
        }

        private Popup _popup;
        private ListBox _logList;
        private ObservableCollection<Log> _logs;
        private FrameworkElement _container;
    }
}
