/*
 * A user control that hosts one view at a time, chosen by name from registered view factories.
 * NavigateTo remembers a fallback callback and then swaps in the named view. First the outgoing
 * view confirms via RequestNavigateFrom and finishes via NavigateFrom; then the new view is set as
 * Content and receives a NavigateRequest that routes back into this region. Names not registered
 * here go to the fallback. Modal navigation runs the resolved view in place and reports its result
 * through the completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NoesisExtensions.Utilities;
using GALLANIX.UI.UserControls;

namespace NoesisExtensions.Navigation
{
  public class Region : NoesisUserControl
  {
    private class RegsiteredView
    {
      public string ViewName;
      public Func<Noesis.UserControl> Resolve;
    }

    private List<RegsiteredView> _views;
    private Action<string, object[]> _lastRequestNavigate;

    public Region()
    {
      // Register allows duplicate names; resolveView uses the first match.
      _views = new List<RegsiteredView>();
    }

    public void Register(string viewName, Func<Noesis.UserControl> resolver)
    {
      _views.Add(new RegsiteredView()
      {
        ViewName = viewName,
        Resolve = resolver
      });
    }

    public void Unregister(string viewName)
    {
      throw new NotSupportedException();
    }

    public void NavigateTo(Action<string, object[]> requestNavigate, string viewName, params object[] parameters)
    {
      // Kept so that names this region does not know, requested later by its views, can be passed
      // on outward.
      _lastRequestNavigate = requestNavigate;
      if (hasRegitseredType(viewName))
      {
        navigateToView(viewName, parameters);
        return;
      }

      throw new NotSupportedException();
    }

    private void requestNavigate(string viewName, object[] parameters)
    {
      if (hasRegitseredType(viewName))
      {
        navigateToView(viewName, parameters);
        return;
      }

      _lastRequestNavigate(viewName, parameters);
    }

    private void requestNavigateModal(string viewName, object[] parameters, Action<object[]> completed)
    {
      if (hasRegitseredType(viewName))
      {
        navigateToViewModal(viewName, parameters, completed);
        return;
      }

      _lastRequestNavigate(viewName, parameters);
    }

    private void navigateToView(string viewName, object[] parameters)
    {
      var view = resolveView(viewName);
      // A Content that is null or not INavigationAware is replaced at once, with no leave
      // handshake.
      var currentView = Content as INavigationAware;

      // A factory result that is not INavigationAware makes view null, so nothing changes.
      if (view != null)
      {
        Action show = () =>
        {
          Content = view;
          view.NavigateTo(new NavigateRequest(requestNavigate, requestNavigateModal), parameters);
        };
        if (currentView == null)
        {
          show();
          return;
        }
        currentView.RequestNavigateFrom(() =>
        {
          currentView.NavigateFrom(() =>
          {
            show();
          });
        });
      }
    }

    private void navigateToViewModal(string viewName, object[] parameters, Action<object[]> complete)
    {
      // The modal view is not placed into Content; it receives a callback that runs its leave
      // handshake and then hands its result to complete.
      var view = resolveView(viewName) as IModalNavigationAware;
      var currentView = Content as INavigationAware;

      if (view != null)
      {
        view.NavigateToModal((result) =>
        {
          view.RequestNavigateFrom(() =>
          {
            view.NavigateFrom(() =>
            {
              complete(result);
            });
          });
        }, parameters);
      }
    }

    private bool hasRegitseredType(string viewName)
    {
      return _views.Any(x => x.ViewName == viewName);
    }

    private INavigationAware resolveView(string viewName)
    {
      // Calls the factory on every navigation and keeps nothing from earlier calls.
      var registeredViews = _views.Where(x => x.ViewName == viewName).First();
      return registeredViews.Resolve() as INavigationAware;
    }
  }
}
