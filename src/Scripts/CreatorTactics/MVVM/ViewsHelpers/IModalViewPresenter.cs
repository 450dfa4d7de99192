/*
 * Declares showing and removing Noesis FrameworkElement views as modals.
 */
using Noesis;

namespace GALLANIX.MVVM
{
    public interface IModalViewPresenter
    {
        void Show(FrameworkElement view);
        void Remove(FrameworkElement view);
    }
}
