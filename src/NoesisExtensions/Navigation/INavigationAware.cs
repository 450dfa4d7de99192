/*
 * A navigation target: it receives requests with parameters, and the leave steps take callbacks.
 */
using System;

namespace NoesisExtensions.Navigation
{
    public interface INavigationAware
    {
        void NavigateTo(INavigateRequest navigateRequest, object[] parameters);
        void RequestNavigateFrom(Action navigateFrom);
        void NavigateFrom(Action navigationEnded);
    }
}
