/*
 * Drives the game-list menu: once saved credentials are checked, it first sends any turn cached
 * from an earlier session, and otherwise asks the server for the player's status and builds a
 * scrolling list of invitation, my-turn, their-turn and finished-game cells from the reply. Server
 * replies arrive through callbacks started as coroutines, and the CurrentStatus and
 * CurrentlyLoadingGames fields track the running stage so overlapping reloads are dropped. The
 * same status reply also drives the update prompts, the fame bar animation, the tutorial offer and
 * the rate dialog. Facebook invites found at launch are checked with the server, cached, and shown
 * as pending invitations, and the static sSelectedGame carries the invitation a cell picked into
 * the accept and decline handlers.
 */
using System;
using System.Collections;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Invitations;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices;
using System.Collections.Generic;
using Storm.Jacks.Logging;
using Storm.Jacks.Achievement;
using System.Collections.Specialized;

public class MenuGameList : Menu
{
    /// <summary>
    /// Built once per instance; this is the client version that the status reply's minimum and
    /// maximum client versions are compared against.
    /// </summary>
    TrackedBundleVersionInfo currentVersionInfo = new TrackedBundleVersion().current;

    #region Enums
    /// <summary>
    /// Stage of the menu. Update only reacts to ANIMATING_FAME; the other values record which
    /// request or error state was last entered.
    /// </summary>
    private enum Status
    {
        NORMAL,
        ANIMATING_FAME,
        RETRIEVING_GAME,
        PROBLEM_RETRIEVING_STATUS,
        SENDING_CACHED_DATA
    }
    #endregion

    #region Statics

    /// <summary>
    /// Game the user picked from the list, held statically so the accept and decline handlers can
    /// read it. It is cleared on hide or after a successful decline, and replaced by the server's
    /// game after a successful accept.
    /// </summary>
    public static WebGameStatus sSelectedGame;

    #endregion

    #region Member fields

    Status CurrentStatus;
    /// <summary>
    /// Last successful status reply; LoadGamesIntoList reads its invite, active and past game
    /// lists, so it must be set before that coroutine starts.
    /// </summary>
    WebPlayerStatus PlayerStatus;

    [SerializeField]
    GameObject ListGridGames;
    [SerializeField]
    UIScrollView ListScrollRoot;
    [SerializeField]
    GameObject ListItemActive;
    [SerializeField]
    GameObject ListItemPrevious;
    [SerializeField]
    GameObject ListItemHeader;
    [SerializeField]
    GameObject ListItemAwaitingMoves;
    [SerializeField]
    UILabel FameLabel;
    [SerializeField]
    UISprite FameBackground;
    [SerializeField]
    TweenHeight FameFiller;
    [SerializeField]
    GameObject AdManagerGameObject;
    [SerializeField]
    GameObject PanelsGameObject;
    /// <summary>
    /// Tallest height the fame filler may tween to: the background height minus 3, so a background
    /// 103 high gives 100.
    /// </summary>
    float HeightTweenMax;
    /// <summary>
    /// Highest achievement update id sent with the current status request.
    /// GetAchievementUpdatesToSend fills it, and it is used to clear exactly those updates once the
    /// server has accepted them.
    /// </summary>
    int LastAchievementId = 0;

    /// <summary>
    /// Guard against overlapping loads: set on entry to LoadGames, and cleared on each error path,
    /// after a cached turn is sent off, and when the list rebuild finishes.
    /// </summary>
    bool CurrentlyLoadingGames;
    /// <summary>
    /// Once set it is never cleared, so the rate dialog is shown at most once for the life of this
    /// menu.
    /// </summary>
    bool CurrentlyShowingRate;

    /// <summary>
    /// Facebook request ids parsed from the launch URL, kept until the Facebook user id arrives so
    /// each id can be paired with it.
    /// </summary>
    String[] allCachedFacebookRequests;

    #endregion

    #region UnityMethods

    /// <summary>
    /// Makes sure the dialog panels and ad manager exist, then starts the credential check.
    /// HeightTweenMax is set before that check, so it is ready before any status reply can start
    /// the fame animation.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (DialogContainer.Instance == null)
        {
            Instantiate(PanelsGameObject);
        }

        if (AdManager.Instance == null)
        {
            Instantiate(AdManagerGameObject);
        }

        LoggingUtils.Log("In start");

