/*
 * A lazily created singleton, kept across scene loads, that updates each added ITask once per
 * frame. When a task reports done, it drops the task and calls its completion callback. Tasks are
 * walked from the end of the list, and callbacks run during that walk.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    private class TaskWrapper
    {
        public readonly ITask Task;

        public readonly OnTaskCompleted OnCompleted;

        public TaskWrapper(ITask task, OnTaskCompleted onCompleted)
        {
            Task = task;
            OnCompleted = onCompleted;
        }
    }

    #region Delegates

    public delegate void OnTaskCompleted(ITask task);

    #endregion

    #region Static fields

    private static TaskManager _instance;

    #endregion

    #region Non public fields

    private readonly List<TaskWrapper> _tasks = new List<TaskWrapper>();

    #endregion

    #region Properties

    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var g = new GameObject();
                g.name = "TaskManager";
                g.AddComponent<TaskManager>();
                _instance = g.GetComponent<TaskManager>();
            }
            return _instance;
        }
    }

    #endregion

    #region API

    /// <summary>
    /// The callback is optional; null means the task is just dropped when done.
    /// </summary>
    public void AddTask(ITask task, OnTaskCompleted onComleted = null)
    {
        _tasks.Add(new TaskWrapper(task, onComleted));
    }

    #endregion

    #region Unity methods

    private void Awake()
    {
        // Keeps pending tasks alive across scene loads.
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        // Walking backwards keeps lower indices valid after removing the current entry; a task
        // added by a callback lands at the end, past i, and is first updated next frame.
        for (var i = _tasks.Count - 1; i >= 0; i--)
        {
            var wrapper = _tasks[i];
            wrapper.Task.Update();
            if (!wrapper.Task.IsDone) continue;
            _tasks.Remove(wrapper);
            if (wrapper.OnCompleted != null)
                wrapper.OnCompleted(wrapper.Task);
        }
    }

    #endregion
}
