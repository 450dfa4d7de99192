/*
 * Declares a duration-limited video picker whose callback receives a string and bytes.
 */
using System;
namespace GALLANIX.MVVM
{
    public interface IVideoPicker
    {
        void Show(MediaType type, Action<string, byte[]> onChooseVideo, float maxVideoDurationTime);
    }
}
