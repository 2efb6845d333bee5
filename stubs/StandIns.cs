// Part of the stand-ins: puts the service stand-ins back to a fresh start with the engine's host.
internal static class StandIns
{
    internal static void Reset()
    {
        Chartboost.CBBinding.Reset();
        SessionM.Reset();
        SessionMManager.Reset();
        FlurryAgent.Reset();
        Facebook.Reset();
    }
}
