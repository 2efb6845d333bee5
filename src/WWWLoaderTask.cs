/*
 * Starts a WWW request when constructed and exposes its text, error and completion state. Each
 * Update after the request finishes logs the outcome and, when a cache file name was given and
 * there was no error, writes the downloaded bytes to that file.
 */
using System.IO;

using UnityEngine;

public class WWWLoaderTask : ITask {

    private readonly string _cacheFileName;
    private readonly WWW _www;
    public WWWLoaderTask(string url) : this(url, null) { }

    public WWWLoaderTask(string url, string cacheFileName) {
        _cacheFileName = cacheFileName;
        Debug.Log("...loading from WWW: " + url);
        // The request starts immediately, before Update is ever called.
        _www = new WWW(url);
    }

    public string Text { get { return _www.text; } }
    public bool IsError { get { return _www.error != null; } }

    public void Update() {
        if (_www.isDone) {
            if (!IsError) {
                Debug.Log("...WWW content loaded: " + _www.url);
                // A null or empty cache name skips the file write.
                if (!string.IsNullOrEmpty(_cacheFileName)) {
                    // File.Create replaces any existing file with this name.
                    FileStream fs = File.Create(_cacheFileName);
                    fs.Write(_www.bytes, 0, _www.bytes.Length);
                    fs.Close();
                    Debug.Log("WWW content cached to: " + _cacheFileName);
                }
            }
            else
                Debug.Log("...WWW content was not loaded: " + _www.url);
        }
    }

    public bool IsDone { get { return _www.isDone; } }
}
