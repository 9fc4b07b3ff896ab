/*
 * Wraps each game-server call as a POST to a URL of the form server/category/call, with the reply
 * delivered through a typed callback. Each public method in the nested User, Player, Game, Store,
 * Achievement and Log classes fixes a category, a call name, a content type and a reply type. It
 * then goes through SendRequest and GenerateUrl to SyrotecWebRequest.SendWebRequest. The methods
 * do nothing beyond building the URL: the enumerator they return comes straight from
 * SendWebRequest and is handed back unchanged to the caller. Apart from the server base read from
 * Constants.SERVER_URL, the calls share no state.
 */
using System;
using System.Collections;
using LanvoDor.Simplex;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservice.User;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.Log;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Common.Entities.Webservices.User;

/// <summary>
/// Static holder for the nested category classes. It has no fields, so each call's only shared
/// input is Constants.SERVER_URL, read when the URL is built.
/// </summary>
public static class WebServices
{
  /// <summary>
  /// Joins the server base, the category and the call with single slashes and adds nothing else, so
  /// a trailing slash on SERVER_URL would give a double slash in the path. Example: category "Game"
  /// and call "PerformTurn" give SERVER_URL followed by "/Game/PerformTurn".
  /// </summary>
  private static string GenerateUrl (string category, string callUrl)
  {
    return string.Format ("{0}/{1}/{2}", Constants.SERVER_URL, category, callUrl);
  }

  /// <summary>
  /// Single route for every endpoint. It fixes the HTTP method to Post and the expected reply to
  /// WebWrapper&lt;T&gt;, so the callback's first argument is the wrapper typed by T. The object
  /// and Exception arguments pass through as SendWebRequest supplies them. shouldShowSpinner
  /// defaults to true, so a call shows the spinner unless it passes false, as Store.PurchaseItem
  /// does by default and Log.LogEvent does every time.
  /// </summary>
  private static IEnumerator SendRequest<T> (string categoryBaseUrl, string callUrl, object content, Action<WebWrapper<T>, object, Exception> callback, bool shouldShowSpinner = true)
  {
    // The content object is forwarded as given: a request entity, a bare int id, a string id, a
    // list, or null for calls that take no input.
    return SyrotecWebRequest.SendWebRequest<WebWrapper<T>> (SyrotecWebRequest.HTTPRequestType.Post, GenerateUrl (categoryBaseUrl, callUrl), content, callback, shouldShowSpinner);
  }

  /// <summary>
  /// Calls under the "User" category: device-based login check, registration, password and account
  /// updates, Facebook linking and display-name checks.
  /// </summary>
  public class User
  {
    /// <summary>
    /// Each call in this class posts to SERVER_URL/User/&lt;value&gt;. The string values below, not
    /// the constant names, form the last path segment.
    /// </summary>
    private const string CategoryBaseUrl                      = "User";
    private const string MultipleDisplayNameCheckUrl          = "MultipleDisplayNamesExists";
    private const string CheckUUIDLoginUrl                    = "CheckUUIDLogin";
    private const string RegisterUrl                          = "Register";
    private const string UpdatePasswordUrl                    = "UpdatePassword";
    private const string UpdateAccountUrl                     = "UpdateAccount";
    private const string ConnectFacebookUrl                   = "ConnectFacebook";
    private const string DisconnectFacebookUrl                = "DisconnectFacebook";
    private const string CheckFacebookAttachedUrl             = "CheckFacebookAttached";
    private const string RegisterFacebookUrl                  = "RegisterFacebook";
    private const string CheckOrCreateDisplayNameUrl          = "CheckOrCreateDisplayName";

    /// <summary>
    /// Posts the name-check request to User/MultipleDisplayNamesExists. The outcome comes back as a
    /// WebSuccessFailure inside the wrapper.
    /// </summary>
    public static IEnumerator CheckMultipleDisplayNamesExistance (WebCheckDisplayNamesRequest displayNameCheckRequest, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure> (CategoryBaseUrl, MultipleDisplayNameCheckUrl, displayNameCheckRequest, callback);
    }

    /// <summary>
    /// Posts the device info entity as content to User/CheckUUIDLogin and expects a
    /// WebUUIDLoginResponse.
    /// </summary>
    public static IEnumerator CheckUUIDLogin (WebDeviceInfo deviceInfo, Action<WebWrapper<WebUUIDLoginResponse>, object, Exception> callback)
    {
      return SendRequest<WebUUIDLoginResponse> (CategoryBaseUrl, CheckUUIDLoginUrl, deviceInfo, callback);
    }

