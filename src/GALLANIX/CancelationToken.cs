using System;
using System.Collections.Generic;

namespace GALLANIX
{
    /// <summary>
    /// Handed to a cancelable operation: the operation registers how it stops, Cancel runs those stops
    /// and raises Canceled once every one of them reported that it is done.
    /// </summary>
    public class CancelationToken
    {
        private readonly List<Action<CancelationCompletedEventHnadler>> _cancelActions = new List<Action<CancelationCompletedEventHnadler>>();

        public event CancelationCompletedEventHnadler Canceled;

        private bool _isCanceled;

        public void Register(Action<CancelationCompletedEventHnadler> cancelAction)
        {
            _cancelActions.Add(cancelAction);
        }

        public void Cancel()
        {
            if (_isCanceled) return;
            _isCanceled = true;

            var pending = _cancelActions.Count;
            if (pending == 0)
            {
                Canceled?.Invoke();
                return;
            }
            foreach (var cancelAction in _cancelActions.ToArray())
            {
                cancelAction(() =>
                {
                    if (--pending == 0) Canceled?.Invoke();
                });
            }
        }
    }
}
