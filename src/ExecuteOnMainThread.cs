using System;
using System.Collections.Concurrent;
using UnityEngine;

/// <summary>
/// Work queued from other threads (the chat socket's) to run on the main thread: this component
/// runs everything queued so far once per frame.
/// </summary>
public class ExecuteOnMainThread : MonoBehaviour
{
    public static readonly ConcurrentQueue<Action> RunOnMainThread = new ConcurrentQueue<Action>();

    void Update()
    {
        Action action;
        while (RunOnMainThread.TryDequeue(out action))
        {
            action();
        }
    }
}
