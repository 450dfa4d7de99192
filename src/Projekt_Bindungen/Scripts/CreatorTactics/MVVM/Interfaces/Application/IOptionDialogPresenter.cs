/*
 * Declares a two-button dialog; only the left-button callback is required, and the others default
 * to null.
 */
using System;

namespace GALLANIX.MVVM
{
    public interface IOptionDialogPresenter
    {
        void Show(string title, string message, string leftButtonText, string rightButtonText, Action leftButtonClick, Action rightButtonClick = null, Action discard = null);
    }
}
