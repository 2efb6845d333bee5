/*
 * Runs one bundle download at a time and queues the others in arrival order, skipping queued
 * duplicates by BundleId. It is a lazily created singleton on its own GameObject with an
 * ActionQueue, and it is kept across scene loads. Each started bundle gets a new DownloadService
 * and a DownloadOperation, and completion and error callbacks come back through the ActionQueue.
 * When a bundle finishes, the next one starts unless the service is paused. The first error
 * restarts the bundle automatically; a later one stops with Error set until RestartCurrentTask or
 * a cancel. Bytes finished and seconds spent drive the remaining-time estimate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using JalvaTro.Utils;

[RequireComponent(typeof(ActionQueue))]
public class DownloadBundlesService : AdvancedBehaviour
{
    #region Singleton
    private ActionQueue _actionQueue;
    private static DownloadBundlesService _instance;
    /// <summary>
    /// Creates the GameObject with both components on first access. The ActionQueue is added first,
    /// so RequireComponent finds it and Awake can fetch it.
    /// </summary>
    public static DownloadBundlesService Instance {
        get {
            if (_instance == null) {
                var go = new GameObject("DownloadBundlesService");
                go.AddComponent<ActionQueue>();
                go.AddComponent<DownloadBundlesService>();
                _instance = go.GetComponent<DownloadBundlesService>();
            }
            return _instance;
        }
    }
    #endregion 

    /// <summary>
    /// Pairs a task with its running operation. Operation is assigned just after construction in
    /// DownloadAssetBundle, and the progress properties read it whenever a bundle is current.
    /// </summary>
    private class DownloadableBundleInfo
    {
        public readonly DownloadBundleTask BundleTask;
        public DownloadOperation Operation;
        public DownloadableBundleInfo (DownloadBundleTask task) {
            BundleTask = task;
        }
    }

    #region Privates
    private DownloadableBundleInfo _currentDownloadablePackage;
    private readonly List<DownloadBundleTask> _downloadQueue = new List<DownloadBundleTask>();
    /// <summary>
    /// The byte offset the current bundle started from, so bytes already on disk are not counted as
    /// downloaded in this run.
    /// </summary>
    private int _startPackageFromByte;
    /// <summary>
    /// Seconds counted in Update while there is work, the service is not paused and no error is
    /// set. It is reset to 0 when the last bundle finishes.
    /// </summary>
    private float _downloadTime;
    /// <summary>
    /// The full BundleSize of each bundle completed since the service was last idle.
    /// </summary>
    private long _totalBytesDownloaded;
    /// <summary>
    /// Download errors counted since the last reset. Only RestartCurrentTask with its default
    /// argument sets it back to 0.
    /// </summary>
    private int _errorsCount;
    private bool _isPaused;
    /// <summary>
    /// The task aborted when the application paused; it is restarted when the application resumes.
    /// </summary>
    private DownloadBundleTask _packageToRestore;
    #endregion

    #region Properties
    public long TotalBytesDownloaded {
        get {
            // Estimates this run's bytes for the current bundle from Progress, less the part on disk
            // at the start. Example: size 1000, resumed from 400, 700 bytes on disk gives 300.
            long bytesFromCurrent = _currentDownloadablePackage != null ? Math.Max(0, (long)(_currentDownloadablePackage.Operation.Progress * _currentDownloadablePackage.BundleTask.BundleInfo.BundleSize) - _startPackageFromByte) : 0;
            return _totalBytesDownloaded + bytesFromCurrent;
        }
    }

    public long TotalBytesNotDownloaded {
        get {
            // Remaining work is the part of the current bundle not on disk, plus the full size of
            // every queued bundle.
            long bytesFromCurrent = _currentDownloadablePackage != null ? _currentDownloadablePackage.BundleTask.BundleInfo.BundleSize - (long)(_currentDownloadablePackage.Operation.Progress * _currentDownloadablePackage.BundleTask.BundleInfo.BundleSize) : 0;
            foreach (var queued in _downloadQueue) {
                bytesFromCurrent += queued.BundleInfo.BundleSize;
            }
            return bytesFromCurrent;
        }
    }

    public float ApproximateLeftTime {
        get {
            if (!HasWork) return 0;
            // Remaining bytes times the seconds spent per byte so far. Example: 600 bytes left and
            // 400 downloaded in 20 seconds give 600 * 20 / 400 = 30 seconds.
            return (float)((double)TotalBytesNotDownloaded * _downloadTime / TotalBytesDownloaded);
        }
    }

    public bool HasWork { get { return _currentDownloadablePackage != null || _downloadQueue.Count > 0; } }

    public string Error { get; private set; }

    public bool IsError { get { return Error != null; } }

    public float CurrentBundleProgress { get { return _currentDownloadablePackage == null ? 0 : _currentDownloadablePackage.Operation.Progress; } }
    #endregion

    #region Unity messages
    private void Awake() {
        DontDestroyOnLoad(this);
        _actionQueue = GetComponent<ActionQueue>();
    }
    #endregion

    /// <summary>
    /// Reports the file's total byte count to the task, adds the bundle's full size to the total
    /// and frees the slot. When nothing is left to do, the time and byte counters are cleared so
    /// the next batch starts a fresh estimate.
    /// </summary>
    private void OnPackageDownloaded(DownloadBundleTask task) {
        if (task.OnDownloaded != null) task.OnDownloaded(_currentDownloadablePackage.Operation.TotalFileBytes);
        _totalBytesDownloaded += task.BundleInfo.BundleSize;
        _currentDownloadablePackage = null;
        if (!IsPaused) StartDownloadNextBundleFromQueue();
        if (!HasWork) {
            _downloadTime = 0;
            _totalBytesDownloaded = 0;
        }
    }

    private void EnqueuePackage(DownloadBundleTask task) {
        // Only queued tasks are checked here. The current bundle is not compared, so
        // BundleEnqueued is the way to test for it.
        DownloadBundleTask exist = _downloadQueue.Find(queued => queued.BundleInfo.BundleId == task.BundleInfo.BundleId);
        if (exist != null) return;

        _downloadQueue.Add(task);
    }

    private void StartDownloadNextBundleFromQueue() {
        if (_downloadQueue.Count <= 0) return;
        // Queue order is first in, first out.
        DownloadBundleTask nextTask = _downloadQueue[0];
        _downloadQueue.RemoveAt(0);
        DownloadAssetBundle(nextTask);
    }

    public bool BundleEnqueued(string bundleId) {
        return (_currentDownloadablePackage != null && _currentDownloadablePackage.BundleTask.BundleInfo.BundleId == bundleId) ||
               _downloadQueue.Find(task => task.BundleInfo.BundleId == bundleId) != null;
    }

    public void DownloadAssetBundle(DownloadBundleTask task) {
        // While a bundle is current, including one stopped by an error, new tasks only join the
        // queue.
        if (_currentDownloadablePackage != null) {
            EnqueuePackage(task);
            return;
        }
        Error = null;
        // The resume offset is taken from the task, so RestartCurrentTask and the
        // application-pause path control where a restarted download begins.
        _startPackageFromByte = task.CurrentBytesDownloaded; 
        _currentDownloadablePackage = new DownloadableBundleInfo(task);
        var service = new DownloadService(_actionQueue);
        DownloadService.DownloadCallback onError = (data) => {
            Debug.LogError("Download error: " + data);
            _errorsCount++;
            // Only the first error since the last reset triggers an automatic restart. That
            // restart keeps the count, so a second error stops the download.
            if (_errorsCount <= 1) {
                Debug.LogWarning("Automatic restart downloading current task!");
                RestartCurrentTask(false);
            }
            else {
                Debug.LogWarning("Stop downloading, whaiting user action!");
                Error = data.ToString();
                // The package stays current after the abort, so HasWork stays true and a later
                // RestartCurrentTask can retry the same task.
                _currentDownloadablePackage.Operation.Abort();
                if (task.OnError != null) task.OnError();
            }
        };
        // The file is saved as BundleId plus ".unity3d" inside PathToSave; the MD5 check reads the
        // same path.
        _currentDownloadablePackage.Operation = service.Download(task.BundleInfo.BundleUrl, task.PathToSave, task.BundleInfo.BundleId + ".unity3d", _startPackageFromByte, 
                                    (data) => {
            // A null or empty Md5 skips verification; a mismatch counts as a download error, and
            // the file is downloaded again from its first byte.
            if (string.IsNullOrEmpty(task.Md5) || Md5Utils.CheckMD5(task.PathToSave + "/" + task.BundleInfo.BundleId + ".unity3d", task.Md5))
                OnPackageDownloaded(task);
            else {
                Debug.LogError("Error on checking MD5 summ of file " + task.BundleInfo.BundleId + ". Restarting downloading.");
                task.CurrentBytesDownloaded = 0;
                onError("MD5 mismatch");
            }
        },
                                    onError);
        // Called as soon as the download has been started, not when the first bytes arrive.
        if (task.OnDownloadingStarted != null) task.OnDownloadingStarted();
    }

    /// <summary>
    /// The flag is set even when nothing is downloading, so a bundle that finishes later does not
    /// start the next one.
    /// </summary>
    public void Pause() {
        if (_isPaused) return;
        _isPaused = true;
        if (_currentDownloadablePackage == null) return;
        _currentDownloadablePackage.Operation.Pause();
    }

    public void Resume() {
        if (!_isPaused) return;
        _isPaused = false;
        // With no current bundle, for example after one finished during the pause, resuming starts
        // the next queued task.
        if (_currentDownloadablePackage == null)
            StartDownloadNextBundleFromQueue();
        else
            _currentDownloadablePackage.Operation.Resume();
    }

    /// <summary>
    /// Hands the downloaded byte count to SaveProgressOnAbort and aborts. Clearing the slot lets
    /// DownloadAssetBundle start the task again instead of queuing it. The new attempt resumes from
    /// task.CurrentBytesDownloaded, which this method leaves unchanged.
    /// </summary>
    public void RestartCurrentTask(bool resetErrorsCount = true) {
        if (_currentDownloadablePackage == null) return;
        if (resetErrorsCount) _errorsCount = 0;

        DownloadBundleTask task = _currentDownloadablePackage.BundleTask;

        if (_currentDownloadablePackage.BundleTask.SaveProgressOnAbort != null)
            _currentDownloadablePackage.BundleTask.SaveProgressOnAbort(_currentDownloadablePackage.Operation.DownloadedFileBytes);
        _currentDownloadablePackage.Operation.Abort();
        _currentDownloadablePackage = null;
        DownloadAssetBundle(task);
    }

    public bool IsPaused {
        get {
            return _isPaused;
        }
    }

    #region Unity messages
    private void Update() {
        if (HasWork && !IsPaused && !IsError) {
            // GetUnpausableDeltaTime adds time only while work is actually running, so pauses and
            // error stops do not stretch the estimate.
            _downloadTime += GetUnpausableDeltaTime();
        }
    }

    /// <summary>
    /// Used for application pause and quit. Unlike a cancel, it reports the downloaded bytes to the
    /// task before aborting.
    /// </summary>
    private void SaveDownloadProgressAndAbortCurrentTask() {
        if (_currentDownloadablePackage == null) return;
        Debug.Log("Save progress");
        if (_currentDownloadablePackage.BundleTask.SaveProgressOnAbort != null)
            _currentDownloadablePackage.BundleTask.SaveProgressOnAbort(_currentDownloadablePackage.Operation.DownloadedFileBytes);
        _currentDownloadablePackage.Operation.Abort();
        _currentDownloadablePackage = null;
    }

    private void OnApplicationPause(bool pauseStatus) {
        // Sets the flag directly, so an application resume also clears a pause requested through
        // Pause.
        _isPaused = pauseStatus;
        if (pauseStatus) {
            if (_currentDownloadablePackage == null) return;

            _packageToRestore = _currentDownloadablePackage.BundleTask;
            // Copies the downloaded bytes into the task, so the restart on resume continues from
            // that byte instead of the original offset.
            _packageToRestore.CurrentBytesDownloaded = _currentDownloadablePackage.Operation.DownloadedFileBytes;
            SaveDownloadProgressAndAbortCurrentTask();
        }
        else {
            if (_packageToRestore == null) return;
            // The slot was cleared on pause, so this starts the task immediately rather than
            // queuing it. Queued tasks follow once it finishes.
            DownloadAssetBundle(_packageToRestore);
            _packageToRestore = null;
        }
    }

    private void OnApplicationQuit() {
        SaveDownloadProgressAndAbortCurrentTask();
    }
    #endregion

    public void CancelDownloadAssetBundle(DownloadBundleTask task) {
        // A queued task is just removed; the running one is aborted without saving progress, and
        // the next queued one starts.
        if (_currentDownloadablePackage == null || _currentDownloadablePackage.BundleTask != task) {
            // List.Remove matches by reference, so only this exact task object is removed, not
            // another task with the same BundleId.
            _downloadQueue.Remove(task);
        }
        else if (_currentDownloadablePackage != null) {
            _currentDownloadablePackage.Operation.Abort();
            _currentDownloadablePackage = null;
            if (!IsPaused) StartDownloadNextBundleFromQueue();
        }
    }
}
