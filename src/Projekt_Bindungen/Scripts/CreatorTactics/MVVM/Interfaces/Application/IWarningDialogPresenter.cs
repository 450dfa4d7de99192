/*
 * Declares a warning dialog with four Show overloads, each paired with a ShowTranslated overload
 * of the same parameters; the overloads add a canExit flag, a discard callback, or both. Close
 * dismisses it.
 */
using System;

namespace GALLANIX.MVVM
{
    public interface IWarningDialogPresenter
    {
        void Show(string title, string text);
        void ShowTranslated(string title, string text);
        void Show(string title, string text, bool canExit);
        void ShowTranslated(string title, string text, bool canExit);
        void Show(string title, string message, Action discard);
        void ShowTranslated(string title, string message, Action discard);
        void Show(string title, string text, Action discard, bool canExit);
        void ShowTranslated(string title, string text, Action discard, bool canExit);
        void Close();
    }
}
