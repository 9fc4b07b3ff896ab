/*
 * Start-game menu with three entry points: a Facebook friend invite, an offline practice game and
 * a random match. The invite path parses the Facebook dialog result and keeps the request in
 * webFacebookInvite so a retry can resend it. It then either opens level selection for the first
 * game the server created or tells the user to wait. The random path first tries to join an
 * existing game; if none is joined, it asks CreateGameHelper to create a new random one.
 */
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using System;

public class MenuStartGame : Menu
{
    /// <summary>
    /// Kept in a field so SendWebFacebookInvite, which the retry dialog also calls, resends the
    /// same request.
    /// </summary>
    WebFacebookInviteRequest webFacebookInvite;

    public void InviteFacebookFriendClicked()
    {
        FacebookUtil.InviteFriends(InviteFriendsCallback);
    }

    private void InviteFriendsCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Storm.Jacks.Logging.LoggingUtils.Log("Invite error: " + result.Error);
            return;
        }

        Storm.Jacks.Logging.LoggingUtils.Log("Invite response text: " + result.Text);

        // result.Text is deserialized into the Facebook request id (request) and the list of
        // invited ids (to).
        FacebookInviteResult invite = LanvoDor.Simplex.Serialization.SerializationHelper.Deserialize<FacebookInviteResult>(result.Text);

        webFacebookInvite = new Storm.Jacks.Common.Entities.Webservices.Game.WebFacebookInviteRequest();
        webFacebookInvite.MaxPlayers = Constants.DEFAULT_PLAYER_COUNT;
        webFacebookInvite.MaxRounds = Constants.GAME_MAX_ROUNDS;
        webFacebookInvite.FacebookRequestId = invite.request;
        webFacebookInvite.InvitedFacebookIds = invite.to;

        // An empty invite list sends nothing and records no achievement progress.
        if (webFacebookInvite.InvitedFacebookIds.Count == 0)
        {
            return;
        }
        // Achievement progress is counted by the number of invited friends, so inviting 3 reports
        // 3.
        Storm.Jacks.Achievement.AchievementManagerClient.Instance().InviteFacebookFriends(webFacebookInvite.InvitedFacebookIds.Count);
        SendWebFacebookInvite();
    }

    private void SendWebFacebookInvite()
    {
        StartCoroutine(WebServices.Game.InviteViaFacebook(webFacebookInvite, FacebookInviteWebCallback));
    }

    private void FacebookInviteWebCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<Storm.Jacks.Common.Entities.Webservices.Game.WebFacebookInviteResponse> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, SendWebFacebookInvite);
            return;
        }

        // Only the first created game id goes to level selection, even if the list holds several.
        if (response.ResponseObject.GamesCreated.Count > 0)
        {
            SceneStack.PopToFirst(false);
            CreateGameHelper.SelectLevel(new WebUpdateLevelForGameRequest { GameId = response.ResponseObject.GamesCreated[0] });
        }
        else
        {
            DialogSuccess.Instance.ShowMessageWithOK("Whenever your friend accepts, a game will be started.", null, true);
        }
    }

    public void StartPracticeClicked()
    {
        GameplayLoader.LoadGame(Level.GameModeType.PRACTICE);
    }

    public void StartRandomGameClicked()
    {
        StartCoroutine(WebServices.Game.JoinExistingRandomGame(RandomGameResponse));
    }

    private void RandomGameResponse(Storm.Jacks.Common.Entities.Webservice.WebWrapper<WebRandomGameResponse> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, StartRandomGameClicked);
            return;
        }

        // GameJoined means an existing game was found, so its status is shown directly. Otherwise
        // a new random-game request with the default player and round counts goes to
        // CreateGameHelper.
        if (response.ResponseObject.GameJoined)
        {
            MenuGameList.sSelectedGame = response.ResponseObject.GameStatus;
            SceneStack.PopToFirst(false);
            SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true, false);
        }
        else
        {
            WebCreateGameRandomRequest createGameRequest = new WebCreateGameRandomRequest();
            createGameRequest.MaxPlayers = Constants.DEFAULT_PLAYER_COUNT;
            createGameRequest.MaxRounds = Constants.GAME_MAX_ROUNDS;

            CreateGameHelper.CreateGame(createGameRequest);
        }
    }
}
