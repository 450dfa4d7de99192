using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>Shows one window at a time in a content control laid over the app.</summary>
    public class WindowContentPresenter : IWindowContentPresenter
    {
        private readonly ContentControl _container;

        public WindowContentPresenter(ContentControl container)
        {
            _container = container;
        }

        public void Open(object content)
        {
            _container.Content = content;
            _container.Visibility = Visibility.Visible;
        }

        public void Close()
        {
            _container.Visibility = Visibility.Collapsed;
            _container.Content = null;
        }
    }
}
