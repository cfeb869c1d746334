using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nes3D.Utils
{
    /// <summary>
    /// Runs work handed over from other threads (the engine's worker, setting changes) on the main
    /// thread, in the order it was queued, during this object's Update.
    /// </summary>
    public class Misc : MonoBehaviour
    {
        static readonly Queue<Action> queue = new Queue<Action>();

        public static void RunInMainThread(Action action)
        {
            lock (queue)
                queue.Enqueue(action);
        }

        void Update()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    if (queue.Count == 0)
                        return;
                    action = queue.Dequeue();
                }
                action();
            }
        }

        void OnDestroy()
        {
            // Work left by a closed scene must not reach the next one.
            lock (queue)
                queue.Clear();
        }
    }
}
