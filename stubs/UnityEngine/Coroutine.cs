// Stand-in for the Unity engine (engine not available here): coroutines and yield instructions,
// stepped by UnityEngine.PlayerLoop.Runner.Frame.
using System;
using System.Collections;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool _done;
        public bool isDone { get => _done; internal set => _done = value; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        readonly IEnumerator _routine;
        internal bool Done;
        object _wait;
        int _yieldFrame, _yieldPhase;
        float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; _routine = routine; }

        /// <summary>Whether the coroutine may go on in the current phase of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (Done || Owner == null)
                return false;
            if (_wait is WaitForEndOfFrame)
                return endOfFrame && _yieldPhase < Runner.Phase;
            if (endOfFrame || _yieldFrame >= Time.frameCount)
                return false;
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time >= _resumeAt;
                case Coroutine c: return c.Done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Resume()
        {
            try
            {
                if (!_routine.MoveNext())
                {
                    Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Done = true;
                Debug.LogException(e);
                return;
            }
            _wait = _routine.Current;
            _yieldFrame = Time.frameCount;
            _yieldPhase = Runner.Phase;
            if (_wait is WaitForSeconds w)
                _resumeAt = Time.time + w.Seconds;
            else if (_wait is IEnumerator nested && !(_wait is CustomYieldInstruction))
                _wait = Owner.StartCoroutine(nested);
        }
    }
}
