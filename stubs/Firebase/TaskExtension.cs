// Plain stand-in for the Firebase Unity SDK's task extension (Firebase.Extensions): the continuation
// is handed to the frame loop, so it runs on the main thread in a later frame.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWithOnMainThread<bool, T>(t =>
            {
                continuation(t);
                return true;
            });
        }

        public static Task<TResult> ContinueWithOnMainThread<TResult, T>(this Task<T> task, Func<Task<T>, TResult> continuation)
        {
            TaskCompletionSource<TResult> done = new TaskCompletionSource<TResult>();
            task.ContinueWith(t => Host.post(delegate
            {
                try
                {
                    done.SetResult(continuation(t));
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));
            return done.Task;
        }
    }
}
