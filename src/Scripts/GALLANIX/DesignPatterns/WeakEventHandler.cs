/*
 * Calls an Action callback without keeping its target object alive. Only the method and a weak
 * reference to the target are stored, and Handler rebuilds the delegate on each call, doing
 * nothing once the target has been collected.
 */
using System;
using System.Reflection;

namespace GALLANIX
{
    public sealed class WeakEventHandler<TEventArgs1, TEventArgs2>
    {
        private readonly WeakReference _targetReference;
        private readonly MethodInfo _method;

        public WeakEventHandler(Action<TEventArgs1, TEventArgs2> callback)
        {
            _method = callback.Method;
            _targetReference = new WeakReference(callback.Target);
        }

        public void Handler(TEventArgs1 e1, TEventArgs2 e2)
        {
            var target = _targetReference.Target;
            if (target != null)
            {
                var callback = (Action<TEventArgs1, TEventArgs2>) Delegate.CreateDelegate(typeof(Action<TEventArgs1, TEventArgs2>), target, _method, true);
                if (callback != null)
                    callback(e1, e2);
            }
        }
    }
}
