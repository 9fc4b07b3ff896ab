/*
 * Builds one row of the recent-opponents list and lets that row start a rematch. AttachToGrid
 * creates the prefab under the grid and connects its drag-scroll to the shared scroll view. It
 * also fills in the opponent's name and stretches the row across the scroll view.
 * StartGameWithOpponent later turns the stored RecentPlayer's game id into a rematch request for
 * CreateGameHelper.
 */
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;

public class CellRecent : MonoBehaviour {

	public RecentWebPlayer RecentPlayer;
	public UILabel OpponentName;
	
	/// <summary>
	/// Relies on AttachToGrid having set RecentPlayer. Only the previous game's id is copied into
	/// the rematch request.
	/// </summary>
	public void StartGameWithOpponent()
    {
        WebCreateGameRematchRequest createGameRequest = new WebCreateGameRematchRequest();
        createGameRequest.GameId = RecentPlayer.GameId;

        CreateGameHelper.CreateGame(createGameRequest);
    }
	
	/// <summary>
	/// The prefab must carry CellRecent, UIDragScrollView and UIWidget components, because each is
	/// fetched with GetComponent and used straight away.
	/// </summary>
	public static CellRecent AttachToGrid(GameObject listGridRoot, UIScrollView listScrollRoot, GameObject listItemPrefab, string cell_name, RecentWebPlayer recentPlayer)
    {
        GameObject go = NGUITools.AddChild(listGridRoot, listItemPrefab);
		go.name = cell_name;
		
		CellRecent cell = go.GetComponent<CellRecent>();
		
		// Initialize.
		cell.RecentPlayer = recentPlayer;
		
		// Initialize Drag Scroll View.
		go.GetComponent<UIDragScrollView>().scrollView = listScrollRoot;
		
		// Initialize Label.
		cell.OpponentName.text = recentPlayer.DisplayName;
		
		// Unset Anchors.
		UIWidget go_widget = go.GetComponent<UIWidget>();
		
		// The left and right anchors follow the scroll view, so the row's width tracks it with a
		// 10-pixel inset on each side. Top and bottom are cleared so the row's vertical place
		// comes from the grid, not from anchoring.
		go_widget.leftAnchor.target = listScrollRoot.transform;
		go_widget.leftAnchor.absolute = 10; // pixel padding from left
		go_widget.rightAnchor.target = listScrollRoot.transform;
		go_widget.rightAnchor.absolute = -10; // pixel padding from right

		go_widget.topAnchor.target = null;
		go_widget.bottomAnchor.target = null;

		return cell;
    }
}
