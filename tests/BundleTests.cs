/*
 * Tests bundle and asset loading against a local TestServer. The tests build zip bundles with a
 * single config.txt entry, put them in the server's Files by id, and run frames with
 * TestServer.FramesUntil until the manager, a loader or the task manager reaches the expected
 * state. RangeStarts.Count is read as the number of requests the server has seen, which shows that
 * a cached bundle is not fetched again and that a stalled load is started a second time.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class BundleTests : GameTest
{
    private readonly TestServer _server = new TestServer();

    public override void Dispose()
    {
        _server.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// leaveOpen is true so that closing the archive, which writes its central directory, leaves
    /// the MemoryStream readable for ToArray; the stub AssetBundle keys entries by file name
    /// without extension, so Load of config finds this entry.
    /// </summary>
    private string Bundle(string id, string text)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        using (var entry = new StreamWriter(zip.CreateEntry("config.txt").Open()))
            entry.Write(text);
        lock (_server.Files) _server.Files[id] = stream.ToArray();
        return _server.Url + id;
    }

    [Fact]
    public void A_bundle_is_downloaded_once_then_served_from_the_cache_and_kept_or_unloaded()
    {
        var manager = AssetBundlesManager.Instance;
        var loaded = 0;
        manager.LoadBundle("kept", 1, Bundle("kept", "kept text"), false, () => loaded++);
        manager.LoadBundle("dropped", 1, Bundle("dropped", "dropped text"));
        // This is a second request for a name that is still loading: once both bundles are in,
        // only one of the two callbacks is expected to have run.
        manager.LoadBundle("kept", 1, Bundle("kept", "kept text"), false, () => loaded++);
        Assert.True(manager.AssetBundleIsLoading("kept"));
        Assert.True(TestServer.FramesUntil(() => manager.AssetBundleIsLoaded("kept") && manager.AssetBundleIsLoaded("dropped")));
        Assert.Equal(1, loaded);
        Assert.Equal("kept text", ((TextAsset)manager.GetAssetBundle("kept").Load("config")).text);

        manager.RegisterAssetBundle("registered", new AssetBundle(), false);
        // Bundles loaded or registered with false as that argument survive this call, while
        // dropped, loaded with the defaults, is unloaded.
        manager.UnloadAllBundles();
        Assert.True(manager.AssetBundleIsLoaded("kept"));
        Assert.True(manager.AssetBundleIsLoaded("registered"));
        Assert.False(manager.AssetBundleIsLoaded("dropped"));

        Application.LoadLevel(Scenes.MainMenuScene);
        manager.UnloadBundle("kept");
        // The same name and version after an unload must come from the cache, so the server's
        // request count must not move.
        var requests = _server.RangeStarts.Count;
        manager.LoadBundle("kept", 1, _server.Url + "kept");
        Assert.True(TestServer.FramesUntil(() => manager.AssetBundleIsLoaded("kept")));
        Assert.Equal(requests, _server.RangeStarts.Count);
    }

    [Fact]
    public void A_slow_or_failed_bundle_load_is_restarted_once()
    {
        var manager = AssetBundlesManager.Instance;
        _server.ChunkDelayMs = 1000;
        manager.LoadBundle("slow", 1, Bundle("slow", System.Convert.ToBase64String(TestServer.Data(30000))));
        // With one second between chunks the first attempt stalls; a second request at the server
        // shows the load was restarted, and it still counts as loading.
        Assert.True(TestServer.FramesUntil(() => _server.RangeStarts.Count == 2));
        Assert.True(manager.AssetBundleIsLoading("slow"));

        _server.ChunkDelayMs = 0;
        var finished = 0;
        manager.LoadBundle("missing", 1, _server.Url + "missing", true, () => finished++);
        lock (_server.Files) _server.Files["text"] = Encoding.UTF8.GetBytes("not a bundle");
        manager.LoadBundle("text", 1, _server.Url + "text", true, () => finished++);
        // Both callbacks run though neither load succeeds: missing has no file on the server, and
        // text downloads but is not a zip, which the stub AssetBundle turns into null.
        Assert.True(TestServer.FramesUntil(() => finished == 2));
        Assert.False(manager.AssetBundleIsLoading("missing"));
        Assert.False(manager.AssetBundleIsLoaded("missing") || manager.AssetBundleIsLoaded("text"));
    }

    [Fact]
    public void Assets_come_from_a_bundle_once_or_from_Resources()
    {
        var fromBundle = new BundleAssetLoader("assets", Bundle("assets", "asset text"), 1, "config");
        Assert.False(fromBundle.IsDone);
        Assert.Null(fromBundle.GetAsset());
        Assert.True(TestServer.FramesUntil(() => fromBundle.IsDone));
        Assert.Equal("asset text", ((TextAsset)fromBundle.GetAsset(typeof(TextAsset))).text);
        // Taking the asset sets IsDone back to false.
        Assert.False(fromBundle.IsDone);

        var font = (Texture)new ResourcesAssetLoader("Textures/GUI/LocationExplorer/TimeCounter/font").GetAsset();
        Assert.Equal(10, font.width / font.height);
        Assert.Null(new ResourcesAssetLoader("Textures/none").GetAsset(typeof(Texture)));
    }

    [Fact]
    public void A_task_runs_each_frame_until_done_then_calls_back_and_a_fetched_url_is_cached()
    {
        lock (_server.Files) _server.Files["page"] = Encoding.UTF8.GetBytes("page text");
        var cacheFile = Path.Combine(Application.persistentDataPath, "page.cache");
        var done = 0;
        var task = new WWWLoaderTask(_server.Url + "page", cacheFile);
        TaskManager.Instance.AddTask(task, completed => done++);
        var failed = new WWWLoaderTask(_server.Url + "none", cacheFile + "2");
        TaskManager.Instance.AddTask(failed);

        Assert.True(TestServer.FramesUntil(() => done == 1 && failed.IsDone));
        // Extra frames after completion check that the callback is not run a second time.
        Run(0.1f);
        Assert.Equal(1, done);
        Assert.Equal("page text", task.Text);
        Assert.Equal("page text", File.ReadAllText(cacheFile));
        Assert.True(failed.IsError);
        Assert.False(File.Exists(cacheFile + "2"));
    }
}