    /// <summary>
    /// Register and RegisterViaFacebook both reply with a full WebPlayerStatus rather than a
    /// success flag.
    /// </summary>
    public static IEnumerator Register (WebRegisterRequest registerRequest, Action<WebWrapper<WebPlayerStatus>, object, Exception> callback)
    {
      return SendRequest<WebPlayerStatus> (CategoryBaseUrl, RegisterUrl, registerRequest, callback);
    }

    public static IEnumerator UpdatePassword (WebUserUpdatePasswordRequest updatePasswordRequest, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure> (CategoryBaseUrl, UpdatePasswordUrl, updatePasswordRequest, callback);
    }

    public static IEnumerator UpdateAccount (WebUserUpdateAccountRequest updateAccountRequest, Action<WebWrapper<WebUserUpdateAccountResponse>, object, Exception> callback)
    {
      return SendRequest<WebUserUpdateAccountResponse>(CategoryBaseUrl, UpdateAccountUrl, updateAccountRequest, callback);
    }

    /// <summary>
    /// Connecting and disconnecting Facebook both reply with a bare int in the wrapper, not a
    /// response entity.
    /// </summary>
    public static IEnumerator ConnectFacebook (WebUserFacebookConnectRequest connectRequest, Action<WebWrapper<int>, object, Exception> callback)
    {
      return SendRequest<int>(CategoryBaseUrl, ConnectFacebookUrl, connectRequest, callback);
    }

    public static IEnumerator DisconnectFacebook (WebUserFacebookDisconnectRequest disconnectRequest, Action<WebWrapper<int>, object, Exception> callback)
    {
      return SendRequest<int>(CategoryBaseUrl, DisconnectFacebookUrl, disconnectRequest, callback);
    }

    /// <summary>
    /// Posts to the User/CheckFacebookAttached segment, which is shorter than this method's name.
    /// </summary>
    public static IEnumerator CheckFacebookAttachedToAccountAlready (WebUserFacebookCheckAttachedRequest checkRequest, Action<WebWrapper<WebUserFacebookCheckAttachedResponse>, object, Exception> callback)
    {
      return SendRequest<WebUserFacebookCheckAttachedResponse>(CategoryBaseUrl, CheckFacebookAttachedUrl, checkRequest, callback);
    }

    public static IEnumerator RegisterViaFacebook (WebUserFacebookRegisterRequest registerRequest, Action<WebWrapper<WebPlayerStatus>, object, Exception> callback)
    {
      return SendRequest<WebPlayerStatus>(CategoryBaseUrl, RegisterFacebookUrl, registerRequest, callback);
    }

    /// <summary>
    /// Posts to User/CheckOrCreateDisplayName and expects a WebCheckOrCreateDisplayNameResponse.
    /// </summary>
    public static IEnumerator CheckOrCreateDisplayName (WebCheckOrCreateDisplayNameRequest request, Action<WebWrapper<WebCheckOrCreateDisplayNameResponse>, object, Exception> callback)
    {
      return SendRequest<WebCheckOrCreateDisplayNameResponse>(CategoryBaseUrl, CheckOrCreateDisplayNameUrl, request, callback);
    }
  }

  /// <summary>
  /// Calls under the "Player" category: player status, recent opponents and reporting another
  /// player.
  /// </summary>
  public class Player
  {
    private const string CategoryBaseUrl = "Player";
    private const string GetStatusUrl    = "GetPlayerStatus";
    private const string GetRecentOpponentsUrl = "GetRecentOpponents";
    private const string ReportPlayerUrl = "ReportPlayer";

    /// <summary>
    /// Posts the status request to Player/GetPlayerStatus. The reply has the same WebPlayerStatus
    /// type that registration returns.
    /// </summary>
    public static IEnumerator GetPlayerStatus (WebPlayerStatusRequest statusRequest, Action<WebWrapper<WebPlayerStatus>, object, Exception> callback)
    {
      return SendRequest<WebPlayerStatus> (CategoryBaseUrl, GetStatusUrl, statusRequest, callback);
    }

    /// <summary>
    /// Sends no request body: null is passed as content. The reply is a list of RecentWebPlayer
    /// entries.
    /// </summary>
    public static IEnumerator GetRecentOpponenets (Action<WebWrapper<System.Collections.Generic.List<RecentWebPlayer>>, object, Exception> callback)
    {
      return SendRequest<System.Collections.Generic.List<RecentWebPlayer>> (CategoryBaseUrl, GetRecentOpponentsUrl, null, callback);
    }

