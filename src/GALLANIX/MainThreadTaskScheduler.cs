using System;
using System.Collections.Generic;
using UnityEngine;

namespace GALLANIX
{
    /// <summary>
    /// Runs actions on the main thread in a later frame, once their delay (milliseconds) has passed.
    /// Callable from any thread; the scheduler object is created with the first task.
    /// </summary>
    public class MainThreadTaskScheduler : MonoBehaviour
    {
        private static readonly List<KeyValuePair<DateTime, Action>> _tasks = new List<KeyValuePair<DateTime, Action>>();
        private static MainThreadTaskScheduler _instance;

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
            if (_instance == null)
            {
                _instance = new GameObject("MainThreadTaskScheduler").AddComponent<MainThreadTaskScheduler>();
            }
        }

        private void Update()
        {
            List<Action> dueTasks;
            lock (_tasks)
            {
                var now = DateTime.UtcNow;
                dueTasks = _tasks.FindAll(x => x.Key <= now).ConvertAll(x => x.Value);
                _tasks.RemoveAll(x => x.Key <= now);
            }
            foreach (var task in dueTasks)
            {
                task();
            }
        }
    }
}
