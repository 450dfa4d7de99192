using System;
namespace GALLANIX.MVVM
{
    public interface IImagePicker
    {
        void Show(MediaType type, Action<string> _onChooseImage, Action onCancel);
        byte[] GetPreviewAsJpeg(string path, int _maxWidth, int _maxHeight);
    }
}
