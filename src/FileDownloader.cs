/*
 * Downloads a URL into a file on a background thread, resuming from a byte offset with an HTTP
 * Range request when the partial file on disk is long enough. Download only records the arguments
 * and starts the thread. The thread opens the response and the file, then copies buffers until the
 * byte count reaches the content length. Abort and the copy loop share _lock, so streams are
 * closed and written one at a time, and the byte counters are read under a separate lock on the
 * instance. Pausing only makes the loop sleep; the connection stays open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

using UnityEngine;

public class FileDownloader
{   
    private const int BufferSize = 4096;
    /// <summary>
    /// In milliseconds, as HttpWebRequest.Timeout expects; that is 10 seconds.
    /// </summary>
    private const int Timeout = 10000;
    private DownloadService.DownloadCallback _successCallBack;
    private DownloadService.DownloadCallback _errorCallBack;
    private string _fileName;
    private string _url;
    private string _saveFilePath;
    private int _startFromByte;
    private int _contentLength;
    /// <summary>
    /// Bytes in the target file, including the skipped offset; BytesReaded reports it.
    /// </summary>
    private int _downloadLenght;
    private int _bytesRead;
    private Stream _networkStream;
    private FileStream _fileStream;
    private Thread _downloadThread;
    private bool _isDownloading;
    private bool _isPaused;
    private string _downloadedFilePath;
    private readonly object _lock = new object();

    public int BytesReaded { get { lock (this) { return _downloadLenght; } } }
    public int TotalBytes { get { lock (this) { return _contentLength; } } }
    public string Error { get; private set; }
    public bool IsAborted { get; private set; }

    private void SetDownloadedBytes(int value) {
        lock (this) { _downloadLenght = value; }
    }

    private void Clear() {
        _successCallBack = null;
        _errorCallBack = null;
    }

    public void Download(string url, string saveFilePath, DownloadService.DownloadCallback onSuccess, DownloadService.DownloadCallback onError) {
        Download(url, saveFilePath, null, 0, onSuccess, onError);
    }

    public void Download(string url, string saveFilePath, string fileName, DownloadService.DownloadCallback onSuccess, DownloadService.DownloadCallback onError) {
        Download(url, saveFilePath, fileName, 0, onSuccess, onError);
    }

    public void Download(string url, string saveFilePath, string fileName, int startFromByte, DownloadService.DownloadCallback onSuccess, DownloadService.DownloadCallback onError) {
        // Ignores new calls while a download is running; the flag is cleared on completion or
        // Abort.
        if (_isDownloading) return;
        _isDownloading = true;

        _url = url;
        _fileName = fileName;
        _saveFilePath = saveFilePath;
        _startFromByte = startFromByte;

        _successCallBack = onSuccess;
        _errorCallBack = onError;

        // A background thread does not keep the process alive when the application exits.
        _downloadThread = new Thread(OnDownloadThread) { IsBackground = true };
        _downloadThread.Start();
    }

    public void Abort() {
        // The flags are set before taking the lock, so the copy loop stops and its locked sections
        // see the abort. Clearing the callbacks means an exception from the closed streams reaches
        // no client error callback.
        IsAborted = true;
        _isDownloading = false;
        lock (_lock) {
            if (_networkStream != null) _networkStream.Close();
            if (_fileStream != null) _fileStream.Close();
            Clear();
        }
        
    }
    public void SetPaused(bool value) {
        _isPaused = value;
    }

    void OnDownloadThread() {
        byte[] buffer = new byte[BufferSize];
        try {
            Uri uri = new Uri(_url);
            // Without a given name, the last segment of the URL path is used.
            _fileName = _fileName ?? Path.GetFileName(uri.LocalPath);

            if (!Directory.Exists(_saveFilePath)) {
                Directory.CreateDirectory(_saveFilePath);
            }

            _downloadedFilePath = _saveFilePath + "/" + _fileName;
            
            bool fileExist = File.Exists(_downloadedFilePath);
            long fileLenght = fileExist ? new FileInfo(_downloadedFilePath).Length : 0;
            if (fileLenght < _startFromByte) {
                Debug.Log("File len problem, fileLenght = " + fileLenght + " startFromByte = " + _startFromByte);
            }
            // Resumes only when the file exists and is at least as long as the offset. Example:
            // offset 500 with a 300-byte file restarts from 0.
            int bytesForSkip = fileExist && (fileLenght >= _startFromByte) ? _startFromByte : 0;

            lock (_lock) {
                // Checked under the lock, so an Abort that ran first prevents the request.
                if (IsAborted) return;
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(_url);
                request.Timeout = Timeout;
                // Asks for bytes from the offset to the end of the file.
                request.AddRange(bytesForSkip);

                _downloadLenght = bytesForSkip;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // A server that ignores the range sends the whole file, which is written from byte 0.
                if (response.StatusCode != HttpStatusCode.PartialContent) _downloadLenght = bytesForSkip = 0;
                _networkStream = response.GetResponseStream();
                // The total counts the skipped bytes. Example: offset 300 plus ContentLength 700
                // gives 1000. Convert.ToInt32 throws for lengths above Int32.MaxValue, which ends
                // in the error path. An unknown length (-1) reads until the stream ends.
                _contentLength = response.ContentLength < 0 ? int.MaxValue : _downloadLenght + Convert.ToInt32(response.ContentLength);
            }

            

            // Stops before opening the file if Abort ran while the response was being opened.
            if(IsAborted) return;
            lock (_lock) {
                // OpenOrCreate keeps the existing bytes up to the offset, and the seek makes new data
                // follow them.
                _fileStream = new FileStream(_downloadedFilePath, FileMode.OpenOrCreate);
                // Truncates anything past the offset, such as bytes left from an earlier, longer
                // attempt.
                _fileStream.SetLength(bytesForSkip);
                if (bytesForSkip > 0)
                    _fileStream.Seek(bytesForSkip, SeekOrigin.Begin);
                
            }

            while (_isDownloading) {
                if (_isPaused) {
                    // Polls every 100 ms while paused.
                    Thread.Sleep(100);
                    continue;
                }
                
                // The loop ends when the byte count reaches the total. A stream that ends before it
                // is an error, unless the total was unknown.
                if (_downloadLenght < _contentLength) {
                    // Blocks until data arrives; a return of 0 means the stream ended.
                    _bytesRead = _networkStream.Read(buffer, 0, buffer.Length);
                    if (_bytesRead == 0 && _isDownloading) {
                        if (_contentLength != int.MaxValue) throw new IOException("Connection closed after " + _downloadLenght + " of " + _contentLength + " bytes");
                        // With an unknown length, the total becomes the bytes read, so the next
                        // pass takes the completion branch.
                        lock (this) { _contentLength = _downloadLenght; }
                        continue;
                    }

                    lock (_lock) {
                        // Checked again under the lock so nothing is written after Abort has
                        // closed the file.
                        if (_isDownloading == false) break;
                        SetDownloadedBytes(_downloadLenght + _bytesRead);
                        _fileStream.Write(buffer, 0, _bytesRead);
                    }

                    
                } else {
                    lock (_lock) {
                        if (!_isDownloading) break;
                        _fileStream.Close();
                        _networkStream.Close(); 
                        // Cleared under the lock, so an Abort that runs after this point no longer
                        // affects a finished download.
                        _isDownloading = false;
                    }
                    // Makes the byte count equal the total, so Progress reads 1 and IsDone is
                    // true.
                    SetDownloadedBytes(_contentLength);
                    // The success callback receives the full path of the saved file.
                    if (_successCallBack != null) _successCallBack(_downloadedFilePath);
                    Clear();
                    return;
                }
            }
        }
        catch (ThreadAbortException) {
            Abort();
        }
        catch (Exception ex) {
            Error = ex.ToString();
            Debug.LogError(ex.ToString());
            if (_errorCallBack != null) _errorCallBack(ex);
            Abort();
        }
    }
}
