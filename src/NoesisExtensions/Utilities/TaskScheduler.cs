using System;
using UnityEngine;

namespace NoesisExtensions.Utilities
{
    /// <summary>
    /// Runs actions on the main thread in the next frame (through GALLANIX's MainThreadTaskScheduler) and raises OnUpdate every frame.
    /// Its game object is created on first use.
    /// </summary>
    public class TaskScheduler : MonoBehaviour
    {
        private static TaskScheduler _instance;

        public event Action OnUpdate;

        public static TaskScheduler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("TaskScheduler").AddComponent<TaskScheduler>();
                }
                return _instance;
            }
        }

        public void RunOnMainThread(Action action)
        {
            GALLANIX.MainThreadTaskScheduler.ScheduleTask(action);
        }

        private void Update()
        {
            OnUpdate?.Invoke();
        }
    }
}
