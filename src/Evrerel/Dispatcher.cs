using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
    /// <summary>
    /// Runs work on the main thread in the next frame. Add may be called from any thread, such
    /// as the finalizer's.
    /// </summary>
    public class Dispatcher : Singleton<Dispatcher>
    {
        private static readonly Queue<Action> pending = new Queue<Action>();

        public static void Add(Action action)
        {
            lock (pending)
            {
                pending.Enqueue(action);
            }
            // The dispatcher's object is made on first use.
            Instance.enabled = true;
        }

        /// <summary>
        /// The coroutine starts in the next frame and runs on the dispatcher.
        /// </summary>
        public static void Add(IEnumerator routine)
        {
            Add(() => Instance.StartCoroutine(routine));
        }

        private void Update()
        {
            Action[] actions;
            lock (pending)
            {
                actions = pending.ToArray();
                pending.Clear();
            }
            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
