/*
 * Scene-picking menu that finishes whichever game request an earlier screen left in one of the
 * four static request fields. Each of the five button handlers records its level. The first press
 * sets SceneChosen and starts a coroutine that waits for the button's scale animation before
 * sending the request. Requests are tried in fixed priority: rematch, then by-username, then
 * random, then level update. On success the callback clears all four statics and moves to the game
 * summary; on failure it reopens SceneChosen and offers a retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Logging;

public class MenuSceneSelection : Menu
{
	private LevelEnum SelectedScene = LevelEnum.PIRATE;
	/// <summary>
	/// Latch so only the first pick sends a request. Later presses still overwrite SelectedScene,
	/// and the delayed coroutine reads the scene pressed last before it fires.
	/// </summary>
	private bool SceneChosen = false;
	
	[SerializeField] private UIButtonScale scaleScript;
	
    /// <summary>
    /// Static so the calling screen can fill one in before this menu is shown. They stay set until
    /// a successful response clears all four.
    /// </summary>
    public static WebCreateGameRequest createGameRequest;
    public static WebCreateGameRematchRequest createGameRematchRequest;
    public static WebCreateGameRandomRequest createGameRandomRequest;
    public static WebUpdateLevelForGameRequest updateLevelRequest;
	
	public void PirateSelected()
	{
		SelectedScene = LevelEnum.PIRATE;
		if (!SceneChosen)
		{
			SceneChosen = true;
			CreateGame ();
		}
	}
	
	public void MilitarySelected()
	{
		SelectedScene = LevelEnum.MILITARY;
		if (!SceneChosen)
		{
			SceneChosen = true;
			CreateGame ();
		}
	}
	
	public void VegasSelected()
	{
		SelectedScene = LevelEnum.VEGAS;
		if (!SceneChosen)
		{
			SceneChosen = true;
			CreateGame ();
		}
	}
	
	public void GoldRushSelected()
	{
		SelectedScene = LevelEnum.GOLD_RUSH;
		if (!SceneChosen)
		{
			SceneChosen = true;
			CreateGame();
		}
	}
	
	public void TableTopSelected()
	{
		SelectedScene = LevelEnum.COFFEE_TABLE;
		if (!SceneChosen)
		{
			SceneChosen = true;
			CreateGame();
		}
	}
	
	private void CreateGame()
	{
		StartCoroutine(CreateGameDelayed());
		
	}
	
	private IEnumerator CreateGameDelayed() {
		// Waiting for the press-scale tween's duration lets the button animation finish first. If
		// every request field is null, nothing is sent and SceneChosen stays true.
		yield return new WaitForSeconds(scaleScript.duration);
		
		if (createGameRematchRequest != null)
        {
            createGameRematchRequest.SelectedScene = SelectedScene;
            StartCoroutine(WebServices.Game.CreateGameRematch(createGameRematchRequest, CreateGameResponse));
        } 
        else if (createGameRequest != null)
        {
            createGameRequest.SelectedScene = SelectedScene;
            createGameRequest.CreateMethod = Storm.Jacks.Common.Entities.Game.GameCreateMethod.USERNAME;
            StartCoroutine(WebServices.Game.CreateGame(createGameRequest, CreateGameResponse));
        }
        else if (createGameRandomRequest != null)
        {
            createGameRandomRequest.SelectedScene = SelectedScene;
            StartCoroutine(WebServices.Game.CreateGameRandom(createGameRandomRequest, CreateGameResponse));
        }
        else if (updateLevelRequest != null)
        {
            updateLevelRequest.SelectedScene = SelectedScene;

            StartCoroutine(WebServices.Game.UpdateLevelForGame(updateLevelRequest, CreateGameResponse));
        }
	}
	
	/// <summary>
	/// On success, response.ResponseObject is the game's status. It is passed to achievements and
	/// becomes the selected game for the summary screen.
	/// </summary>
	private void CreateGameResponse(Storm.Jacks.Common.Entities.Webservice.WebWrapper<Storm.Jacks.Common.Entities.Webservice.Game.WebGameStatus> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            // Reopening the latch lets the user pick again if they cancel; Retry latches it again
            // and resends the scene already stored.
            SceneChosen = false;
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, () => { SceneChosen = true; CreateGame(); });
            return;
        }
        
        AchievementManagerClient.Instance().StartGame(response.ResponseObject);

        // Clear request objects so the scene doesn't auto create a new game again if coming back from game.
        createGameRequest = null;
        createGameRematchRequest = null;
        createGameRandomRequest = null;
        updateLevelRequest = null;

        MenuGameList.sSelectedGame = response.ResponseObject;
        // Returns the scene stack to its first scene, then pushes the game summary on top of it.
        SceneStack.PopToFirst(false);
        SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true, false);
    }
}
