using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace GALLANIX
{
    /// <summary>
    /// Runs actions on the main thread in a later frame, once their delay (milliseconds) has passed.
    /// Callable from any thread; the scheduler object is created with the first task. A task that fails leaves the
    /// other due tasks for the next frame.
    /// </summary>
    public class MainThreadTaskScheduler : MonoBehaviour
    {
        private static readonly List<KeyValuePair<DateTime, Action>> _tasks = new List<KeyValuePair<DateTime, Action>>();
        private static MainThreadTaskScheduler _instance;
        private static SynchronizationContext _mainContext;
        private static int _mainThreadId;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void CaptureMainThread()
        {
            // Captured on the main thread before the first scene loads; other threads post to this
            // context.
            _mainContext = SynchronizationContext.Current;
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void ScheduleTask(Action task)
        {
            ScheduleTask(task, 0);
        }

        public static void ScheduleTask(Action task, int delay)
        {
            lock (_tasks)
            {
                _tasks.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delay), task));
            }
            // GameObjects must be created on the main thread, so other threads post the creation.
            // Without a captured context it runs on the calling thread.
            if (_mainContext == null || Thread.CurrentThread.ManagedThreadId == _mainThreadId)
            {
                EnsureInstance();
            }
            else
            {
                _mainContext.Post(_ => EnsureInstance(), null);
            }
        }

        private static void EnsureInstance()
        {
            if (_instance == null)
            {
                _instance = new GameObject("MainThreadTaskScheduler").AddComponent<MainThreadTaskScheduler>();
            }
        }

        private void Update()
        {
            // Read once per frame, so a task added during this loop is stamped later and waits for
            // the next frame.
            var now = DateTime.UtcNow;
            while (true)
            {
                Action task;
                lock (_tasks)
                {
                    var index = _tasks.FindIndex(x => x.Key <= now);
                    if (index < 0)
                    {
                        return;
                    }
                    task = _tasks[index].Value;
                    _tasks.RemoveAt(index);
                }
                // Called outside the lock so it can schedule further tasks.
                task();
            }
        }
    }
}
