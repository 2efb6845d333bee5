// Stand-in for the Unity engine: web requests, the bundle cache and asset bundles, written from the
// game's calls. Not the engine: a bundle here is a zip archive whose entries are its text assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Fetches an http or file URL on a background thread.
    /// </summary>
    public class WWW
    {
        private readonly object _lock = new object();
        private bool _isDone;
        private string _error;
        private byte[] _bytes;
        private AssetBundle _assetBundle;

        public readonly string url;

        public WWW(string url) : this(url, null) { }

        private WWW(string url, string cacheFile)
        {
            this.url = url;
            new Thread(() => Fetch(cacheFile)) { IsBackground = true }.Start();
        }

        private void Fetch(string cacheFile)
        {
            byte[] bytes = null;
            string error = null;
            try
            {
                if (cacheFile != null && File.Exists(cacheFile))
                {
                    bytes = File.ReadAllBytes(cacheFile);
                }
                else
                {
                    var uri = new Uri(url);
                    if (uri.IsFile)
                    {
                        bytes = File.ReadAllBytes(uri.LocalPath);
                    }
                    else
                    {
                        using (var client = new HttpClient())
                        using (var response = client.GetAsync(uri).Result)
                        {
                            if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
                            bytes = response.Content.ReadAsByteArrayAsync().Result;
                        }
                    }
                    if (cacheFile != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                        File.WriteAllBytes(cacheFile, bytes);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            lock (_lock)
            {
                _bytes = bytes;
                _error = error;
                _isDone = true;
            }
        }

        public bool isDone { get { lock (_lock) return _isDone; } }
        public string error { get { lock (_lock) return _error; } }
        public byte[] bytes { get { lock (_lock) return _bytes; } }
        public string text { get { var b = bytes; return b == null ? "" : Encoding.UTF8.GetString(b); } }

        /// <summary>
        /// Drops the fetched bytes; a bundle already taken stays usable.
        /// </summary>
        public void Dispose() { lock (_lock) _bytes = null; }

        /// <summary>
        /// Null until done, or when the data is not a bundle.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone && bytes != null) _assetBundle = AssetBundle.FromBytes(bytes);
                return _assetBundle;
            }
        }

        /// <summary>
        /// Serves from the cache kept per url and version, else downloads and caches.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, Caching.PathFor(url, version));
        }
    }

    public static class Caching
    {
        private static string Folder { get { return Path.Combine(Application.persistentDataPath, "BundleCache"); } }

        internal static string PathFor(string url, int version)
        {
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url)));
            return Path.Combine(Folder, hash + "_" + version);
        }

        public static bool CleanCache()
        {
            // This always returns true and deletes the folder outright; the engine's CleanCache
            // can return false while a cached bundle is in use.
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>();
        private bool _unloaded;

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(bytes)))
                    foreach (var entry in zip.Entries)
                        using (var stream = entry.Open())
                        using (var copy = new MemoryStream())
                        {
                            stream.CopyTo(copy);
                            bundle._entries[Path.GetFileNameWithoutExtension(entry.Name)] = copy.ToArray();
                        }
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public Object Load(string name)
        {
            byte[] bytes;
            if (_unloaded || !_entries.TryGetValue(Path.GetFileNameWithoutExtension(name), out bytes)) return null;
            // Every entry comes back as a TextAsset of its UTF-8 text, whatever the asset was,
            // whereas the engine loads the stored object with its own type.
            return new TextAsset { name = name, text = Encoding.UTF8.GetString(bytes) };
        }

        public Object Load(string name, Type type)
        {
            var asset = Load(name);
            // So asking for any type other than TextAsset or one of its base types gives null
            // here.
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public void Unload(bool unloadAllLoadedObjects) { _unloaded = true; }
    }
}
