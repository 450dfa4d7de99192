/*
 * Declares showing a video given its file path.
 */
namespace GALLANIX.MVVM
{
    public interface IVideoPresenter
    {
        void Show(string videoPath);
    }
}
