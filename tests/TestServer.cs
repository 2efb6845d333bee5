/*
 * Serves in-memory files over HTTP on a free loopback port. A background thread accepts requests
 * and hands each one to its own thread. Serve looks up the path in Files, honours a Range start
 * unless IgnoreRange is set, records each start in RangeStarts, and streams the body in 4096 byte
 * blocks. Serve reads Files and writes RangeStarts under their own locks. ChunkDelayMs,
 * IgnoreRange and Chunked are read again each time a request is served.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// A small HTTP server on 127.0.0.1 for the download tests: it serves byte ranges, slowly when
/// asked, and 404 for what it does not hold. It can ignore ranges and send chunked bodies of no
/// announced length.
/// </summary>
public sealed class TestServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    /// <summary>
    /// Holds the first byte of each served request in arrival order; it is 0 when there was no
    /// range or the range was ignored.
    /// </summary>
    public readonly List<int> RangeStarts = new List<int>();
    public readonly string Url;
    public int ChunkDelayMs;
    public bool IgnoreRange;
    public bool Chunked;

    public TestServer()
    {
        // Binding port 0 lets the system pick a free port; the probe is then stopped so the
        // listener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        new Thread(() =>
        {
            while (_listener.IsListening)
            {
                try
                {
                    var context = _listener.GetContext();
                    new Thread(() => Serve(context)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                    // Closing the listener in Dispose makes GetContext throw, which ends this
                    // loop.
                    return;
                }
            }
        }) { IsBackground = true }.Start();
    }

    private void Serve(HttpListenerContext context)
    {
        try
        {
            byte[] body;
            lock (Files)
                if (!Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body)) body = null;
            if (body == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            var from = 0;
            var range = context.Request.Headers["Range"];
            if (range != null && !IgnoreRange)
            {
                // Only the start of a header such as bytes=1000- is used; the end is ignored and
                // the reply is 206.
                from = int.Parse(range.Substring("bytes=".Length).Split('-')[0]);
                context.Response.StatusCode = 206;
            }
            lock (RangeStarts) RangeStarts.Add(from);
            if (Chunked) context.Response.SendChunked = true;
            else context.Response.ContentLength64 = body.Length - from;
            // The loop stops early if the listener closes. The flush and the optional sleep after
            // each block let a slow transfer be seen partway through.
            for (var i = from; i < body.Length && _listener.IsListening; i += 4096)
            {
                context.Response.OutputStream.Write(body, i, Math.Min(4096, body.Length - i));
                context.Response.OutputStream.Flush();
                if (ChunkDelayMs > 0) Thread.Sleep(ChunkDelayMs);
            }
            context.Response.Close();
        }
        catch (Exception)
        {
            // Any failure, such as a bad Range header or a dropped client, aborts the response.
            context.Response.Abort();
        }
    }

    public static byte[] Data(int length)
    {
        var data = new byte[length];
        // Seeding with the length makes the same length always give the same bytes.
        new System.Random(length).NextBytes(data);
        return data;
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most ten seconds of real time.
    /// </summary>
    public static bool FramesUntil(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > 10) return false;
            // Advances the engine by one 1/60 s frame and sleeps 10 ms of real time, so the server
            // threads make progress.
            EngineHost.Frame(1 / 60f);
            Thread.Sleep(10);
        }
        return true;
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
