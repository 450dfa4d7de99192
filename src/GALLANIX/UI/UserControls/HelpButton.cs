using System.Collections.Generic;
using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>
    /// A button explaining a part of the app, hidden until help is opened: OpenAll shows every help button in the
    /// loaded views, HideAll hides them. ContentContainer is the app's layer the help buttons lie over.
    /// </summary>
    public class HelpButton : Button
    {
        private static readonly List<HelpButton> _loaded = new List<HelpButton>();
        private static bool _isOpen;

        public static FrameworkElement ContentContainer { get; set; }

        public HelpButton()
        {
            Visibility = Visibility.Collapsed;
            Loaded += (sender, args) =>
            {
                _loaded.Add(this);
                Visibility = _isOpen ? Visibility.Visible : Visibility.Collapsed;
            };
            Unloaded += (sender, args) => _loaded.Remove(this);
        }

        public static void OpenAll()
        {
            setOpen(true);
        }

        public static void HideAll()
        {
            setOpen(false);
        }

        private static void setOpen(bool isOpen)
        {
            _isOpen = isOpen;
            foreach (var button in _loaded)
            {
                button.Visibility = isOpen ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
