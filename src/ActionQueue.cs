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
        // Other threads block in AddAction while the queued actions run; an action queued by one
        // of them on this thread runs in the same pass.
        lock (_actionsQueue)
        {
            for (int i = 0; i < _actionsQueue.Count; i++)
            {
                _actionsQueue[i]();
            }
            _actionsQueue.Clear();
        }
    }
}
