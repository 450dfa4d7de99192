using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>
    /// A user control whose Initialized, Loaded and Unloaded events call the overridable handlers below.
    /// The handlers are wired before a derived constructor loads its XAML, so OnInitialized sees the named elements.
    /// </summary>
    public class NoesisUserControl : UserControl
    {
        public NoesisUserControl()
        {
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        protected virtual void OnInitialized(object sender, EventArgs args)
        {
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs args)
        {
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs args)
        {
        }
    }
}
