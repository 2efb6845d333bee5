/*
 * Runs queued load actions once their conditions hold, and fires OnLevelLoaded once, on the first
 * LateUpdate where LevelLoadedCondition is true and Unity reports no level loading. LateUpdate
 * also stamps the real time that GetUnpausableDeltaTime measures from, so that method gives
 * unscaled seconds since this component's last LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AdvancedBehaviour : MonoBehaviour
{
    #region Fields

    private bool _levelIsLoaded;

    public delegate bool LoadCondition();

    private class LoadLevelAction
    {
        public readonly System.Action Action;

        public readonly LoadCondition Condition;

        public LoadLevelAction(System.Action action, LoadCondition condition)
        {
            Action = action;
            Condition = condition;
        }
    }

    private List<LoadLevelAction> _loadActions;
    /// <summary>
    /// -1 means no LateUpdate has stamped it yet; GetUnpausableDeltaTime then stamps the current
    /// time and returns 0.
    /// </summary>
    private float _lastUpdateRealTime = -1;

    #endregion

    #region Properties

    /// <summary>
    /// The action runs at the first LateUpdate in which its condition returns true and is then
    /// dropped; conditions are checked in the order added.
    /// </summary>
    public void AddLoadAction(System.Action action, LoadCondition condition)
    {
        if (_loadActions == null)
        {
            _loadActions = new List<LoadLevelAction>();
        }
        _loadActions.Add(new LoadLevelAction(action, condition));
    }

    public void ClearLoadActions()
    {
        _loadActions = null;
    }

    public bool LevelIsLoaded
    {
        get { return _levelIsLoaded; }
    }

    public float GetCurrentTime()
    {
        return Time.time;
    }

    public float GetDeltaTime()
    {
        return Time.deltaTime;
    }

    public float GetUnpausableDeltaTime()
    {
        if (_lastUpdateRealTime < 0)
        {
            _lastUpdateRealTime = Time.realtimeSinceStartup;
        }
        return Time.realtimeSinceStartup - _lastUpdateRealTime;
    }

    public void AddPauseDeltaTime(ref float time)
    {
        time += Time.deltaTime;
    }

    public float CurrentDeltaTime(float time)
    {
        return GetCurrentTime() - time;
    }

    #endregion

    #region Virtual methods

    /// <summary>
    /// Is called when level for this <see cref="AdvancedBehaviour"/> is loaded 
    /// (<see cref="Application.isLoadingLevel"/> returns false and <see cref="LevelLoadedCondition"/> is true)
    /// </summary>
    public virtual void OnLevelLoaded()
    {
    }

    public virtual bool LevelLoadedCondition()
    {
        return true;
    }

    #endregion

    private void ProcessLoadActions()
    {
        if (_loadActions == null)
        {
            return;
        }
        int size = _loadActions.Count;
        int i = 0;
        // size counts only entries present when the pass began, so actions added by a running
        // action wait for the next LateUpdate; e.g. three entries with the first passing leave
        // size 2 and i at 0.
        while (i < Mathf.Min(size, _loadActions.Count))
        {
            if (_loadActions[i].Condition())
            {
                _loadActions[i].Action();
                _loadActions.RemoveAt(i);
                size--;
            }
            else
            {
                i++;
            }
        }
        if (_loadActions.Count == 0)
        {
            ClearLoadActions();
        }
    }

    public void LateUpdate()
    {
        _lastUpdateRealTime = Time.realtimeSinceStartup;
        ProcessLoadActions();
        // _levelIsLoaded is never reset, so OnLevelLoaded runs once per component.
        if (_levelIsLoaded || !LevelLoadedCondition() || Application.isLoadingLevel)
        {
            return;
        }
        _levelIsLoaded = true;
        OnLevelLoaded();
    }
}
