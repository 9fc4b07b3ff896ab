/*
 * Wraps Facebook SDK calls in static methods that make sure the SDK is initialized and, for most
 * operations, that the user is logged in before running the requested action. Each public method
 * stores the caller's callback in a static field, then chains through CheckLoginStatus or
 * CheckInitStatus. The private callbacks then make the SDK call and either invoke and clear the
 * stored callback or hand it to the SDK. Only one request of each kind should be pending at a
 * time, because a second call replaces the stored callback. All login-gated operations also share
 * sCheckLoginStatusCallback.
 */
using System;
using UnityEngine;
using System.Text;
using Storm.Jacks.Logging;
using LanvoDor.Simplex.Serialization;

public class FacebookUtil
{
    #region Members

    private static Action                                               sCallingInit;
    private static Action<FBResult>                                     sCallingLogin;
    /// <summary>
    /// Set to true only in CheckInitStatusCallback. Once it is true, CheckInitStatus skips FB.Init
    /// and runs its continuation immediately.
    /// </summary>
    public static bool                                                  sInitialized;

    /// <summary>
    /// Continuation for a pending FB.Init. CheckInitStatus sets it, and CheckInitStatusCallback
    /// invokes and then clears it.
    /// </summary>
    private static Action                                               sCheckInitStatusCallback;
    /// <summary>
    /// Shared by every login-gated operation: GetUserId, GetAccessToken, Logout, InviteFriends and
    /// PostToWall all route through it.
    /// </summary>
    private static Action<FBResult>                                     sCheckLoginStatusCallback;
    private static Action<string>                                       sGetUserIdCallback;
    private static Action<string>                                       sGetAccessTokenCallback;

    /// <summary>
    /// These two delegates are passed straight to the SDK as its completion callbacks rather than
    /// being invoked here.
    /// </summary>
    private static Facebook.FacebookDelegate                            sInviteFriendsCallback;
    private static Action<FBResult>                                     sDeepLinkCallback;
    private static Facebook.FacebookDelegate                            sPostToWallCallback;

    static System.Collections.Generic.List<System.Action<object>> sItemsWaitingToExecute = null;

    #endregion // Members

    #region Helper functions

    /// <summary>
    /// Runs callback synchronously if already initialized; otherwise it is deferred until FB.Init
    /// reports completion.
    /// </summary>
    private static void CheckInitStatus(Action callback)
    {
        LoggingUtils.Log("FacebookEvent: CheckInitStatus: " + sInitialized);
        if (!sInitialized)
        {
            sCheckInitStatusCallback = callback;
            FB.Init(CheckInitStatusCallback);
        }
        else
        {
            callback();
        }
    }

    private static void CheckInitStatusCallback()
    {
        LoggingUtils.Log("FacebookEvent: CheckInitStatusCallback");
        // The flag is set before the continuation runs, so a continuation that re-enters
        // CheckInitStatus runs directly instead of calling FB.Init again.
        sInitialized = true;
        sCheckInitStatusCallback();
        sCheckInitStatusCallback = null;
    }

    #endregion // Helper functions

    #region Login

    /// <summary>
    /// Stores the login continuation, ensures initialization, then continues in
    /// CheckLoginInitCallback.
    /// </summary>
    private static void CheckLoginStatus(Action<FBResult> loginCallback)
    {
        LoggingUtils.Log("FacebookEvent: CheckLoginStatus");
        sCheckLoginStatusCallback = loginCallback;
        CheckInitStatus(CheckLoginInitCallback);
    }

    private static void CheckLoginInitCallback()
    {
        LoggingUtils.Log("FacebookEvent: CheckLoginInitCallback: " + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            // If the user is already logged in, the continuation receives null instead of an
            // FBResult, so every login-gated callback must accept a null result. Their logging
            // prints res_null in that case.
            sCheckLoginStatusCallback(null);
            sCheckLoginStatusCallback = null;
        }
        else
        {
            // Prompts a login requesting the email permission. The outcome reaches the stored
            // continuation through CheckLoginStatusCallback.
            FB.Login("email", CheckLoginStatusCallback);
        }
    }

