/*
 * Shows one game's summary: both players' names, icons, capped scores and fame, winner markers,
 * the action button and the chat list, all built from the WebGameStatus selected in MenuGameList.
 * Start copies that status and calls LoadDetails, which fills the labels, starts marking unread
 * chat and an unread result as read, and rebuilds the chat list. LoadGames refetches the status
 * and reruns LoadDetails only when the turn, the winner or the last turn time has changed. Sending
 * a chat line appends it locally and rebuilds the list without a refetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common;
using Storm.Jacks.Common.Entities.Invitations;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.User;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Utilities;
using Storm.Jacks.Logging;
using UnityEngine;

public class MenuGameSummary : Menu
{
    /// <summary>
    /// Replaced by GameStatusCallback and written back to MenuGameList.sSelectedGame, so both refer
    /// to the same status object.
    /// </summary>
    private WebGameStatus GameStatus;

    [SerializeField]
    private GameObject RematchSprite;

    [SerializeField]
    private GameObject ContinueSprite;

    [SerializeField]
    private UILabel OtherPlayerNameLabel;

    [SerializeField]
    private UILabel MyPlayerNameLabel;

    [SerializeField]
    private UILabel OtherPlayerScore;

    [SerializeField]
    private UILabel MyPlayerScore;

    [SerializeField]
    private GameObject MyPlayerIcon;

    [SerializeField]
    private GameObject OtherPlayerIcon;

    [SerializeField]
    private GameObject MyWinnerSprite;

    [SerializeField]
    private GameObject OtherWinnerSprite;

    [SerializeField]
    private UILabel MyFameLabel;

    [SerializeField]
    private UILabel OtherFameLabel;

    [SerializeField]
    private GameObject listCellOpponentPrefab;

    [SerializeField]
    private GameObject listCellSelfPrefab;

    [SerializeField]
    private GameObject Table;

    [SerializeField]
    private UIPanel ScrollViewChat;

    [SerializeField]
    private UIInput ChatInput;

    [SerializeField]
    private GameObject MyRoundContainer;

    [SerializeField]
    private GameObject OtherRoundContainer;

    [SerializeField]
    private GameObject ReportButton;

    /// <summary>
    /// One flag shared by the status fetch and both read calls, so whichever of their callbacks
    /// returns first clears it.
    /// </summary>
    private bool LoadingData;

    /// <summary>
    /// Lets the first chat rebuild after Start skip clearing the table, because Start has already
    /// cleared it.
    /// </summary>
    private bool ChatIsClean;

    /// <summary>
    /// Static flag set from outside this class; Update shows one ad and clears the flag, even when
    /// no AdManager exists.
    /// </summary>
    public static bool ShouldShowAd = false;

    protected override void Start()
    {
        base.Start();
        GameStatus = MenuGameList.sSelectedGame;
        // ChatIsClean is still false at this point, so this call destroys whatever cells the table
        // already holds; setting it true next makes the first LoadChatIntoList skip a second
        // clear.
        CleanChat();
        ChatIsClean = true;
        LoadDetails();
    }

    protected override void Update()
    {
        if (ShouldShowAd)
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.ShowAd(null);
            }
            ShouldShowAd = false;
        }
        base.Update();
    }

    private void LoadDetails()
    {
        LoggingUtils.Log("GameId: " + GameStatus.GameId);
        LoggingUtils.Log("winner: " + GameStatus.WinningPlayerId);
        LoggingUtils.Log("Player turn: " + GameStatus.PlayerTurn);
        // Only games with unread chat are marked read, and LoadingData stays set until
        // MarkAsReadCallback runs.
        if (GameStatus.GetNewMessageCount() > 0)
        {
            LoadingData = true;
            StartCoroutine(WebServices.Game.MarkChatMessagesAsRead(GameStatus.GameId,
                MarkAsReadCallback));
        }
        MyPlayerNameLabel.text = Player.CurrentPlayer.CurrentPlayer.DisplayName;
        StartCoroutine(TextureLoader.LoadTextureIntoObject(this, Player.CurrentPlayer.CurrentPlayer.SelectedJackTexture, MyPlayerIcon, true));
        WebPlayerGameScore opponentScore = GameStatus.GetOpponentScore();
        if (opponentScore != null)
        {
            OtherPlayerNameLabel.text = opponentScore.DisplayName;
            // A pending invitation shows "?"; otherwise progress is shown capped at 10, so 7 shows
            // "7" and 12 shows "10". The player's own score below follows the same rule.
            if (opponentScore.InvitationStatus == InvitationStatusEnum.PENDING)
            {
                OtherPlayerScore.text = "?";
            }
            else
            {
                OtherPlayerScore.text = opponentScore.PlayerProgress.ToString();
                if (opponentScore.PlayerProgress > 10)
                {
                    OtherPlayerScore.text = "10";
                }
            }
            OtherFameLabel.text = opponentScore.FamePercentile.ToString();
            StartCoroutine(TextureLoader.LoadTextureIntoObject(this, opponentScore.SelectedJackTexture, OtherPlayerIcon, true));
        }
        else
        {
            // With no opponent entry, the opponent side shows "???", no round counter and no fame,
            // and it uses the player's own icon.
            OtherPlayerNameLabel.text = "???";
            OtherRoundContainer.SetActive(false);
            StartCoroutine(TextureLoader.LoadTextureIntoObject(this, Player.CurrentPlayer.CurrentPlayer.SelectedJackTexture, OtherPlayerIcon, true));
            OtherFameLabel.text = string.Empty;
        }
        WebPlayerGameScore myScore = GameStatus.GetMyScore();
        if (myScore != null)
        {
            if (myScore.InvitationStatus == InvitationStatusEnum.PENDING)
            {
                MyPlayerScore.text = "?";
            }
            else
            {
                MyPlayerScore.text = myScore.PlayerProgress.ToString();
                if (myScore.PlayerProgress > 10)
                {
                    MyPlayerScore.text = "10";
                }
            }
            MyFameLabel.text = myScore.FamePercentile.ToString();
        }
        // The positive button shows Rematch when the game is over, Continue only on the player's
        // turn, and neither while waiting on the opponent; ButtonPositivePressed follows the same
        // three cases.
        if (GameStatus.Finished)
        {
            RematchSprite.SetActive(true);
            ContinueSprite.SetActive(false);
        }
        else if (GameStatus.PlayerTurn == Player.CurrentPlayer.CurrentPlayer.PlayerId)
        {
            RematchSprite.SetActive(false);
            ContinueSprite.SetActive(true);
        }
        else
        {
            RematchSprite.SetActive(false);
            ContinueSprite.SetActive(false);
        }
        // A winner id of -1 marks both sides as winners and hides both round counters.
        if (GameStatus.Finished && GameStatus.WinningPlayerId == -1)
        {
            MyWinnerSprite.SetActive(true);
            OtherWinnerSprite.SetActive(true);
            MyRoundContainer.SetActive(false);
            OtherRoundContainer.SetActive(false);
        }
        else if (GameStatus.Finished && GameStatus.WinningPlayerId == -2)
        {
            // For a winner id of -2, the opponent side wins when the player has no score entry or
            // declined the invitation; otherwise the player's side wins.
            if (myScore == null || myScore.InvitationStatus == InvitationStatusEnum.DECLINED)
            {
                OtherWinnerSprite.SetActive(true);
                MyWinnerSprite.SetActive(false);
                OtherRoundContainer.SetActive(false);
            }
            else
            {
                OtherWinnerSprite.SetActive(false);
                MyWinnerSprite.SetActive(true);
                MyRoundContainer.SetActive(false);
            }
        }
        else if (GameStatus.Finished && GameStatus.WinningPlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
        {
            // Any other finished game gives the winner sprite to the side matching WinningPlayerId
            // and hides that side's round counter.
            MyWinnerSprite.SetActive(true);
            MyRoundContainer.SetActive(false);
        }
        else if (GameStatus.Finished)
        {
            OtherWinnerSprite.SetActive(true);
            OtherRoundContainer.SetActive(false);
        }
        // The coroutine runs up to its first yield at once, so the cells exist before this method
        // returns.
        StartCoroutine(LoadChatIntoList());
        // The achievement and result sound fire only while the server reports the result as
        // unread. The player's id counts as a win, any other positive id as a loss, and every
        // other id, such as -1 or -2, goes to TieGame.
        if (GameStatus.Finished && !GameStatus.GameOverStatusRead)
        {
            LoadingData = true;
            StartCoroutine(WebServices.Game.MarkGameOverAsRead(GameStatus.GameId, MarkGameOverAsReadCallback));
            if (GameStatus.WinningPlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
            {
                AchievementManagerClient.Instance().WinGame(GameStatus);
                AudioUtils.PlaySFXSound(AudioUtils.SoundType.WIN);
            }
            else if (GameStatus.WinningPlayerId > 0)
            {
                AchievementManagerClient.Instance().LoseGame(GameStatus);
                AudioUtils.PlaySFXSound(AudioUtils.SoundType.LOSE);
            }
            else
            {
                AchievementManagerClient.Instance().TieGame(GameStatus);
                AudioUtils.PlaySFXSound(AudioUtils.SoundType.LOSE);
            }
        }
    }

    public void LoadGames()
    {
        // Skips a new fetch while the flag is set by a pending fetch or read call.
        if (LoadingData)
        {
            return;
        }
        LoadingData = true;
        StartCoroutine(WebServices.Game.GetGameStatus(GameStatus.GameId, GameStatusCallback));
    }

    /// <summary>
    /// Only turn, winner and last turn time are compared, so a status that differs only in its chat
    /// is not applied.
    /// </summary>
    private bool GameStatusDifferent(WebGameStatus newGameStatus)
    {
        if (newGameStatus.PlayerTurn != GameStatus.PlayerTurn)
        {
            return true;
        }
        if (newGameStatus.WinningPlayerId != GameStatus.WinningPlayerId)
        {
            return true;
        }
        if (newGameStatus.LastTurnTime != GameStatus.LastTurnTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// On error the old status stays and the flag is cleared, so LoadGames can try again.
    /// </summary>
    private void GameStatusCallback(WebWrapper<WebGameStatus> response, object requestObject, Exception ex)
    {
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg) == true)
        {
            LoggingUtils.Log("Unable to mark messages as read.");
            LoadingData = false;
            return;
        }
        // Cleared before LoadDetails, which sets it again for the read calls it starts.
        LoadingData = false;
        if (GameStatusDifferent(response.ResponseObject))
        {
            // Replacing the status and rerunning LoadDetails rebuilds the labels and the chat, and
            // may start the read calls again.
            GameStatus = response.ResponseObject;
            MenuGameList.sSelectedGame = GameStatus;
            LoadDetails();
        }
    }

    /// <summary>
    /// Object.Destroy removes the children at the end of the frame, so the old cells stay under the
    /// table until then.
    /// </summary>
    private void CleanChat()
    {
        if (ChatIsClean)
        {
            ChatIsClean = false;
            return;
        }
        foreach (Transform child in Table.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    private IEnumerator LoadChatIntoList()
    {
        CleanChat();
        // Sort the chat messages!
        GameStatus.ChatMessages.Sort(new ChatSorter());
        // The sort above reorders GameStatus.ChatMessages in place, so the stored list keeps
        // ChatSorter's order afterwards.
        for (int i = 0; i < GameStatus.ChatMessages.Count; i++)
        {
            WebChat chat = GameStatus.ChatMessages[i];
            // Each name is the index padded to four digits, such as 0007 for i = 7, so text order
            // matches list order up to 9999.
            CellChat.AttachToGrid(Table, ScrollViewChat, listCellSelfPrefab,
                listCellOpponentPrefab, chat, string.Format("{0:0000}", i));
        }
        // Destroyed cells from CleanChat are gone by the end of the frame, so Reposition lays out
        // only the new cells.
        yield return new WaitForEndOfFrame();
        // Repositio the table so that the UIDragScrollView will be able to correctly
        // grab the children and the height of grid!
        Table.GetComponent<UITable>().Reposition();
        yield return new WaitForEndOfFrame();
        // The collider is added a frame after Reposition, once the new layout is in place.
        NGUITools.AddWidgetCollider(ScrollViewChat.gameObject);
    }

    /// <summary>
    /// Both read callbacks clear LoadingData whether or not the call failed; a failure is only
    /// logged.
    /// </summary>
    private void MarkAsReadCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg) == true)
        {
            LoggingUtils.Log("Unable to mark messages as read.");
            LoadingData = false;
            return;
        }
        LoadingData = false;
    }

    private void MarkGameOverAsReadCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg) == true)
        {
            LoggingUtils.Log("Unable to mark game over as read.");
            LoadingData = false;
            return;
        }
        LoadingData = false;
    }

    private void SetButtonText(UIButton button, string text)
    {
        button.GetComponentInChildren<UILabel>().text = text;
    }

    /// <summary>
    /// Does nothing while the game is unfinished and it is the opponent's turn. A game without a
    /// SceneId goes to level selection first; otherwise the normal game loads with this status.
    /// </summary>
    public void ButtonPositivePressed()
    {
        if (GameStatus.Finished)
        {
            WebCreateGameRematchRequest req = new WebCreateGameRematchRequest
            {
                GameId = GameStatus.GameId,
                RematchButton = true
            };
            CreateGameHelper.CreateGame(req);
        }
        else if (GameStatus.PlayerTurn == Player.CurrentPlayer.CurrentPlayer.PlayerId)
        {
            if (GameStatus.SceneId == null)
            {
                WebUpdateLevelForGameRequest req = new WebUpdateLevelForGameRequest
                {
                    GameId = GameStatus.GameId,
                };
                CreateGameHelper.SelectLevel(req);
            }
            else
            {
                GameplayLoader.LoadGame(Level.GameModeType.NORMAL, GameStatus);
            }
        }
    }

    public void ButtonNegativePressed()
    {
        SceneStack.PopScene();
    }

    public void OnChatSubmit()
    {
        // StripSymbols removes NGUI markup, so input made only of symbols ends up empty and is not
        // sent.
        string stripped = NGUIText.StripSymbols(ChatInput.value);
        LoggingUtils.Log("Sending: " + stripped);
        if (!string.IsNullOrEmpty(stripped))
        {
            SendChatMessage(stripped);
        }
    }

    private void SendChatMessage(string msg)
    {
        WebSendChatRequest req = new WebSendChatRequest
        {
            GameId = GameStatus.GameId,
            Message = msg
        };
        // This does not set LoadingData, so a status fetch can run while the message is in flight.
        StartCoroutine(WebServices.Game.SendChatMessage(req, SendMessageCallback));
    }

    private void SendMessageCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string errorHandlingMessage;
        // A response without an error but with Success false also counts as failure. Retry calls
        // OnChatSubmit, which sends whatever the input holds at that moment.
        if (response.ResponseHasError(ex, out errorHandlingMessage) || !(response.ResponseObject.Success))
        {
            LoggingUtils.Log("Error sending chat message");
            DialogError.Instance.ShowMessageWithCancelRetry(errorHandlingMessage ?? ConstantText.DIALOG_ERROR_NETWORK, () => { OnChatSubmit(); });
            return;
        }
        // The request object handed back is the WebSendChatRequest built in SendChatMessage, so
        // the added line uses the sent text even if the input has changed since.
        WebSendChatRequest sent = (WebSendChatRequest)requestObject;
        AchievementManagerClient.Instance().SendChat();
        // Copies the list and appends a local entry stamped now and marked read. The copy replaces
        // GameStatus.ChatMessages, which is shared with MenuGameList.sSelectedGame.
        var currentChat = new List<WebChat>();
        for (int i = 0; i < GameStatus.ChatMessages.Count; i++)
        {
            var chat = GameStatus.ChatMessages[i];
            currentChat.Add(chat);
        }
        currentChat.Add(new WebChat
        {
            DisplayName = Player.CurrentPlayer.CurrentPlayer.DisplayName,
            GameId = GameStatus.GameId,
            Message = sent.Message,
            MessageRead = true,
            PlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId,
            Timestamp = DateTimeOffset.Now
        });
        GameStatus.ChatMessages = currentChat;
        // Clear the text box and prepare for more, unless the player has typed on since.
        if (NGUIText.StripSymbols(ChatInput.value) == sent.Message)
        {
            ChatInput.value = string.Empty;
            ChatInput.isSelected = false;
        }
        // The rebuild sorts again, so the new line lands wherever ChatSorter places it.
        StartCoroutine(LoadChatIntoList());
        LoggingUtils.Log("Sent chat message");
    }

    void OnDestroy()
    {
        TextureLoader.Cleanup();
    }
}
