/*
 * Carries one bundle download request: which bundle to fetch, the folder to save it in, the
 * expected MD5 and the byte offset to resume from. It also holds the callbacks that
 * DownloadBundlesService invokes when the download starts, finishes, fails, or is aborted with
 * progress to save.
 */
using System;

public class DownloadBundleTask
{
    public delegate void SetValueDelegate(int value);

    public BundleInfo BundleInfo;
    public string PathToSave;
    /// <summary>
    /// The byte offset the next attempt resumes from. The service sets it to 0 after an MD5
    /// mismatch, and to the downloaded byte count when the application pauses.
    /// </summary>
    public int CurrentBytesDownloaded;
    public SetValueDelegate OnDownloaded;
    public Action OnError;
    /// <summary>
    /// Receives the downloaded byte count when the running download is restarted, aborted on pause,
    /// or stopped at quit.
    /// </summary>
    public SetValueDelegate SaveProgressOnAbort;
    public Action OnDownloadingStarted;
    public string Md5;

    public DownloadBundleTask (BundleInfo bundleInfo, string pathToSave, SetValueDelegate onDownloaded, SetValueDelegate saveProgressOnAbort, string md5, int currentBytesDownloaded = 0,  Action onError = null, Action onDownloadingStarted = null) {
        this.BundleInfo = bundleInfo;
        this.PathToSave = pathToSave;
        this.OnDownloaded = onDownloaded;
        this.SaveProgressOnAbort = saveProgressOnAbort;
        this.CurrentBytesDownloaded = currentBytesDownloaded;
        this.OnError = onError;
        this.OnDownloadingStarted = onDownloadingStarted;
        this.Md5 = md5;
    }
}
