/*
 * Chooses the game a play session will use and opens its scene. NORMAL mode uses an existing game;
 * other modes build a fresh game record with the current player as its sole invitor. The chosen
 * game goes into MenuGameList.sSelectedGame and the mode into Level.GameType. A scene is then
 * pushed, falling back to TORTUGA when the game has no scene id.
 */
using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Invitations;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;

public class GameplayLoader
{
	/// <summary>
	/// NORMAL needs an existing game; without one an error dialog is shown and nothing loads.
	/// </summary>
	public static void LoadGame(Level.GameModeType gameModeType, WebGameStatus existingGame = null){
		if (gameModeType == Level.GameModeType.NORMAL) {
			if (existingGame == null) {
				DialogError.Instance.ShowMessageWithOK ("Sorry we dropped the ball! Try again.", null);
				return;
			} else {
				// The passed-in game becomes the selected game, so its SceneId, when set, picks
				// the scene pushed at the end.
				MenuGameList.sSelectedGame = existingGame;
			}
		} else {
			WebPlayerGameScore creatingPlayerScore = new WebPlayerGameScore{
				DisplayName = Player.CurrentPlayer.CurrentPlayer.DisplayName,
				Email = Player.CurrentPlayer.CurrentPlayer.Email,
				FamePercentile = Player.CurrentPlayer.CurrentPlayer.FamePercentile,
				InvitationStatus = InvitationStatusEnum.INVITOR,
				PlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId,
				SelectedJackTexture = Player.CurrentPlayer.CurrentPlayer.SelectedJackTexture
			};

			// Only TUTORIAL and PRACTICE set PlayerProgress, to 4 and 1; any other non-NORMAL mode
			// keeps the default.
			if (gameModeType == Level.GameModeType.TUTORIAL) {
				creatingPlayerScore.PlayerProgress = 4;
			} else if (gameModeType == Level.GameModeType.PRACTICE) {
				creatingPlayerScore.PlayerProgress = 1;
			}

			// The new game has GameId 0, no turns or chat, and the creator already holding the
			// turn; LevelId is always PIRATE here.
			MenuGameList.sSelectedGame = new WebGameStatus{
				CanSendNudge = false,
				ChatMessages = new List<Storm.Jacks.Common.Entities.Webservices.Game.WebChat>(),
				CreateMethod = GameCreateMethod.USERNAME,
				CreatingPlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId,
				Finished = false,
				GameCreateTimestamp = DateTimeOffset.Now,
				GameId = 0,
				GameOverStatusRead = false,
				LastTurnTime = DateTimeOffset.Now,
				LevelId = LevelEnum.PIRATE,
				MaxPlayers = Constants.DEFAULT_PLAYER_COUNT,
				MaxRounds = Constants.GAME_MAX_ROUNDS,
				NegativeModifiers = 0,
				Players = new List<WebPlayerGameScore>{ creatingPlayerScore },
				PlayerTurn = Player.CurrentPlayer.CurrentPlayer.PlayerId,
				Turns = new List<Storm.Jacks.Common.Entities.Webservices.Game.WebTurn>(),
				WinningPlayerId = 0
			};
		}

		Level.GameType = gameModeType;

		// The game built above assigns no SceneId, so it is filled here unless it already has one;
		// an existing game that has a scene keeps it.
		if (!MenuGameList.sSelectedGame.SceneId.HasValue) {
			MenuGameList.sSelectedGame.SceneId = (int)Constants.SceneIdentifier.TORTUGA;
		}

		SceneStack.PushScene (MenuGameList.sSelectedGame.SceneId.Value, true, true);
	}
}
