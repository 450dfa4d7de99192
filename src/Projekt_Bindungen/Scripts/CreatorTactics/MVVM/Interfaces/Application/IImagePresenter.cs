/*
 * Declares displaying an image, given either a file path or bytes.
 */
namespace GALLANIX.MVVM
{
    public interface IImagePresenter
    {
        void Show(string imagePath);
        void Show(byte[] img);
    }
}
