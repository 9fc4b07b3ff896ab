// Stand-in for the Facebook SDK (FB, FBResult, Facebook.FacebookDelegate): a sign-in stand-in written
// for this project, not the real SDK. Nothing reaches Facebook: Init calls back on a later frame (from a
// small object's first Update, as the SDK answers after the caller's frame), Login signs in a stand-in
// user whose id and token are settings, the dialogs (AppRequest, Feed) call back at once with a result
// built from their arguments and settings, and GetDeepLink answers that the app was not opened from a
// link.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    /// <summary>Setting: the stand-in user's id (FACEBOOK_USER_ID, else "100000000000001").</summary>
    public static string StandInUserId = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID") ?? "100000000000001";
    /// <summary>Setting: the stand-in user's token (FACEBOOK_ACCESS_TOKEN, else "stand-in-token-" + id).</summary>
    public static string StandInAccessToken = Environment.GetEnvironmentVariable("FACEBOOK_ACCESS_TOKEN") ?? "stand-in-token-" + StandInUserId;
    /// <summary>Setting: the friends' ids the player picks in the request dialog when the caller names none (FACEBOOK_FRIENDS, comma separated; else none).</summary>
    public static string[] StandInFriends = (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>Request and post ids count on from the clock, so that two devices' ids differ.</summary>
    private static long sLastId = DateTime.UtcNow.Ticks;
    private static string sUserId;
    private static string sAccessToken;

    public static bool IsLoggedIn { get { return sAccessToken != null; } }
    public static string UserId { get { return sUserId ?? ""; } }
    public static string AccessToken { get { return sAccessToken; } }

    public static void Init(Facebook.InitDelegate onInitComplete)
    {
        GameObject answer = new GameObject("FB.Init");
        UnityEngine.Object.DontDestroyOnLoad(answer);
        answer.AddComponent<FBInitAnswer>().onInitComplete = onInitComplete;
    }

    /// <summary>Signs in the stand-in user and answers {"is_logged_in":true,"user_id":...,"access_token":...}.</summary>
    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        sUserId = StandInUserId;
        sAccessToken = StandInAccessToken;
        Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", sUserId }, { "access_token", sAccessToken } });
    }

    public static void Logout()
    {
        sUserId = null;
        sAccessToken = null;
    }

    /// <summary>The request dialog: answers {"request":"<new request id>","to":[the ids given, or the friends picked]}.</summary>
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, Facebook.FacebookDelegate callback)
    {
        Answer(callback, new Dictionary<string, object> { { "request", NewId() }, { "to", to ?? StandInFriends } });
    }

    /// <summary>The feed dialog: answers {"id":"<user or toId>_<new post id>"}.</summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
        string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties,
        Facebook.FacebookDelegate callback)
    {
        string owner = string.IsNullOrEmpty(toId) ? UserId : toId;
        Answer(callback, new Dictionary<string, object> { { "id", owner + "_" + NewId() } });
    }

    /// <summary>Answers that the app was not opened from a link: an empty text.</summary>
    public static void GetDeepLink(Facebook.FacebookDelegate callback)
    {
        if (callback != null) callback(new FBResult(""));
    }

    private static string NewId()
    {
        sLastId++;
        return sLastId.ToString();
    }

    private static void Answer(Facebook.FacebookDelegate callback, Dictionary<string, object> json)
    {
        if (callback != null) callback(new FBResult(JsonSerializer.Serialize(json)));
    }
}

/// <summary>Answers FB.Init from its first Update, then goes.</summary>
public class FBInitAnswer : MonoBehaviour
{
    public Facebook.InitDelegate onInitComplete;

    void Update()
    {
        Destroy(gameObject);
        if (onInitComplete != null) onInitComplete();
    }
}