    private static void CheckLoginStatusCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: CheckLoginStatusCallback: " + ((result == null) ? "res_null" : result.Error));
        if (sCheckLoginStatusCallback != null)
        {
            sCheckLoginStatusCallback(result);
            sCheckLoginStatusCallback = null;
        }
    }

    // GetUserId

    private static void GetUserIdCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: GetUserIdCallback: " + ((result == null) ? "res_null" : result.Error));
        // FB.UserId is passed on without checking result.Error, so a failed login still reaches
        // the caller with whatever the SDK reports.
        sGetUserIdCallback(FB.UserId);
        sGetUserIdCallback = null;
    }

    public static void GetUserId(Action<string> getUserCallback)
    {
        LoggingUtils.Log("FacebookEvent: GetUserId");
        sGetUserIdCallback = getUserCallback;
        CheckLoginStatus(GetUserIdCallback);
    }

    // GetAccessToken

    private static void GetAccessTokenCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: GetAccessTokenCallback: " + ((result == null) ? "res_null" : result.Error));
        String accessToken = null;
        // Reading FB.AccessToken may throw; any exception leaves accessToken null, which the check
        // below treats as not logged in.
        try
        {
            accessToken = FB.AccessToken;
        }
        catch(Exception)
        {
            // Don't care.  Main point is to check accessToken on next line
        }
        // For example, a null result (already logged in) with a token delivers the token. A result
        // with a non-empty Error, or a missing token, delivers null.
        if ((result != null && !String.IsNullOrEmpty(result.Error)) || (accessToken == null))
        {
            // If an error, then they need to login
            sGetAccessTokenCallback(null);
            sGetAccessTokenCallback = null;
        }
        else
        {
            sGetAccessTokenCallback(accessToken);
            sGetAccessTokenCallback = null;
        }
    }

    public static void GetAccessToken(Action<string> getAccessTokenCallback)
    {
        LoggingUtils.Log("FacebookEvent: GetAccessToken");
        sGetAccessTokenCallback = getAccessTokenCallback;
        CheckLoginStatus(GetAccessTokenCallback);
    }

    #endregion // Login

    #region Logout

    private static void LogoutCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: LogoutCallback: " + ((result == null) ? "res_null" : result.Error));
        // Because Logout routes through CheckLoginStatus, a user who is not logged in is first
        // shown the login prompt and then logged out.
        FB.Logout();
    }

    public static void Logout()
    {
        LoggingUtils.Log("FacebookEvent: Logout");
        CheckLoginStatus(LogoutCallback);
    }

    #endregion // Logout

    #region Invites

    private static void InviteFriendsLoginCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: InviteFriendsLoginCallback: " + ((result == null) ? "res_null" : result.Error));

        FacebookGameInvitation invitation = new FacebookGameInvitation();
        invitation.InvitingPlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId;

        // The serialized invitation bytes are decoded as UTF-8 and sent as the request's data
        // string, carrying the inviting player's id.
        string data = Encoding.UTF8.GetString(SerializationHelper.Serialize(invitation, null));

        // sInviteFriendsCallback goes directly to the SDK and is never cleared here.
        FB.AppRequest("Let's play jacks!", null, null, null, null, data, "Jacks Challenge", sInviteFriendsCallback);
    }

    public static void InviteFriends(Facebook.FacebookDelegate inviteFriendsCallback)
    {
        LoggingUtils.Log("FacebookEvent: InviteFriends");
        sInviteFriendsCallback = inviteFriendsCallback;
        CheckLoginStatus(InviteFriendsLoginCallback);
    }

    #endregion // Invites

    #region Deep Link

    /// <summary>
    /// Deep links only need initialization, so GetDeepLink skips the login check.
    /// </summary>
    private static void DeepLinkInitCallback()
    {
        LoggingUtils.Log("FacebookEvent: DeepLinkLoginCallback");
        FB.GetDeepLink(DeepLinkCallback);
    }

    private static void DeepLinkCallback(FBResult result)
    {
        LoggingUtils.Log("FacebookEvent: DeepLinkCallback: " + ((result == null) ? "res_null" : result.Error));
        sDeepLinkCallback(result);
        sDeepLinkCallback = null;
    }

    public static void GetDeepLink(Action<FBResult> callback)
    {
        LoggingUtils.Log("FacebookEvent: GetDeepLink");
        sDeepLinkCallback = callback;
        CheckInitStatus(DeepLinkInitCallback);
    }

    #endregion // Deep Link

    #region Post to Wall

    private static void PostToWallCallback(FBResult result)
    {

        LoggingUtils.Log("FacebookEvent: PostToWallCallback: " + ((result == null) ? "res_null" : result.Error));

        // Posts a feed story with a link, name, caption and description. The remaining optional
        // arguments are empty strings and properties is null, and sPostToWallCallback receives the
        // SDK's result.
        FB.Feed(
            string.Empty/*toId*/,
            "http://webservices.jacks.example/",
            "Jacks",
            "I'm having a great time playing Jacks!",
            "Come play with me.  Follow the link and challenge me, if you dare!",
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty/*mediaSource*/,
            null /*properties*/,
            sPostToWallCallback);
    }

    public static void PostToWall(Facebook.FacebookDelegate callback)
    {
        LoggingUtils.Log("FacebookEvent: PostToWall");
        sPostToWallCallback = callback;
        CheckLoginStatus(PostToWallCallback);
    }

    #endregion // Post to Wall

}
