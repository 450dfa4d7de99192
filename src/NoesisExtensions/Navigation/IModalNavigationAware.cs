/*
 * A navigation target opened modally; completed receives the values it returns.
 */
using System;

namespace NoesisExtensions.Navigation
{
    public interface IModalNavigationAware : INavigationAware
    {
        void NavigateToModal(Action<object[]> completed, object[] parameters);
    }
}
