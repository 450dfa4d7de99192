/*
 * Declares opening a presenter with any object as content, and closing it.
 */
namespace GALLANIX.UI.UserControls
{
    public interface IWindowContentPresenter
    {
        void Open(object content);
        void Close();
    }
}
