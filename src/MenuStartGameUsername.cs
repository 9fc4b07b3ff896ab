/*
 * Starts a game against players typed as a comma-separated list of display names.
 * CreateGameClicked refuses the player's own name, trims each name, stores them as invited players
 * and asks the server whether the names exist. CheckUsernameCallback then either creates the game
 * from that stored list or shows an error.
 */
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.Player;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuStartGameUsername : Menu
{
    #region Editor Properties
    [SerializeField]
    UIInput UsernameInput;
    #endregion

    #region Properties
    List<WebPlayer> invitedPlayersList;
    #endregion
    #region Button Methods
    public void CreateGameClicked()
    {
        // Compares each trimmed name of the list, so the player's own name anywhere in it is refused.
        if (Array.Exists(UsernameInput.value.Split(','), name => name.Trim().Equals(Player.CurrentPlayer.CurrentPlayer.DisplayName)))
        {
            DialogError.Instance.ShowMessageWithOK("You can't start a game with yourself. Please enter someone else's username or choose practice mode.", null);
            return;
        }
        // The list is kept in a field because the callback builds the create-game request from it;
        // another click before the reply replaces it.
        invitedPlayersList = new List<WebPlayer>();
        // For the input "x , y" the names become "x" and "y"; an empty input still gives one empty
        // name.
        var names = UsernameInput.value.Split(',');

        for (var i = 0; i < names.Length; i++)
        {
            names[i] = names[i].Trim();
            invitedPlayersList.Add(new WebPlayer { DisplayName = names[i] });
        }

        var checkNamesReq = new WebCheckDisplayNamesRequest
        {
            DisplayNames = names
        };
        StartCoroutine(WebServices.User.CheckMultipleDisplayNamesExistance(checkNamesReq, CheckUsernameCallback));
    }
    #endregion
    private void CheckUsernameCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<Storm.Jacks.Common.Entities.Webservices.WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string errorMessage;
        if (WebErrorHandler.ResponseHasError(response, ex, out errorMessage))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errorMessage ?? ConstantText.DIALOG_ERROR_NETWORK, null);
        }
        else
        {
            // On a false Success no game is created, and the dialog quotes the whole raw input
            // rather than a single name.
            if (!response.ResponseObject.Success)
            {
                Storm.Jacks.Logging.LoggingUtils.Log("Display name doesn't exist.");
                DialogError.Instance.ShowMessageWithOK(string.Format("Are you sure? {0} was not found.", UsernameInput.value), null);
            }
            else
            {
                var webCreateGameRequest = new WebCreateGameRequest
                {
                    MaxRounds = Constants.GAME_MAX_ROUNDS,
                    InvitedPlayers = invitedPlayersList
                };
                CreateGameHelper.CreateGame(webCreateGameRequest);
            }
        }

    }
}
