using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using UnityEngine;

/// <summary>
/// Class defining a finished game in the list of games
/// </summary>
public class CellGameOver : MonoBehaviour
{
	public WebGameStatus GameStatus;

	[SerializeField]
	private UILabel OpponentNameLabel;

	[SerializeField]
	private UILabel SelfRoundLabel;

	[SerializeField]
	private UILabel OpponentRoundLabel;

	[SerializeField]
	private UILabel TimeLastPlayedLabel;

	public static CellGameOver AttachToGrid(GameObject listGridRoot, UIScrollView listScrollRoot, GameObject listItemPrefab, WebGameStatus gameStatus, string cellName, MonoBehaviour behav)
	{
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

		cell.GetComponent<UIDragScrollView>().scrollView = listScrollRoot;

		CellGameOver cellItem = cell.GetComponent<CellGameOver>();
		cellItem.GameStatus = gameStatus;

		// Progress is shown as at most 10, as in the active games.
		var oppScore = gameStatus.GetOpponentScore();
		var mySelfScore = gameStatus.GetMyScore();
		cellItem.OpponentNameLabel.text = oppScore != null ? oppScore.DisplayName : "???";
		cellItem.OpponentRoundLabel.text = oppScore != null ? System.Math.Min(oppScore.PlayerProgress, 10).ToString() : "?";
		cellItem.SelfRoundLabel.text = mySelfScore != null ? System.Math.Min(mySelfScore.PlayerProgress, 10).ToString() : "?";
		cellItem.TimeLastPlayedLabel.text = gameStatus.LastTurnTime.TimeRelativeToNow();

		return cellItem;
	}

	/// <summary>
	/// Cell button pressed: the game summary of this game opens
	/// </summary>
	private void OnClick()
	{
		MenuGameList.sSelectedGame = GameStatus;
		SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true);
	}
}
