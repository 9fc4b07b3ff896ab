using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Logging;
using UnityEngine;
using System;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Invitations;

/// <summary>
/// Class defining an active game in the list of all active games
/// </summary>
public class CellGameActive : MonoBehaviour
{
	//Game statuses and Jack image
	public WebGameStatus GameStatus;

	[SerializeField]
	private UILabel OpponentNameLabel;

	[SerializeField]
	private GameObject OpponentJackMesh;

	[SerializeField]
	private GameObject SelfRound;

	[SerializeField]
	private GameObject OpponentRound;
	
	[SerializeField]
	private GameObject VsIcon;
	
	[SerializeField]
	private GameObject NudgeButton;

	[SerializeField]
	private UILabel ChatNumberLabel;

	[SerializeField]
	private GameObject ChatBubble;
	
	[SerializeField]
	private UILabel TimeLastPlayedLabel;

	[HideInInspector]
	public Action InvitationAcceptedAction;

	[HideInInspector]
	public Action InvitationDeclinedAction;

	[HideInInspector]
	public bool IsInvitation = false;

	[HideInInspector]
	public MonoBehaviour behav;


	public void SetSelfInfo (WebPlayerGameScore selfStatus)
	{
		// Progress is shown as at most 10.
		if (selfStatus.PlayerProgress > 10) {
			SelfRound.GetComponent<UILabel>().text = "10";
		}
		else {
			SelfRound.GetComponent<UILabel>().text = selfStatus.PlayerProgress.ToString();
		}

		// if we are pending
		if (selfStatus.InvitationStatus == InvitationStatusEnum.PENDING) {
			OpponentRound.GetComponent<UILabel>().text = "?";
		}
	}

	public void SetOpponentInfo (WebPlayerGameScore opponentStatus)
	{
		if (opponentStatus != null) {
			OpponentJackMesh.gameObject.SetActive(true);
			OpponentNameLabel.text = opponentStatus.DisplayName;
			
			if (opponentStatus.InvitationStatus == InvitationStatusEnum.PENDING) {
				OpponentRound.GetComponent<UILabel>().text = "?";

			} else if (opponentStatus.PlayerProgress > 10) {
				OpponentRound.GetComponent<UILabel>().text = "10";

			} else {
				OpponentRound.GetComponent<UILabel>().text = opponentStatus.PlayerProgress.ToString();
			}

			// The texture coroutine runs on the supplied behaviour, not on this cell.
			behav.StartCoroutine(TextureLoader.LoadTextureIntoObject(this, opponentStatus.SelectedJackTexture, OpponentJackMesh.gameObject, true));
		}
		else {
			OpponentNameLabel.text = "???";
			OpponentRound.GetComponent<UILabel>().text = "?";

			OpponentJackMesh.gameObject.SetActive(true);
			behav.StartCoroutine(TextureLoader.LoadTextureIntoObject(this, Player.CurrentPlayer.CustomizationChoices.SelectedJack.TextureName, OpponentJackMesh.gameObject, true));
		}
	}

	public void SetUnreadChat (int chatMessages)
	{
		//if chat messages is set, picture is shown
		if (chatMessages == 0) {
			ChatBubble.SetActive(false);
		}
		else {
			ChatBubble.SetActive(true);
			ChatNumberLabel.text = chatMessages.ToString();
		}
	}

	public void SetNudge (bool canNudge)
	{
		//if YOU have just accepted the invitation, or if you otherwise can't nudge, enable standard UI
		if (IsInvitation || !canNudge) {
			SelfRound.SetActive(true);
			VsIcon.SetActive(true);
			OpponentRound.SetActive(true);
			NudgeButton.SetActive(false);
			
		}

		//else if nudging is enabled, show awaiting button
		else {
			LoggingUtils.Log("Invitation: "+IsInvitation+", canNudge: "+canNudge);
			SelfRound.SetActive(false);
			VsIcon.SetActive(false);
			OpponentRound.SetActive(false);
			NudgeButton.SetActive(true);
		}       
	}

	public void SetLastActivityTime (DateTimeOffset lastActivityTime)
	{
		TimeLastPlayedLabel.text = lastActivityTime.TimeRelativeToNow();
	}
	
	/// <summary>
	/// Nudge Send Button Pressed
	/// </summary>
	public void ActionButtonPressed ()
	{
		var gameStatusRequest = new WebSendNudgeRequest
		{ 
			GameId = GameStatus.GameId
		};
		StartCoroutine(WebServices.Game.SendNudge(gameStatusRequest, NudgeCallback));
	}

