using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets other threads queue actions that then run on the main thread in Update.
/// </summary>
public class ActionQueue : MonoBehaviour
{
    private readonly List<Action> _actionsQueue = new List<Action>();

    public void AddAction(Action action)
    {
        lock (_actionsQueue)
        {
            _actionsQueue.Add(action);
        }
    }

    void Update()
    {
        // Other threads block in AddAction while the queued actions run.
        lock (_actionsQueue)
        {
            foreach (var action in _actionsQueue)
            {
                action();
            }
            _actionsQueue.Clear();
        }
    }
}
