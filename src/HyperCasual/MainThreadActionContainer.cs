/*
 * Passes work from any thread to Unity's main thread. AddActionOnUpdate adds actions to a queue
 * under a lock, and Update takes them off one at a time and runs them.
 */
using System;
using System.Collections.Generic;

namespace HyperCasual
{
    /// <summary>
    /// Runs actions queued from any thread on the main thread, in the next Update.
    /// </summary>
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        private readonly Queue<Action> actions = new Queue<Action>();

        public void AddActionOnUpdate(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (actions)
                {
                    if (actions.Count == 0)
                    {
                        return;
                    }
                    action = actions.Dequeue();
                }
                // The action runs outside the lock, so it can queue more actions without
                // deadlocking. Those new actions run in this same Update, because the loop
                // continues until the queue is empty.
                action();
            }
        }
    }
}
