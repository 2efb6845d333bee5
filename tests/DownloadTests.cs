/*
 * Integration tests for DownloadBundlesService against a local TestServer. Each test builds tasks
 * with Task, queues them, and waits with FramesUntil for the service to go idle or report an
 * error. Callbacks write to _log, so the order of started, saved, done and error events can be
 * compared, and Saved reads the file written under _folder. The server's settings shape its
 * responses so that resuming, retries and pausing can be tested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class DownloadTests : GameTest
{
    private readonly TestServer _server = new TestServer();
    private readonly List<string> _log = new List<string>();
    private readonly string _folder = Path.Combine(Application.persistentDataPath, "bundles");

    public override void Dispose()
    {
        _server.Dispose();
        base.Dispose();
    }

    private DownloadBundleTask Task(string id, int size, string md5 = null)
    {
        var data = TestServer.Data(size);
        // The write is made under a lock on the file table, because the server reads the same
        // dictionary while serving.
        lock (_server.Files) _server.Files[id] = data;
        var task = new DownloadBundleTask(new BundleInfo(id, _server.Url + id, 1, null, size), _folder,
                                          length => _log.Add(id + " done " + length),
                                          bytes => _log.Add(id + " saved " + bytes),
                                          md5 ?? Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant(), 0,
                                          () => _log.Add(id + " error"),
                                          () => _log.Add(id + " started"));
        return task;
    }

    private byte[] Saved(string id) { return File.ReadAllBytes(Path.Combine(_folder, id + ".unity3d")); }

    [Fact]
    public void Queued_bundles_download_one_at_a_time_and_complete_with_their_MD5()
    {
        var service = DownloadBundlesService.Instance;
        service.DownloadAssetBundle(Task("first", 20000));
        service.DownloadAssetBundle(Task("second", 5000));
        Assert.True(service.BundleEnqueued("second"));
        // Only the first task starts at once; the second waits in the queue.
        Assert.Equal(new[] { "first started" }, _log);

        Assert.True(TestServer.FramesUntil(() => !service.HasWork));
        Assert.Equal(new[] { "first started", "first done 20000", "second started", "second done 5000" }, _log);
        Assert.Equal(_server.Files["first"], Saved("first"));
        Assert.Equal(_server.Files["second"], Saved("second"));
        Assert.Null(service.Error);
    }

    [Fact]
    public void A_wrong_MD5_restarts_the_download_once_and_a_cancel_starts_the_next_bundle()
    {
        var service = DownloadBundlesService.Instance;
        var task = Task("bundle", 3000, "0123456789abcdef0123456789abcdef");
        service.DownloadAssetBundle(task);
        Assert.True(TestServer.FramesUntil(() => service.IsError));
        // After the mismatch the bytes are saved, the task starts once more and then reports an
        // error, so one automatic retry comes before the error.
        Assert.Equal(new[] { "bundle started", "bundle saved 3000", "bundle started", "bundle error" }, _log);
        service.DownloadAssetBundle(Task("next", 1000));
        // Cancelling the failed task lets the bundle queued behind it run.
        service.CancelDownloadAssetBundle(task);
        Assert.True(TestServer.FramesUntil(() => !service.HasWork));
        Assert.Contains("next done 1000", _log);
    }

    [Fact]
    public void The_first_error_restarts_by_itself_and_the_second_waits_for_the_user()
    {
        var service = DownloadBundlesService.Instance;
        var task = Task("missing", 1000);
        _server.Files.Remove("missing");
        service.DownloadAssetBundle(task);
        Assert.True(TestServer.FramesUntil(() => service.IsError));
        Assert.Equal(new[] { "missing started", "missing saved 0", "missing started", "missing error" }, _log);
        // The failed task is still held after the error, which is what RestartCurrentTask retries.
        Assert.True(service.HasWork);

        lock (_server.Files) _server.Files["missing"] = TestServer.Data(1000);
        service.RestartCurrentTask();
        Assert.True(TestServer.FramesUntil(() => !service.HasWork));
        Assert.Contains("missing done 1000", _log);
    }

    [Fact]
    public void A_download_resumes_from_its_byte_offset_and_replaces_stale_or_corrupt_bytes()
    {
        var service = DownloadBundlesService.Instance;
        Directory.CreateDirectory(_folder);
        // Writes onDisk as the partial file and sets the task's offset. It then checks both the
        // byte offsets the server saw requested and the final file.
        void Download(string id, byte[] onDisk, int offset, params int[] rangeStarts)
        {
            var task = Task(id, 10000);
            File.WriteAllBytes(Path.Combine(_folder, id + ".unity3d"), onDisk);
            task.CurrentBytesDownloaded = offset;
            _server.RangeStarts.Clear();
            service.DownloadAssetBundle(task);
            Assert.True(TestServer.FramesUntil(() => !service.HasWork));
            Assert.Equal(rangeStarts, _server.RangeStarts);
            Assert.Equal(_server.Files[id], Saved(id));
        }
        // With 6000 bytes on disk and offset 6000, there is a single request starting at 6000.
        Download("resumed", TestServer.Data(10000)[..6000], 6000, 6000);
        _server.Chunked = true;
        // A longer stale file with offset 0 is replaced by the 10000 served bytes.
        Download("stale", TestServer.Data(30000), 0, 0);
        _server.Chunked = false;
        _server.IgnoreRange = true;
        Download("whole", TestServer.Data(10000)[..6000], 6000, 0);
        _server.IgnoreRange = false;
        // The zeros pass the resume from 6000 but fail the MD5, so a second request starts at 0
        // and replaces them.
        Download("corrupt", new byte[6000], 6000, 6000, 0);
    }

    [Fact]
    public void An_action_queued_by_a_queued_action_runs_in_the_same_frame()
    {
        var queue = DownloadBundlesService.Instance.GetComponent<ActionQueue>();
        var ran = 0;
        queue.AddAction(() => queue.AddAction(() => ran++));
        // Within three frames the nested action has run exactly once.
        Run(3 * Dt);
        Assert.Equal(1, ran);
    }

    [Fact]
    public void Pause_resume_app_pause_cancel_and_estimates()
    {
        _server.ChunkDelayMs = 20;
        var service = DownloadBundlesService.Instance;
        var task = Task("slow", 200000);
        service.DownloadAssetBundle(task);
        var queued = Task("queued", 1000);
        service.DownloadAssetBundle(queued);
        Assert.True(TestServer.FramesUntil(() => service.CurrentBundleProgress > 0.1f));
        Assert.InRange(service.TotalBytesDownloaded, 20000, 199999);
        // 201000 is the 200000 bytes of slow plus the 1000 bytes of queued.
        Assert.Equal(201000L, service.TotalBytesDownloaded + service.TotalBytesNotDownloaded);
        Assert.True(service.ApproximateLeftTime > 0);

        service.Pause();
        System.Threading.Thread.Sleep(200);
        var paused = service.CurrentBundleProgress;
        System.Threading.Thread.Sleep(300);
        Assert.Equal(paused, service.CurrentBundleProgress);
        service.Resume();
        Assert.True(TestServer.FramesUntil(() => service.CurrentBundleProgress > paused + 0.05f));

        // An application pause makes the service report the saved bytes and record an offset in
        // the task.
        EngineHost.SetApplicationPaused(true);
        Assert.Contains(_log, line => line.StartsWith("slow saved "));
        Assert.True(task.CurrentBytesDownloaded > 0);
        EngineHost.SetApplicationPaused(false);
        _server.ChunkDelayMs = 0;
        service.CancelDownloadAssetBundle(queued);
        Assert.False(service.BundleEnqueued("queued"));
        Assert.True(TestServer.FramesUntil(() => !service.HasWork));
        // The last request starts at the recorded offset, so the download resumed rather than
        // started over.
        Assert.Equal(task.CurrentBytesDownloaded, _server.RangeStarts[_server.RangeStarts.Count - 1]);
        Assert.Equal(_server.Files["slow"], Saved("slow"));
        Assert.DoesNotContain("queued started", _log);
    }
}
