/*
 * Declares a text prompt returning the entered string; the cancel callback is optional.
 */
using System;

namespace GALLANIX.MVVM
{
    public interface ITextInputDialogPresenter
    {
        void Show(string message, Action<string> onComplete, Action onCancel = null);
    }
}
