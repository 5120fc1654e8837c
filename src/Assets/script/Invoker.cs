/*
 * Lets any thread queue actions with Add, which FixedUpdate later runs in order on Unity's update
 * thread. Both sides lock the queue, and the static instance points at the most recently
 * constructed Invoker.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Invoker : MonoBehaviour
{
    private Queue<Action> work;

    public static Invoker instance;

    public Invoker()
    {
        work = new Queue<Action>();
        instance = this;
    }

    public void Add(Action a)
    {
        lock (work)
        {
            work.Enqueue(a);
        }
    }

    void FixedUpdate()
    {
        if (work.Count > 0)
        {
            lock (work)
            {
                // An action that calls Add on this thread re-enters the lock, so its new action
                // runs in this same drain.
                while (work.Count > 0)
                {
                    Action a = work.Dequeue();
                    a();
                }
            }
        }
    }
}
