// Stand-in for the Facebook social SDK, a sign-in service that is not rebuilt: it keeps what it was
// asked; a post completes at once with an empty response unless the host set the next one.
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
    public static bool Initialized;

    public static void init(bool printDebug) { Initialized = true; }
}

public class Facebook
{
    public static Facebook instance { get; private set; } = new Facebook();

    public readonly List<string> Posts = new List<string>();
    public string NextResponse;

    public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
    {
        Posts.Add(message);
        var response = NextResponse ?? string.Empty;
        NextResponse = null;
        completionHandler(response, null);
    }

    internal static void Reset()
    {
        instance = new Facebook();
        FacebookAndroid.Initialized = false;
    }
}
