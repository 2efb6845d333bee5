/*
 * Keeps one persistent object that reports analytics to Flurry and stays alive across scene loads.
 * The first instance to wake opens a Flurry session. It closes the session when the app pauses or
 * the object is destroyed, and opens it again when the app resumes. While enabled, it forwards
 * Unity errors and exceptions from the log callback to Flurry. Static methods send level events to
 * Flurry, and each event also carries the device model.
 */
using System.Collections.Generic;
using UnityEngine;

public class Statistic : MonoBehaviour
{
    public string IosFlurryKey;
    public string AndroidFlurryKey;

    /// <summary>
    /// Static, so it keeps its value across scene loads; only the first instance to wake sets it,
    /// and every later copy is destroyed.
    /// </summary>
    private static bool _isInited;

    private bool _notSend;
    /// <summary>
    /// Counts every error and exception this instance sees, including the ones it no longer
    /// forwards.
    /// </summary>
    private int _errorsCount;

    public string ApiKey
    {
        get { return AndroidFlurryKey; }
    }

    private void Awake()
    {
        if (_isInited)
        {
            // Marks the duplicate so it neither ends the session owned by the surviving instance nor
            // touches its log callback.
            _notSend = true;
            Destroy(gameObject);
            return;
        }

        _isInited = true;

        FlurryAgent.Instance.onStartSession(ApiKey);

        // Keeps the surviving instance through scene changes, so its session and log callback last
        // for the whole run.
        DontDestroyOnLoad(this);
    }

    private void OnEnable()
    {
        // The duplicate skips registration, so it cannot replace the surviving instance's log
        // handler.
        if (!_notSend) Application.RegisterLogCallback(HandleLog);
    }

    private void OnDisable()
    {
        if (!_notSend) Application.RegisterLogCallback(null);
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type != LogType.Exception && type != LogType.Error)
        {
            return;
        }

        // The count grows before the cap check, so report names run from Error_1 to Error_10. The
        // 12th error makes the count 12, which is over 10, so it is dropped.
        _errorsCount++;

        if (_errorsCount > 10)
        {
            return;
        }

        FlurryAgent.Instance.onError("Error_" + _errorsCount, stackTrace, "Game");
    }

    /// <summary>
    /// Adds the entry to the caller's dictionary and returns that same dictionary. Add throws if
    /// "Device" is already present, and none of the callers here add it.
    /// </summary>
    static Dictionary<string, string> AppendDictionary(Dictionary<string, string> dict)
    {
        dict.Add("Device", SystemInfo.deviceModel);

        return dict;
    }

    public static void LogLevelFinished(int chapter, int level, int starsCount, int failsCount)
    {
        // The chapter goes into the event name, so chapter 2 logs "Chapter2LevelFinished"; the
        // level, stars and fails go in as parameters.
        FlurryAgent.Instance.logEvent("Chapter" + chapter + "LevelFinished", AppendDictionary(new Dictionary<string, string>
                                                                            {
                                                                                {"level", level.ToString()},
                                                                                {"starsCount", starsCount.ToString()},
                                                                                {"failsCount", failsCount.ToString()},
                                                                            }));
    }

    public static void LogLevelRestarted(int chapter, int level)
    {
        FlurryAgent.Instance.logEvent("Chapter" + chapter + "LevelRestarted", AppendDictionary(new Dictionary<string, string>
                                                                           {
                                                                               {"level", level.ToString()}
                                                                           }));
    }

    public static void LogLevelUnlocked(int chapter, int level)
    {
        FlurryAgent.Instance.logEvent("Chapter" + chapter + "LevelUnlocked", AppendDictionary(new Dictionary<string, string>
                                                                           {
                                                                               {"level", level.ToString()}
                                                                           }));
    }

    public static void SunAsked(int chapter, int level)
    {
        // Unlike the level events, the chapter is sent as a parameter here instead of being part
        // of the event name.
        FlurryAgent.Instance.logEvent("SunAsked", AppendDictionary(new Dictionary<string, string>
                                                                       {
                                                                           { "level", level.ToString() },
                                                                           { "chapter", chapter.ToString() }
                                                                       }));
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // True means the app is going to the background, so the session ends. False means it has
        // resumed, so a new session starts with the same key.
        if (pauseStatus)
        {
            FlurryAgent.Instance.onEndSession();
        }
        else
        {
            FlurryAgent.Instance.onStartSession(ApiKey);
        }
    }

    private void OnDestroy()
    {
        // Only the surviving instance ends the session, so destroying a duplicate does not close
        // the active one.
        if (!_notSend)
        {
            FlurryAgent.Instance.onEndSession();
        }
    }
}
