/*
 * Declares navigation hooks taking callbacks; NavigateTo also receives a navigation-request
 * delegate and parameters.
 */
using System;

namespace GALLANIX.MVVM
{
    public interface INavigationAware
    {
        void NavigateFrom(Action navigationEnded);
        void RequestNavigateFrom(Action navigateFrom);
        void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters);
    }
}
