using Noesis;

namespace GALLANIX.MVVM
{
    /// <summary>Lays modal views over the app in a grid, which is shown while it holds any.</summary>
    public class ModalViewPresenter : IModalViewPresenter
    {
        private readonly Grid _container;

        public ModalViewPresenter(Grid container)
        {
            _container = container;
        }

        public void Show(FrameworkElement view)
        {
            _container.Children.Add(view);
            _container.Visibility = Visibility.Visible;
        }

        public void Remove(FrameworkElement view)
        {
            _container.Children.Remove(view);
            if (_container.Children.Count == 0)
            {
                _container.Visibility = Visibility.Collapsed;
            }
        }
    }
}
