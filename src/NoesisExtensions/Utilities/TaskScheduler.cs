using System;
using System.Collections.Generic;
using UnityEngine;

namespace NoesisExtensions.Utilities
{
    /// <summary>
    /// Runs actions on the main thread in the next frame and raises OnUpdate every frame.
    /// Its game object is created on first use.
    /// </summary>
    public class TaskScheduler : MonoBehaviour
    {
        private static TaskScheduler _instance;
        private readonly Queue<Action> _actions = new Queue<Action>();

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
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private void Update()
        {
            Action[] actions;
            lock (_actions)
            {
                actions = _actions.ToArray();
                _actions.Clear();
            }
            foreach (var action in actions)
            {
                action();
            }
            OnUpdate?.Invoke();
        }
    }
}