	//checks Webservice call
	private void NudgeCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
	{
		string errorMessage;
		
		// A transport error and a reply with Success false are both failures; retry sends the
		// nudge again.
		if (WebErrorHandler.ResponseHasError(response, ex, out errorMessage) || !response.ResponseObject.Success)
		{
			DialogError.Instance.ShowMessageWithCancelRetry(
				errorMessage ?? ConstantText.DIALOG_ERROR_NETWORK, 
				() => ActionButtonPressed(),
				null);
			return;
		}
		
		//callback SHOULD have confirmed the Nudge was sent.
		//Change UI
		SetNudge(false);
		// Recording this on the status keeps the nudge button hidden if the cell is built again
		// from it.
		GameStatus.CanSendNudge = false;
		LoggingUtils.Log("Nudge sent");
	}

    /// <summary>
    /// Cell button pressed, tells dialog what to do under certain circumstances state info is then updated from click being pressed
    /// </summary>
    private void OnClick()
    {
        // The selection is stored before branching so later screens read this game.
        MenuGameList.sSelectedGame = GameStatus;
        
		if (IsInvitation) {
			LoggingUtils.Log("Awaiting invitation choice");
			var opponentScore = GameStatus.GetOpponentScore();
			// An invitation with no opponent score opens no dialog.
			if (opponentScore == null) return;
			DialogNewGameScript.Instance.ShowInvite(string.Format(ConstantText.InvitationMessage, opponentScore.DisplayName), InvitationAcceptedAction,InvitationDeclinedAction);
		} else {
			// With no scene id the level is still to be chosen; otherwise the game summary opens.
			if (GameStatus.SceneId == null) {
				var request = new WebUpdateLevelForGameRequest { GameId = GameStatus.GameId };
				CreateGameHelper.SelectLevel(request);
			} else {
				SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true);
			}
		}        
	}

	public static CellGameActive AttachToGrid(GameObject listGridRoot, UIScrollView listScrollRoot, GameObject listItemPrefab, Action InvitationAccepted
	    ,Action InvitationDeclined, WebGameStatus gameStatus, string cellName, bool lastInList, MonoBehaviour behav) {

		// Create a new copy of the list item object prefab
		GameObject cell = NGUITools.AddChild(listGridRoot, listItemPrefab);
		
		// Name it
		cell.name = cellName;
		UIWidget cellWidget = cell.GetComponent<UIWidget>();
		cellWidget.leftAnchor.target   = listScrollRoot.transform;
		cellWidget.leftAnchor.absolute = 0;
		cellWidget.rightAnchor.target  = listScrollRoot.transform;
		cellWidget.rightAnchor.absolute = 0;
		cellWidget.topAnchor.target    = null;
		cellWidget.bottomAnchor.target = null;
		
		// We'll need to explicitly get the component on this new cell item
		CellGameActive cellItem = cell.GetComponent<CellGameActive>();
		
		cellItem.behav = behav;

		// Give the new cell its Game Status
		cellItem.GameStatus = gameStatus;

		cellItem.InvitationAcceptedAction = InvitationAccepted;
		cellItem.InvitationDeclinedAction = InvitationDeclined;
		
		// Notify the Nudge scroll component that we are its scrollview component.
		cell.GetComponent<UIDragScrollView>().scrollView = listScrollRoot;
			
		var oppScore = gameStatus.GetOpponentScore();
		var mySelfScore = gameStatus.GetMyScore();
		
		if (oppScore != null) {
			cellItem.SetOpponentInfo(oppScore);
		} else {
			cellItem.SetOpponentInfo(null);
		}

		// IsInvitation must be set before SetNudge, which reads it.
		if (mySelfScore.InvitationStatus == InvitationStatusEnum.PENDING) {
			cellItem.IsInvitation = true;
		}

		cellItem.SetSelfInfo(mySelfScore);
		cellItem.SetNudge(gameStatus.CanSendNudge);
		cellItem.SetUnreadChat(gameStatus.GetNewMessageCount());

		// sets 10 in UI if opponent got 11
		if (gameStatus.Finished && !gameStatus.GameOverStatusRead && oppScore != null && oppScore.PlayerProgress > 10) {
			cellItem.OpponentRound.GetComponent<UILabel>().text = "10";
		}
		
		cellItem.SetLastActivityTime(gameStatus.LastTurnTime);
		
		return cellItem;
	}
}
