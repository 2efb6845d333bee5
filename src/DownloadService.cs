/*
 * Starts a FileDownloader and forwards its success and error callbacks. These are called on the
 * downloader's background thread, so they are handed to ActionQueue.AddAction instead of being
 * called directly. Each instance owns one FileDownloader, and the client callbacks kept are those
 * of the latest Download call.
 */
using UnityEngine;

using JalvaTro.Utils;

public class DownloadService
{
    public delegate void DownloadCallback(object data);

    private DownloadCallback _clientSuccessCallBack;
    private DownloadCallback _clientErrorCallBack;
    private readonly ActionQueue _actionQueue;
    private readonly FileDownloader _fileDownloader = new FileDownloader();

    public DownloadService(ActionQueue actionQueue) {
        _actionQueue = actionQueue;
    }

    public DownloadOperation Download(string url, string folderToSave, string fileName, int startFromByte, DownloadCallback onSuccessCallBack, DownloadCallback onErrorCallBack) {
        Debug.Log("Start downloading from " + url + " and from byte position " + startFromByte);
        _clientErrorCallBack = onErrorCallBack;
        _clientSuccessCallBack = onSuccessCallBack;

        // Returns without waiting; the transfer runs on the downloader's own thread.
        _fileDownloader.Download(url, folderToSave, fileName, startFromByte, OnSuccess, OnError);
        
        // The operation reads live counters from the same FileDownloader, so its progress follows
        // the ongoing transfer.
        return new DownloadOperation(_fileDownloader);
    }

    public DownloadOperation Download(string url, string folderToSave, DownloadCallback onSuccessCallBack, DownloadCallback onErrorCallBack) {
        // A null file name makes FileDownloader take the name from the URL path.
        return Download(url, folderToSave, null, 0, onSuccessCallBack, onErrorCallBack);
    }

    private void OnSuccess(object downloadResponse)
    {
        // The response is captured, and the client callback runs later, when the queue executes
        // the action.
        _actionQueue.AddAction(() => 
        {
            _clientSuccessCallBack(downloadResponse);
        });
    }

    private void OnError(object downloadResponse)
    {
        _actionQueue.AddAction(() =>
        {
            _clientErrorCallBack(downloadResponse);
        });
    }
}
