/*
 * Declares a view exposing a Noesis FrameworkElement as its header.
 */
using Noesis;

namespace TELTALIA.Views.Mobile
{
    public interface IPartialView
    {
        FrameworkElement Header { get; }
    }
}
