// Small working replacement of U3D.Threading.Tasks: Run on a worker thread, Wait, IsCompleted, and
// ContinueInMainThreadWith running the continuation on the engine's main thread in a later frame.
using System;
using UnityEngine;

namespace U3D.Threading.Tasks
{
    public class Task
    {
        readonly System.Threading.Tasks.Task inner;
        // A continuation from before Engine.Reset does not reach the next scene.
        readonly int epoch = Engine.Epoch;

        Task(System.Threading.Tasks.Task inner) { this.inner = inner; }

        public static Task Run(Action action)
        {
            return new Task(System.Threading.Tasks.Task.Run(action));
        }

        public bool IsCompleted { get { return inner.IsCompleted; } }

        public void Wait()
        {
            inner.Wait();
        }

        public Task ContinueInMainThreadWith(Action<Task> continuation)
        {
            inner.ContinueWith(done =>
            {
                Engine.Post(() =>
                {
                    if (epoch != Engine.Epoch) return;
                    if (done.IsFaulted) Debug.LogException(done.Exception.GetBaseException());
                    continuation(this);
                });
            });
            return this;
        }
    }
}
