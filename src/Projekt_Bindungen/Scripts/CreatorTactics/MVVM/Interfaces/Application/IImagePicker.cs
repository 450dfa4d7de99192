/*
 * Declares an image picker with a result callback and an optional cancel callback, plus
 * size-bounded JPEG previews.
 */
using System;
namespace GALLANIX.MVVM
{
    public interface IImagePicker
    {
        void Show(MediaType type, Action<string> _onChooseImage, Action onCancel = null);
        byte[] GetPreviewAsJpeg(string path, int _maxWidth, int _maxHeight);
    }
}
