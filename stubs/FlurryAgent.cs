// Stand-in for the Flurry analytics SDK, a service that is not rebuilt: it keeps the sessions,
// errors and events it was given.
using System.Collections.Generic;

public class FlurryAgent
{
    public static FlurryAgent Instance { get; private set; } = new FlurryAgent();

    public bool SessionActive;
    public int SessionsStarted;
    public string ApiKey;
    public readonly List<string> Errors = new List<string>();
    public readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public void onStartSession(string apiKey)
    {
        ApiKey = apiKey;
        SessionActive = true;
        SessionsStarted++;
    }

    public void onEndSession() { SessionActive = false; }

    public void onError(string errorId, string message, string errorClass) { Errors.Add(errorId); }

    public void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
    }

    internal static void Reset() { Instance = new FlurryAgent(); }
}
