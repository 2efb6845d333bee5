/*
 * Constants for social sharing, plus a helper that builds the share post text.
 */
using System;
using UnityEngine;

public static class IntegrationSettings
{
  public const string LastAskDateKey = "LastAskDate";
  public const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
  public const string AppUrl = "http://app.example/download";
  public const string GameName = "Foxy Quest";
  public const string JoinMessage = "Join Foxy Quest";
  public const string MessageForPostEn ="I finished {0} level in {1}. Join and get mPOINTS! Play with me in cool game!";
  public const string MessageForPost ="I finished {0} level in {1}. Play with me in cool game!";


  /// <summary>
  /// An English system language gets the text with the extra sentence, and any other language the
  /// plain one. Both are filled with the level number and the game name.
  /// </summary>
  public static string PostMessage(int level)
  {
    if (Application.systemLanguage == SystemLanguage.English) {
      return System.String.Format(MessageForPostEn,level.ToString(),IntegrationSettings.GameName);
    }

    return System.String.Format(MessageForPost,level.ToString(),IntegrationSettings.GameName);
    }
}
