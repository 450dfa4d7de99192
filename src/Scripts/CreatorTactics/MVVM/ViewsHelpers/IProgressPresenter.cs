/*
 * Declares a progress display, driven either by an action callback or by Show, ReportProgress and
 * Close, plus a local IProgress.
 */
using System;

namespace GALLANIX.MVVM
{
    public interface IProgressPresenter
    {
        void Show(ProgresPresenterOptions option, Action<CancelationToken, IProgress<string>, Action> action);
        void Show(string title, string initialText);
        void Close();
        void ReportProgress(string text);
    }

    /// <summary>
    /// Inside GALLANIX.MVVM this name takes precedence over System.IProgress&lt;T&gt;, so the Show
    /// signature above uses this one.
    /// </summary>
    public interface IProgress<in T>
    {
        void Report(T progress);
    }
}
