/*
 * Serializable set of one eater's five timing values, copied in by EaterController.SetUp and
 * rotated through its ExchangeableEaterSettings list; the constructor takes StartPauseTime last.
 */
using System;

[Serializable]
public class EaterSettings
{
    public float StartPauseTime;
    public float UpMovingTime = 1f;
    public float DownMovingTime = 1f;
    public float TopPauseTime = 1f;
    public float BottomPauseTime = 1f;

    public EaterSettings(float upMovingTime, float downMovingTime, float topPauseTime, float bottomPauseTime, float startPauseTime)
    {
        UpMovingTime = upMovingTime;
        DownMovingTime = downMovingTime;
        TopPauseTime = topPauseTime;
        BottomPauseTime = bottomPauseTime;
        StartPauseTime = startPauseTime;
    }
}
