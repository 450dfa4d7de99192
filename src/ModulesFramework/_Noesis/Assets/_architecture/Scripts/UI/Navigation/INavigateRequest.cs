/*
 * Adapts two delegates into an INavigateRequest. Region passes its own requestNavigate and
 * requestNavigateModal so that views can navigate through it.
 */
using System;

namespace NoesisExtensions.Navigation
{
  public class NavigateRequest : INavigateRequest
  {
    private Action<string, object[]> _request;
    private Action<string, object[], Action<object[]>> _requestModal;

    public NavigateRequest(Action<string, object[]> request, Action<string, object[], Action<object[]>> requestModal)
    {
      _request = request;
      _requestModal = requestModal;
    }

    public void Navigate(string viewName, object[] parameters)
    {
      _request.Invoke(viewName, parameters);
    }

    public void NavigateModal(string viewName, object[] parameters, Action<object[]> completed)
    {
      // The completed callback is handed through to the modal delegate unchanged.
      _requestModal(viewName, parameters, completed);
    }
  }
}