    /// <summary>
    /// Sends the report entity to Player/ReportPlayer, and the reply is a WebSuccessFailure.
    /// </summary>
    public static IEnumerator ReportPlayer (WebReportPlayerRequest reportPlayer, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure> (CategoryBaseUrl, ReportPlayerUrl, reportPlayer, callback);
    }

  }

  /// <summary>
  /// Calls under the "Game" category: game creation, invitations, turns, chat, nudges and status
  /// lookups.
  /// </summary>
  public class Game
  {
    private const string CategoryBaseUrl                    = "Game";
    private const string CreateGameUrl                      = "CreateGame";
    private const string CreateGameRematchUrl               = "CreateGameRematch";
    private const string CreateGameFromFacebookInviteUrl    = "CreateGameFromFacebookInvite";
    private const string InviteViaFacebookUrl               = "InviteViaFacebook";
    /// <summary>
    /// The path segment is "NeedsToCreateGameForInvite", which differs from the constant's name.
    /// Only CheckNeedToHandleFacebookInvite uses it.
    /// </summary>
    private const string CheckNeedToHandleFacebookInviteUrl = "NeedsToCreateGameForInvite";
    private const string UpdateLevelForGameUrl              = "UpdateLevelForGame";
    private const string DeclineInviationUrl                = "DeclineInviation";
    private const string AcceptInvitationurl                = "AcceptInvitation";
    private const string DeclineFacebookInvitationUrl       = "DeclineFacebookInvite";
    private const string AcceptFacebookInvitationurl        = "AcceptFacebookInvite";
    private const string PerformTurnUrl                     = "PerformTurn";
    private const string SendChatMessageUrl                 = "SendChatMessage";
    private const string MarkChatMessagesAsReadUrl          = "MarkChatMessagesAsRead";
    private const string MarkGameOverAsReadUrl              = "MarkGameOverAsRead";
    private const string SendNudgeUrl                       = "SendNudge";
    private const string JoinExistingRandomGameUrl          = "JoinExistingRandomGame";
    private const string CreateGameRandomUrl                = "CreateGameRandom";
    private const string GetGameStatusUrl                   = "GetGameStatus";

    /// <summary>
    /// The creation calls (CreateGame, CreateGameRematch, CreateGameFromFacebookInvite,
    /// CreateGameRandom) and UpdateLevelForGame each reply with a WebGameStatus for the resulting
    /// game.
    /// </summary>
    public static IEnumerator CreateGame (WebCreateGameRequest createGameRequest, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus> (CategoryBaseUrl, CreateGameUrl, createGameRequest, callback);
    }

    public static IEnumerator CreateGameRematch (WebCreateGameRematchRequest createGameRequest, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus> (CategoryBaseUrl, CreateGameRematchUrl, createGameRequest, callback);
    }

    public static IEnumerator CreateGameFromFacebookInvite (WebCreateGameFacebookInviteRequest createGameRequest, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus>(CategoryBaseUrl, CreateGameFromFacebookInviteUrl, createGameRequest, callback);
    }

    public static IEnumerator InviteViaFacebook (WebFacebookInviteRequest inviteRequest, Action<WebWrapper<WebFacebookInviteResponse>, object, Exception> callback)
    {
      return SendRequest<WebFacebookInviteResponse>(CategoryBaseUrl, InviteViaFacebookUrl, inviteRequest, callback);
    }

    /// <summary>
    /// The Facebook request id string itself is the content, with no entity around it.
    /// AcceptFacebookInvitation and DeclineFacebookInvitation send the id the same way.
    /// </summary>
    public static IEnumerator CheckNeedToHandleFacebookInvite (string facebookRequestId, Action<WebWrapper<WebShouldHandleFacebookInviteResponse>, object, Exception> callback)
    {
      return SendRequest<WebShouldHandleFacebookInviteResponse>(CategoryBaseUrl, CheckNeedToHandleFacebookInviteUrl, facebookRequestId, callback);
    }

    public static IEnumerator UpdateLevelForGame (WebUpdateLevelForGameRequest updateRequest, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus>(CategoryBaseUrl, UpdateLevelForGameUrl, updateRequest, callback);
    }

    /// <summary>
    /// The bare gameId int is the content. AcceptInvitation, MarkChatMessagesAsRead,
    /// MarkGameOverAsRead and GetGameStatus send a game id the same way.
    /// </summary>
    public static IEnumerator DeclineInvitation (int gameId, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, DeclineInviationUrl, gameId, callback);
    }