        SettingsHelper.SetDefaultsIfNeccessary();
        Application.targetFrameRate = 30;
        HeightTweenMax = FameBackground.height - 3;
        // The stack is emptied first so this list becomes its only scene.
        SceneStack.PopAll();
        SceneStack.PushScene(Constants.SceneIdentifier.GAME_LIST, false);
        TrySetCredentials();
    }

    /// <summary>
    /// Entry point for both start-up and resume; its callback decides between loading the list and
    /// sending the user to login choice.
    /// </summary>
    void TrySetCredentials()
    {
        CredentialsManager.TryUseSavedCredentials(CheckCredentialsCallback);
    }

    #region Update Failed pages

    void ExitPressed()
    {
        Application.Quit();
    }

    void CacheDataRetryPressed()
    {
        CheckAndSendCachedCall();
    }

    /// <summary>
    /// On failure the saved turn is kept, and the retry button sends it again. On success the
    /// cached turn is dropped before the list scene is popped and pushed again, so a later
    /// LoadGames no longer stops at the cached turn.
    /// </summary>
    void SendCacheDataCallback(WebWrapper<WebPerformTurnResponse> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            DialogError.Instance.ShowMessageWithRetryExit("Trying to send data from last time.  Please retry or come back once you have an internet connection.",
                                                          CacheDataRetryPressed, ExitPressed);

            return;
        }

        CacheManager.SaveTurnRequest(null);
        SceneStack.PopScene();
        SceneStack.PushScene(Constants.SceneIdentifier.GAME_LIST, true);
    }

    #endregion

    /// <summary>
    /// Returns true when a turn saved from an earlier session exists and its upload has been
    /// started. In that case the caller must not go on loading, because SendCacheDataCallback takes
    /// over from there.
    /// </summary>
    bool CheckAndSendCachedCall() { 
        if (CacheManager.HasTurnToSend())
        {
            CurrentStatus = Status.SENDING_CACHED_DATA;

            WebPerformTurnRequest turnRequest = CacheManager.GetTurnRequest();
            StartCoroutine(WebServices.Game.PerformTurn(turnRequest, SendCacheDataCallback));

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Runs at most one load at a time. A pending cached turn takes priority and ends this call;
    /// otherwise the device info and queued achievement updates go out with the status request,
    /// whose reply lands in PlayerStatusResponse.
    /// </summary>
    public void LoadGames() {
        if (CurrentlyLoadingGames) {
            return;
        }
        CurrentlyLoadingGames = true;

        if (CheckAndSendCachedCall())
        {
            CurrentlyLoadingGames = false;
            return;
        }

        LoggingUtils.Log("LoadGames got called in unity");
        CurrentStatus = Status.RETRIEVING_GAME;
        WebPlayerStatusRequest playerStatusRequest = new WebPlayerStatusRequest
        {
            DeviceInfo = DeviceInfoHelper.GetDeviceInfo(),
            AchievementProgress = CacheManager.GetAchievementUpdatesToSend(out LastAchievementId)
        };
        StartCoroutine(WebServices.Player.GetPlayerStatus(playerStatusRequest, PlayerStatusResponse));
    }

    public void LoadGames(String message) {
        LoggingUtils.Log("LoadGames with message");
    }

    /// <summary>
    /// While the fame filler tweens, the label counts up in step: the share of the tween done so
    /// far times the player's percentile. With from 0, to 100 and value 50 the share is 0.5, so a
    /// percentile of 80 shows 40.
    /// </summary>
    protected override void Update()
    {
        if (CurrentStatus == Status.ANIMATING_FAME)
        {
            float animationPercent = (float)(FameFiller.value - FameFiller.from)
                / (FameFiller.to - FameFiller.from);
            FameLabel.text = ((int)(animationPercent * Player.CurrentPlayer.CurrentPlayer.FamePercentile)).ToString ();
        }

        base.Update();
    }

    /// <summary>
    /// On a successful credential switch the scene stack is popped back to its first scene.
    /// </summary>
    private void TestCredsSwitchCallback(bool success, CredentialsManager.LoginType loginType)
    {
        if (success)
        {
            SceneStack.PopToFirst(true);
        }
    }

    #endregion

    #region Panel actions

    /// <summary>
    /// Called when the fame tween ends. It writes the exact percentile, since the per-frame value
    /// in Update is truncated by the int cast, and returns to NORMAL.
    /// </summary>
    public void FameAnimationFinished()
    {
        if (CurrentStatus == Status.ANIMATING_FAME)
        {
            FameLabel.text = Player.CurrentPlayer.CurrentPlayer.FamePercentile.ToString();
            CurrentStatus = Status.NORMAL;
        }
    }

    /// <summary>
    /// Cancel on the Facebook retry dialog sends the user to login choice instead of retrying.
    /// </summary>
    void FacebookCancelPressed() {
        SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_CHOICE, true);
    }
    #endregion

    #region Unity Web Service callbacks

    /// <summary>
    /// A failed Facebook login gets a cancel-or-retry dialog rather than the login screen; retry
    /// runs the whole credential check again.
    /// </summary>
    void CheckCredentialsCallback(bool success, CredentialsManager.LoginType loginType)
    {
        if(loginType == CredentialsManager.LoginType.FACEBOOK && !success) {
            DialogError.Instance.ShowMessageWithCancelRetry(ConstantText.DIALOG_ERROR_NETWORK, TrySetCredentials, FacebookCancelPressed);
            return;
        }

        // A NONE login type means there is no account yet, so even a successful result goes to the
        // login choice.
        if (success && loginType != CredentialsManager.LoginType.NONE)
        {
            LoadGames();
        }
        else
        {
            SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_CHOICE, true);
        }
    }

    /// <summary>
    /// Handles the status reply in order. Errors and maintenance mode stop here and release the
    /// load guard. Otherwise, achievement updates are cleared, version limits checked and the
    /// player stored; then the fame bar, tutorial and rate prompts are set up and the list is
    /// rebuilt. On that path the guard stays set until LoadGamesIntoList finishes.
    /// </summary>
    void PlayerStatusResponse(WebWrapper<WebPlayerStatus> response, object requestObject, Exception ex)
    {
        LoggingUtils.Log("Received response from server.");
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            CurrentStatus = Status.PROBLEM_RETRIEVING_STATUS;

            // A 401, found either in the exception text or as the response's error code, sends the
            // user to login choice with no retry dialog.
            if ((ex != null && ex.Message != null && ex.Message.Contains("401"))
                || (response != null && response.Error != null && response.Error.ErrorCode == 401))
            {
                LoggingUtils.Log("Response had error. trying to push to login screen.");
                LoggingUtils.Log("Invalid credentials.");
                SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_CHOICE, true);
                CurrentlyLoadingGames = false;
            } else {
                LoggingUtils.Log("Response has error: " + message);
                // Retry re-enters LoadGames, which is why the guard is cleared on this path; an
                // empty server message falls back to the generic network text.
                DialogError.Instance.ShowMessageWithRetryExit(String.IsNullOrEmpty(message) ? ConstantText.DIALOG_ERROR_NETWORK : message, LoadGames, ExitPressed);
                LoggingUtils.Log("Done showing retry message");
                CurrentlyLoadingGames = false;
            }

            return;
        }

        // Maintenance mode is shown like an error with a retry, and nothing from the reply is
        // stored.
        if (response.ResponseObject.SystemStatus.MaintenanceMode) {
            DialogError.Instance.ShowMessageWithRetryExit("Sorry we dropped the ball! Try again.", LoadGames, ExitPressed);
            CurrentlyLoadingGames = false;
            return;
        }

		InAppUtils.Initialize();

        DialogError.Instance.ManualDismissDialog();
        // Only after a good reply are the achievement updates sent with this request cleared; the
        // error paths above leave them in place. LastAchievementId is then reset.
        CacheManager.ClearAchievementUpdatesToSend(LastAchievementId);
        LastAchievementId = 0;

        // A current version below the minimum gets an OK-only prompt to update. One at or above
        // the minimum but below the maximum gets an optional prompt with cancel. Either way the
        // load continues.
        if (response.ResponseObject.SystemStatus.ForceCheckForUpdate)
        {
            LoggingUtils.Log("Checking for update");
            TrackedBundleVersionInfo minVersionInfo = new
                    TrackedBundleVersionInfo(response.ResponseObject.SystemStatus.MinClientVersionNumber);
            TrackedBundleVersionInfo maxVersionInfo = new
                    TrackedBundleVersionInfo(response.ResponseObject.SystemStatus.MaxClientVersionNumber);

            LoggingUtils.Log("Min version: " + minVersionInfo.version + ", current: " +
                             currentVersionInfo.version + ", max: " + maxVersionInfo);

            LoggingUtils.Log("Compare to: " + currentVersionInfo.version.CompareTo(minVersionInfo.version));
            if(currentVersionInfo < minVersionInfo) {
                LoggingUtils.Log("server min found");
                DialogError.Instance.ShowMessageWithOK("Snag the newest version first!",
                    UpdateNeededOkPressed);
            } else if(currentVersionInfo < maxVersionInfo) {
                LoggingUtils.Log("server max found");
                DialogError.Instance.ShowMessageWithCancelOK("Score the new version now! It won't take long.",
                    UpdateAvailableOkPressed);
            }
            LoggingUtils.Log("done checking server update");
        }

        // Stored both globally and on this menu; LoadGamesIntoList reads the current player's id,
        // name and percentile from the global copy.
        Player.CurrentPlayer = response.ResponseObject;
        PlayerStatus = response.ResponseObject;

        DoGameActiveSetup();
        // A zero percentile sets the tween's end to its start, so nothing moves, and goes straight
        // to NORMAL; Update therefore never divides by that empty range.
        if (PlayerStatus.CurrentPlayer.FamePercentile == 0)
        {
            FameLabel.text = "0";
            FameFiller.to = FameFiller.from;
            CurrentStatus = Status.NORMAL;
        }
        else
        {
            
            // The filler's target height is the player's share of the maximum percentile, scaled
            // to HeightTweenMax. Enabling the tween starts it, and ANIMATING_FAME lets Update
            // follow it.
            FameFiller.to = (int)(PlayerStatus.CurrentPlayer.FamePercentile / Constants.MAX_FAME_PERCENTILE * HeightTweenMax);
            FameFiller.enabled = true;
            CurrentStatus = Status.ANIMATING_FAME;
        }

        if(!SettingsHelper.TutorialCompleted) {
            DialogConfirm.Instance.ShowMessageWithCancelConfirm("Would you like to view the tutorial?",
                                                                ViewTutorialAccepted, ViewTutorialDeclined);
        }

        // The counter reaching zero triggers the rate dialog; the rate buttons below set it to 25
        // or -1.
        if(SettingsHelper.TurnsLeftUntilRateDialog == 0 && !CurrentlyShowingRate) {
            CurrentlyShowingRate = true; // We want this to stay set to true.
            UIUtils.ShowRateAppDialog();
        }

        // Started last, after PlayerStatus and the global player are set, since the coroutine
        // reads both.
        StartCoroutine(LoadGamesIntoList());
    }

    void ViewTutorialAccepted() {
        GameplayLoader.LoadGame(Level.GameModeType.TUTORIAL);
    }

    /// <summary>
    /// Declining counts as completing the tutorial, so the offer is not made again.
    /// </summary>
    void ViewTutorialDeclined() {
        SettingsHelper.TutorialCompleted = true;
    }

    /// <summary>
    /// Rebuilds the grid from PlayerStatus and the cached Facebook invites. Each cell name is a
    /// section digit and a four-digit index, so names compare as strings in display order. The
    /// digits are: 0 invitations header, 1 invitations, 2 and 3 my turn, 4 and 5 their turn, 6 and
    /// 7 game over. The fourth my-turn game, for example, is "3_0003".
    /// </summary>
    IEnumerator LoadGamesIntoList()
    {
        foreach (Transform child in ListGridGames.transform)
        {
            Destroy(child.gameObject);
        }
        // Destroy takes effect at the end of the frame. Waiting keeps the old cells from mixing
        // with the new ones; a build that another rebuild started in the same frame goes too.
        yield return new WaitForEndOfFrame();
        foreach (Transform child in ListGridGames.transform)
        {
            Destroy(child.gameObject);
        }
        // Server invites are sorted here; the cached Facebook invites added below are appended
        // after them in cache order.
        WebGameStatusSorter gameSorter = new WebGameStatusSorter();

        List<WebGameStatus> pendingGames = new List<WebGameStatus>(PlayerStatus.GetPendingInviteGames());
        pendingGames.Sort(gameSorter);

        //############### GET FACEBOOK INVITE CACHES ################
        if (CacheManager.HasPendingFacebookInvites())
        {
            List<WebShouldHandleFacebookInviteResponse> facebookInvites = CacheManager.GetPendingFacebookInvites();

            for (int i = 0; i < facebookInvites.Count; i++)
            {
                WebShouldHandleFacebookInviteResponse facebookInvite = facebookInvites[i];
                // Each cached invite becomes a two-player pending game: the inviter as INVITOR and
                // the current player as PENDING, with the current time and no chat. It therefore
                // goes through the same invitation cells and InvitationAccepted path as a server
                // invite.
                List<WebPlayerGameScore> players = new List<WebPlayerGameScore>();

                players.Add(new WebPlayerGameScore()
                {
                    DisplayName = facebookInvite.InvitingPlayer.DisplayName,
                    PlayerId = facebookInvite.InvitingPlayer.PlayerId,
                    PlayerProgress = 1,
                    FamePercentile = facebookInvite.InvitingPlayer.FamePercentile,
                    InvitationStatus = InvitationStatusEnum.INVITOR,
                    SelectedJackTexture = facebookInvite.InvitingPlayer.SelectedJackTexture
                });
                players.Add(new WebPlayerGameScore()
                {
                    DisplayName = Player.CurrentPlayer.CurrentPlayer.DisplayName,
                    PlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId,
                    PlayerProgress = 1,
                    FamePercentile = Player.CurrentPlayer.CurrentPlayer.FamePercentile,
                    InvitationStatus = InvitationStatusEnum.PENDING,
                    SelectedJackTexture = Player.CurrentPlayer.CurrentPlayer.SelectedJackTexture
                });

                pendingGames.Add(new WebPendingFacebookGameStatus()
                {
                    RequestId = facebookInvite.RequestId,
                    Players = players,
                    LastTurnTime = DateTimeOffset.Now,
                    ChatMessages = new List<WebChat>()
                });
            }
        }
        //##############END INVITES #################################

        Analytics.RegisterEvent(Analytics.CategoryType.USER_STATUS_INFO,
                    Analytics.ActionType.ACTIVE_GAMES, "Invitation", pendingGames.Count);

        for (int i = 0; i < pendingGames.Count; i ++)
        {
            WebGameStatus webGame = pendingGames[i];
            // The Invitations header is added with the first invitation only, so it is absent when
            // there are none.
            if (i == 0)
            {
                string invitationsHeaderName = string.Format("0_{0:0000}", i);
                CellHeaderGameOver.AttachToGrid(ListGridGames, ListScrollRoot, ListItemHeader, "Invitations", invitationsHeaderName);
            }
            string invitationCellName = string.Format("1_{0:0000}", i);
            // The flag after the cell name is true only for the last cell of its section.
            CellGameActive.AttachToGrid(ListGridGames, ListScrollRoot, ListItemActive,
                                        InvitationAccepted, InvitationDeclined, webGame, invitationCellName, i + 1 == pendingGames.Count, this);

        }
        List<WebGameStatus> pastGames = new List<WebGameStatus>();
        List<WebGameStatus> allActiveGames = new List<WebGameStatus>(PlayerStatus.GetActiveAcceptedGames());

        List<WebGameStatus> myTurnGames = new List<WebGameStatus>();
        List<WebGameStatus> theirTurnGames = new List<WebGameStatus>();

        //seperate out the list of games into my turn and other turn games
        int listIndex = 0;
        // Games where the current player is to move go to My Turn; all others go to Their Turn.
        while (listIndex < allActiveGames.Count)
        {
            WebGameStatus gameStatus = allActiveGames[listIndex];
            if (gameStatus.PlayerTurn == Player.CurrentPlayer.CurrentPlayer.PlayerId)
            {
                myTurnGames.Add(gameStatus);
            } else {
                theirTurnGames.Add(gameStatus);
            }

            listIndex ++;
        }

        listIndex = 0;
        while (listIndex < PlayerStatus.PastGames.Count)
        {
            WebGameStatus gameStatus = PlayerStatus.PastGames[listIndex];
            // Finished games whose result is unread are listed with the My Turn games; all other
            // past games go to Game Over.
            if (gameStatus.Finished && !gameStatus.GameOverStatusRead)
            {
                myTurnGames.Add(gameStatus); // Cause it controls colors.
            } else {
                pastGames.Add(gameStatus);
            }

            listIndex++;
        }

        Analytics.RegisterEvent(Analytics.CategoryType.USER_STATUS_INFO,
                    Analytics.ActionType.ACTIVE_GAMES, "ActiveMyTurn", myTurnGames.Count);
        Analytics.RegisterEvent(Analytics.CategoryType.USER_STATUS_INFO,
                    Analytics.ActionType.ACTIVE_GAMES, "ActiveTheirTurn", theirTurnGames.Count);
        Analytics.RegisterEvent(Analytics.CategoryType.USER_STATUS_INFO,
                    Analytics.ActionType.ACTIVE_GAMES, "Past", pastGames.Count);

        pastGames.Sort(gameSorter);
        myTurnGames.Sort(gameSorter);
        theirTurnGames.Sort(gameSorter);

        // Unread finished games were added to myTurnGames, so they count in this active total.
        AchievementManagerClient.Instance().ActiveGamesCount(myTurnGames.Count + theirTurnGames.Count);

        //render out my turn games and their turn games
        string myTurnHeaderName = string.Format("2_{0:0000}", 0);
        // The My Turn and Their Turn headers are always shown; an empty section gets an
        // awaiting-moves placeholder named like its first cell.
        CellHeaderGameOver.AttachToGrid(ListGridGames, ListScrollRoot, ListItemHeader, "My Turn", myTurnHeaderName);
        if (myTurnGames.Count == 0)
        {
            string myTurnAwaitingName = string.Format("3_{0:0000}", 0);
            CellAwaitingMoves.AttachToGrid(ListGridGames, ListScrollRoot, ListItemAwaitingMoves, myTurnAwaitingName);
        }

        for (int i = 0; i < myTurnGames.Count; i++)
        {
            WebGameStatus webGame = myTurnGames[i];
            string myTurnCellName = string.Format("3_{0:0000}", i);
            CellGameActive.AttachToGrid(ListGridGames, ListScrollRoot, ListItemActive,
                                            InvitationAccepted, InvitationDeclined, webGame, myTurnCellName, i + 1 == myTurnGames.Count, this);
        }

        string theirTurnHeaderName = string.Format("4_{0:0000}", 0);
        CellHeaderGameOver.AttachToGrid(ListGridGames, ListScrollRoot, ListItemHeader, "Their Turn", theirTurnHeaderName);

        if (theirTurnGames.Count == 0)
        {
            string theirTurnAwaitingName = string.Format("5_{0:0000}", 0);
            CellAwaitingMoves.AttachToGrid(ListGridGames, ListScrollRoot, ListItemAwaitingMoves,theirTurnAwaitingName);
        }
        for (int i = 0; i < theirTurnGames.Count; i++)
        {
            WebGameStatus webGame = theirTurnGames[i];
            string theirTurnCellName = string.Format("5_{0:0000}", i);
            CellGameActive.AttachToGrid(ListGridGames, ListScrollRoot, ListItemActive,
                                            InvitationAccepted, InvitationDeclined, webGame, theirTurnCellName, i + 1 == theirTurnGames.Count, this);
        }

        //render out past turn games
        for (int i = 0; i < pastGames.Count; i++)
        {
            WebGameStatus webGame = pastGames[i];
            // The Game Over header is added only when at least one past game exists.
            if (i == 0)
            {
                string gameOverHeaderName = string.Format("6_{0:0000}", i);
                CellHeaderGameOver.AttachToGrid(ListGridGames, ListScrollRoot, ListItemHeader, "Game Over", gameOverHeaderName);
            }
            string gameOverCellName = string.Format("7_{0:0000}", i);
            CellGameOver.AttachToGrid(ListGridGames, ListScrollRoot, ListItemPrevious, webGame, gameOverCellName, this);
        }

        // Waits a frame so the new cells exist before the table repositions them. Toggling the
        // grid off and on then runs Unity's OnDisable and OnEnable on it and its children, and
        // only after that is the load guard released.
        yield return new WaitForEndOfFrame();
        ListGridGames.GetComponent<UITable>().Reposition();
        ListGridGames.SetActive(false);
        ListGridGames.SetActive(true);
        CurrentlyLoadingGames = false;
    }

    void OnGUI() {
    }

    #endregion

    void UpdateNeededOkPressed() {
        DownloadUpdate();
    }

    void UpdateAvailableOkPressed() {
        DownloadUpdate();
    }

    void DownloadUpdate() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.caldaro.jacks");
    }

    #region Notifications
    void DoGameActiveSetup() {
        LoggingUtils.Log("Checking for facebook invitations.");
        CheckLaunchedWithOptions();
    }

    void DoGameInactiveSetup()
    {
    }

    /// <summary>
    /// On resume the credential check runs again and, if it passes, calls LoadGames; a load already
    /// running makes that call return early.
    /// </summary>
    void OnApplicationPause(bool pause) {
        LoggingUtils.Log("On Application Pause: " + pause);
        if(!pause) {
            TrySetCredentials();
        } else if(pause) {
            DoGameInactiveSetup();
        }
    }

    /// <summary>
    /// Unescapes the URL, reads its request_ids parameter and splits it on literal or
    /// percent-encoded commas, dropping empty parts, so "a%2Cb,c" gives a, b and c. A null URL or
    /// missing parameter gives no ids, and the Facebook user id is only fetched when at least one
    /// id was found.
    /// </summary>
    private void HandleLaunchedByFacebook(string target_url)
    {
        target_url = Uri.UnescapeDataString (target_url ?? String.Empty);
        LoggingUtils.Log ("Target url: " + target_url);
        NameValueCollection parameters = ParsingUtils.GetParamsFromUrl (target_url);
        String requestIds = parameters.Get ("request_ids");
        LoggingUtils.Log ("Requests: " + requestIds);

        allCachedFacebookRequests = (requestIds ?? String.Empty).Split (new string[] { "%2C", "," }, StringSplitOptions.RemoveEmptyEntries);

        if (allCachedFacebookRequests.Length > 0) {
            FacebookUtil.GetUserId(GetFacebookIdCallback);
        }
    }

    /// <summary>
    /// Stops with a log line on a null result, an error or empty text; otherwise takes target_url
    /// from the response text and hands it to HandleLaunchedByFacebook.
    /// </summary>
    void LaunchWithOptionsCallback (FBResult response)
    {
        if (response == null) {
            LoggingUtils.Log ("Launch with Options Failed: response null");
            return;
        }
        if (response.Error != null) {
            LoggingUtils.Log ("Launch with Options Failed: " + response.Error);
            return;
        }

        if (String.IsNullOrEmpty (response.Text)) {
            LoggingUtils.Log ("Launch with Options Failed: response.text was null");
            return;
        }

        if (!String.IsNullOrEmpty (response.Text)) {
            LoggingUtils.Log ("!!!! launched by: " + response.Text);
            NameValueCollection parameters = ParsingUtils.GetParamsFromUrl (response.Text);
            String target_url = parameters.Get ("target_url");
            HandleLaunchedByFacebook(target_url);
        }
        LoggingUtils.Log("Checked facebook status and no error, no text");
    }


    /// <summary>
    /// Pairs each cached request id with the user id as request, underscore, user, and starts one
    /// server check per request; each reply arrives separately in
    /// CheckNeedsToHandleFacebookInviteCallback.
    /// </summary>
    private void GetFacebookIdCallback(string userId) {
        foreach(string req in allCachedFacebookRequests) {
            StartCoroutine(WebServices.Game.CheckNeedToHandleFacebookInvite(req+"_"+userId, CheckNeedsToHandleFacebookInviteCallback));
        }
    }

    /// <summary>
    /// Asks the Android side to clear its stored Facebook extras, ignoring any exception. An error
    /// reply is then only logged. An invite is cached only when the server returned an inviting
    /// player, and the list is rebuilt so it shows as a pending invitation.
    /// </summary>
    private void CheckNeedsToHandleFacebookInviteCallback(WebWrapper<WebShouldHandleFacebookInviteResponse> response, object requestObject, Exception ex)
    {
        //We've already parsed the caches request ids, clear them
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                    using (AndroidJavaClass activityClass = new AndroidJavaClass ("com.caldaro.jacks.facebook.FacebookHandler")) {
                        activityClass.CallStatic ("clearFacebookLoginExtras", jo);
                    }
                }
            }
        }catch(Exception)
        {
            //Do nothing
        }

        String message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            LoggingUtils.Log("Error creating game from facebook: " + (message == null ? ConstantText.DIALOG_ERROR_NETWORK : message));

            return;
        }

        if (response.ResponseObject.InvitingPlayer != null)
        {
            CacheManager.AddRequest(response.ResponseObject);
            StartCoroutine(LoadGamesIntoList());
        }
    }

    /// <summary>
    /// Asks the current Android activity's Facebook handler for its launch extras; any exception
    /// from the Java calls is ignored.
    /// </summary>
    void CheckLaunchedWithOptions()
    {
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                    using (AndroidJavaClass activityClass = new AndroidJavaClass ("com.caldaro.jacks.facebook.FacebookHandler")) {
                        activityClass.CallStatic ("getExtras", jo);
                    }
                }
            }
        }catch(Exception)
        {
            //Do nothing
        }
    }

    #endregion

    #region Game Invitation
    /// <summary>
    /// Acts on sSelectedGame, which must already be set. A Facebook invite exists only in the local
    /// cache, so it is removed there before the server call; a server invite is accepted by its
    /// game id.
    /// </summary>
    public void InvitationAccepted()
    {
        if(sSelectedGame is WebPendingFacebookGameStatus) {
            WebPendingFacebookGameStatus facebookGame = sSelectedGame as WebPendingFacebookGameStatus;

            CacheManager.RemoveRequest(facebookGame.RequestId);

            StartCoroutine(WebServices.Game.AcceptFacebookInvitation(facebookGame.RequestId,
                                                                        FacebookInvitationAcceptedCallback));
        } else {
            StartCoroutine(WebServices.Game.AcceptInvitation(sSelectedGame.GameId,
                                                                        AcceptInvitationCallback));
        }
    }

    public void InvitationDeclined() {
        if(sSelectedGame is WebPendingFacebookGameStatus) {
            WebPendingFacebookGameStatus facebookGame = sSelectedGame as WebPendingFacebookGameStatus;

            CacheManager.RemoveRequest(facebookGame.RequestId);

            StartCoroutine(WebServices.Game.DeclineFacebookInvitation(facebookGame.RequestId,
                                                                        FacebookInvitationDeclinedCallback));
        } else {
            StartCoroutine(WebServices.Game.DeclineInvitation(sSelectedGame.GameId,
                                                                        DeclineInvitationCallback));
        }
    }

    /// <summary>
    /// Whatever the reply, the invite is counted and a game is created with GAME_MAX_ROUNDS rounds.
    /// Every player of the pending invite except the current user is invited.
    /// </summary>
    private void FacebookInvitationAcceptedCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex) {

        String message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            LoggingUtils.Log("Failed to accept facebook invitation: " + (message != null ? message : ConstantText.DIALOG_ERROR_NETWORK));
        }

        AchievementManagerClient.Instance().InviteReceived();
        WebPendingFacebookGameStatus statusGame = sSelectedGame as WebPendingFacebookGameStatus;
        List<WebPlayer> invitedPlayers = new List<WebPlayer>();

        // Can't invite yourself.
        for(int k = 0; k < statusGame.Players.Count; k ++) {
            WebPlayerGameScore playerInfo = statusGame.Players[k];
            if(playerInfo.PlayerId != Player.CurrentPlayer.CurrentPlayer.PlayerId) {
                invitedPlayers.Add(playerInfo);
            }
        }

        WebCreateGameRequest createGameRequest = new WebCreateGameRequest
        {
            MaxRounds = Constants.GAME_MAX_ROUNDS,
            InvitedPlayers = invitedPlayers
        };

        CreateGameHelper.CreateGame(createGameRequest);
    }

    /// <summary>
    /// The cache entry was removed before the call, so rebuilding the list drops the declined
    /// invite from view.
    /// </summary>
    private void FacebookInvitationDeclinedCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex) {

        String message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            LoggingUtils.Log("Failed to decline facebook invitation: " + (message != null ? message : ConstantText.DIALOG_ERROR_NETWORK));
        }

        //Invites received is the number of invites you've received, the invite just doesn't actually exist yet
        AchievementManagerClient.Instance().InviteReceived();
        StartCoroutine(LoadGamesIntoList());
    }

    /// <summary>
    /// Cancel in the retry dialogs calls this to clear the selection.
    /// </summary>
    public void InvitationHidden()
    {
        sSelectedGame = null;
    }

    /// <summary>
    /// On failure, the dialog's retry repeats InvitationAccepted with the same selection. On
    /// success the selection becomes the server's game before the summary scene is pushed.
    /// </summary>
    public void AcceptInvitationCallback(WebWrapper<WebGameStatus> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            LoggingUtils.Log("Failed to accept invitation");
            DialogError.Instance.ShowMessageWithCancelRetry(message != null ? message : ConstantText.DIALOG_ERROR_NETWORK, InvitationAccepted, InvitationHidden);
            return;
        }

        AchievementManagerClient.Instance().InviteReceived();
        sSelectedGame = response.ResponseObject;
        SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true);
    }

    /// <summary>
    /// After a successful decline the selection is cleared and a full LoadGames fetches fresh
    /// status, unlike the Facebook path, which only rebuilds from the stored status.
    /// </summary>
    public void DeclineInvitationCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            LoggingUtils.Log("Failed to accept invitation");
            DialogError.Instance.ShowMessageWithCancelRetry(message != null ? message : ConstantText.DIALOG_ERROR_NETWORK,
                InvitationDeclined, InvitationHidden);
            return;
        }

        //Invites received is the number of invites you've received, the invite just doesn't actually exist yet
        AchievementManagerClient.Instance().InviteReceived();
        sSelectedGame = null;
        LoadGames();
    }

    #endregion

    #region Rating App
    /// <summary>
    /// The rate dialog shows when this counter is zero; Never stores -1.
    /// </summary>
    public void RateNeverPressed() {
        SettingsHelper.TurnsLeftUntilRateDialog = -1;
    }

    /// <summary>
    /// Later stores 25 to put the dialog off.
    /// </summary>
    public void RateLaterPressed() {
        SettingsHelper.TurnsLeftUntilRateDialog = 25;
    }

    public void RateNowPressed() {
        SettingsHelper.TurnsLeftUntilRateDialog = -1; // Stop asking.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.caldaro.jacks");
    }
    #endregion
}
