/// <summary>
/// Wraps a FileDownloader and exposes its byte counters as progress, completion and error state,
/// with abort, pause and resume passed straight through.
/// </summary>
public class DownloadOperation
{
    private readonly FileDownloader _downloader;

    public DownloadOperation(FileDownloader downloader) {
        _downloader = downloader;
    }

    public float Progress {
        get {
            // Downloaded bytes over total bytes; for example, 250 of 1000 gives 0.25. It is 0
            // until the total is known. For a response with an unknown length, the total is
            // int.MaxValue, so progress stays near 0 until the stream ends.
            return _downloader.TotalBytes > 0 ? (float)DownloadedFileBytes / TotalFileBytes : 0; 
        }
    }

    public int TotalFileBytes {
        get {
            return _downloader.TotalBytes;
        }
    }

    public int DownloadedFileBytes {
        get {
            return _downloader.BytesReaded;
        }
    }

    public bool IsDone {
        get {
            // True once the byte count reaches a known total. FileDownloader sets the count to the
            // total when it finishes.
            return (TotalFileBytes > 0 && DownloadedFileBytes >= TotalFileBytes);
        }
    }

    public bool IsAborted {
        get {
            return _downloader.IsAborted;
        }
    }

    public bool IsError {
        get {
            return _downloader.Error != null;
        }
    }

    public string Error {
        get {
            return _downloader.Error;
        }
    }

    public void Abort() {
        _downloader.Abort();
    }

    public void Pause() {
        _downloader.SetPaused(true);
    }

    public void Resume() {
        _downloader.SetPaused(false);
    }
}