    /// <summary>
    /// Accepting returns the game's WebGameStatus, while DeclineInvitation returns only a success
    /// flag.
    /// </summary>
    public static IEnumerator AcceptInvitation (int gameId, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus>(CategoryBaseUrl, AcceptInvitationurl, gameId, callback);
    }

    public static IEnumerator DeclineFacebookInvitation (string facebookRequestId, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, DeclineFacebookInvitationUrl, facebookRequestId, callback);
    }

    /// <summary>
    /// Accepting a Facebook invite returns only WebSuccessFailure, whereas AcceptInvitation returns
    /// the game status.
    /// </summary>
    public static IEnumerator AcceptFacebookInvitation (string facebookRequestId, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, AcceptFacebookInvitationurl, facebookRequestId, callback);
    }

    /// <summary>
    /// Posts the turn to Game/PerformTurn. The reply type is WebPerformTurnResponse, not
    /// WebGameStatus.
    /// </summary>
    public static IEnumerator PerformTurn (WebPerformTurnRequest performTurnRequest, Action<WebWrapper<WebPerformTurnResponse>, object, Exception> callback)
    {
      return SendRequest<WebPerformTurnResponse>(CategoryBaseUrl, PerformTurnUrl, performTurnRequest, callback);
    }

    /// <summary>
    /// The chat request entity goes to Game/SendChatMessage. Marking messages read uses only the
    /// game id, further below.
    /// </summary>
    public static IEnumerator SendChatMessage (WebSendChatRequest chatRequest, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, SendChatMessageUrl, chatRequest, callback);
    }

    public static IEnumerator MarkChatMessagesAsRead (int gameId, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, MarkChatMessagesAsReadUrl, gameId, callback);
    }

    public static IEnumerator MarkGameOverAsRead (int gameId, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, MarkGameOverAsReadUrl, gameId, callback);
    }

    public static IEnumerator SendNudge (WebSendNudgeRequest nudgeRequest, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>(CategoryBaseUrl, SendNudgeUrl, nudgeRequest, callback);
    }

    /// <summary>
    /// No content is sent (null), and the reply is a WebRandomGameResponse. CreateGameRandom below
    /// takes a request instead and returns a WebGameStatus.
    /// </summary>
    public static IEnumerator JoinExistingRandomGame (Action<WebWrapper<WebRandomGameResponse>, object, Exception> callback)
    {
      return SendRequest<WebRandomGameResponse>(CategoryBaseUrl, JoinExistingRandomGameUrl, null, callback);
    }

    public static IEnumerator CreateGameRandom (WebCreateGameRandomRequest randomRequest, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus>(CategoryBaseUrl, CreateGameRandomUrl, randomRequest, callback);
    }

    public static IEnumerator GetGameStatus (int gameId, Action<WebWrapper<WebGameStatus>, object, Exception> callback)
    {
      return SendRequest<WebGameStatus>(CategoryBaseUrl, GetGameStatusUrl, gameId, callback);
    }

  }

  /// <summary>
  /// Calls under the "Store" category: store options, selecting and unlocking models, purchases and
  /// restores.
  /// </summary>
  public class Store
  {
    private const string CategoryBaseUrl          = "Store";
    /// <summary>
    /// Several values differ from their constant names: GetStoreInfoUrl is "GetStoreOptions",
    /// PurchaseCoinsUrl "BuyCoins", PurchaseAdsUrl "BuyAds" and PurchaseModifierBundleUrl
    /// "BuyModifierBundle".
    /// </summary>
    private const string GetStoreInfoUrl          = "GetStoreOptions";
    private const string UpdateSelectedJackUrl    = "UpdateSelectedJack";
    private const string UpdateSelectedBallUrl    = "UpdateSelectedBall";
    private const string UnlockJackUrl            = "UnlockJack";
    private const string UnlockBallUrl            = "UnlockBall";
    private const string PurchaseCoinsUrl         = "BuyCoins";
    private const string PurchaseAdsUrl           = "BuyAds";
    private const string PurchaseModifierBundleUrl= "BuyModifierBundle";
    private const string RestorePurchasesUrl      = "RestorePurchases";
    private const string PurchaseItemUrl          = "PurchaseItem";

    /// <summary>
    /// Sends null content and receives WebStoreOptions.
    /// </summary>
    public static IEnumerator GetStoreOptions (Action<WebWrapper<WebStoreOptions>, object, Exception> callback)
    {
      return SendRequest<WebStoreOptions> (CategoryBaseUrl, GetStoreInfoUrl, null, callback);
    }

    /// <summary>
    /// Jack and ball selection share WebUpdateSelectedModelRequest and differ only in the path
    /// segment, so the same request shape reaches two endpoints.
    /// </summary>
    public static IEnumerator UpdateSelectedJack (WebUpdateSelectedModelRequest updateJackRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse>(CategoryBaseUrl, UpdateSelectedJackUrl, updateJackRequest, callback);
    }

    public static IEnumerator UpdateSelectedBall (WebUpdateSelectedModelRequest updateBallRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse>(CategoryBaseUrl, UpdateSelectedBallUrl, updateBallRequest, callback);
    }

    /// <summary>
    /// The unlock and buy calls all take WebPlayerStoreUnlockRequest and return
    /// WebStoreUpdateResponse. Only the path segment differs between them.
    /// </summary>
    public static IEnumerator UnlockJack (WebPlayerStoreUnlockRequest unlockRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse>(CategoryBaseUrl, UnlockJackUrl, unlockRequest, callback);
    }

    public static IEnumerator UnlockBall (WebPlayerStoreUnlockRequest unlockRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse>(CategoryBaseUrl, UnlockBallUrl, unlockRequest, callback);
    }

    public static IEnumerator PurchaseCoins (WebPlayerStoreUnlockRequest buyRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse> (CategoryBaseUrl, PurchaseCoinsUrl, buyRequest, callback);
    }

    public static IEnumerator PurchaseAds (WebPlayerStoreUnlockRequest buyRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse> (CategoryBaseUrl, PurchaseAdsUrl, buyRequest, callback);
    }

    public static IEnumerator PurchaseModifierBundle (WebPlayerStoreUnlockRequest buyRequest, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback)
    {
      return SendRequest<WebStoreUpdateResponse> (CategoryBaseUrl, PurchaseModifierBundleUrl, buyRequest, callback);
    }

    /// <summary>
    /// The content is the list itself. The reply is a whole WebPlayerStatus rather than a store
    /// update.
    /// </summary>
    public static IEnumerator RestorePurchases (System.Collections.Generic.List<WebRestorePurchasesItem> itemsToRestore, Action<WebWrapper<WebPlayerStatus>, object, Exception> callback)
    {
      return SendRequest<WebPlayerStatus> (CategoryBaseUrl, RestorePurchasesUrl, itemsToRestore, callback);
    }

    /// <summary>
    /// The only endpoint whose spinner flag defaults to false, so callers who want the spinner must
    /// pass true.
    /// </summary>
    public static IEnumerator PurchaseItem (WebPlayerStoreUnlockRequest request, Action<WebWrapper<WebStoreUpdateResponse>, object, Exception> callback, bool showSpinner = false)
    {
      return SendRequest<WebStoreUpdateResponse> (CategoryBaseUrl, PurchaseItemUrl, request, callback, showSpinner);
    }

  }

  /// <summary>
  /// Single call under the "Achievement" category.
  /// </summary>
  public class Achievement
  {
    private const string CategoryBaseUrl = "Achievement";
    private const string SkipAchievementUrl = "SkipAchievement";

    /// <summary>
    /// The reply type is written with its full namespace because, inside this class, the bare name
    /// Achievement would resolve to WebServices.Achievement.
    /// </summary>
    public static IEnumerator SkipAchievement (WebSkipAchievementRequest skipRequest, Action<WebWrapper<System.Collections.Generic.List<Storm.Jacks.Common.Achievement.WebAchievement>>, object, Exception> callback)
    {
      return SendRequest<System.Collections.Generic.List<Storm.Jacks.Common.Achievement.WebAchievement>> (CategoryBaseUrl, SkipAchievementUrl, skipRequest, callback);
    }
  }

  /// <summary>
  /// Single call under the "Log" category.
  /// </summary>
  public class Log
  {
    private const string CategoryBaseUrl = "Log";
    private const string LogUrl          = "Log";

    /// <summary>
    /// Posts to SERVER_URL/Log/Log and always passes false for shouldShowSpinner, so callers cannot
    /// turn the spinner on for logging.
    /// </summary>
    public static IEnumerator LogEvent (WebLogRequest logRequest, Action<WebWrapper<WebSuccessFailure>, object, Exception> callback)
    {
      return SendRequest<WebSuccessFailure>("Log", "Log", logRequest, callback, false);
    }
  }
}
