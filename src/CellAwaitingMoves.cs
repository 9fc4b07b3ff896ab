using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Logging;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservice;

/// <summary>
/// Class defining a cell in the list of games awaiting moves
/// </summary>
public class CellAwaitingMoves : MonoBehaviour
{
	public UILabel TitleLabel;

	
	public static CellAwaitingMoves AttachToGrid(GameObject listGridRoot, UIScrollView listScrollRoot, GameObject listItemPrefab, string cellName)
	{
		// Create a new copy of the list item object prefab
		GameObject cell = NGUITools.AddChild(listGridRoot, listItemPrefab);
		
		// Name it
		cell.name = cellName;

		// Set the cell widget to fit in.
		UIWidget cellWidget = cell.GetComponent<UIWidget>();
		// The cell stretches to the scroll view's width with no inset; top and bottom are left
		// free so the grid sets the vertical position.
		cellWidget.leftAnchor.target   = listScrollRoot.transform;
		cellWidget.leftAnchor.absolute = 0;
		cellWidget.rightAnchor.target  = listScrollRoot.transform;
		cellWidget.rightAnchor.absolute = 0;
		cellWidget.topAnchor.target    = null;
		cellWidget.bottomAnchor.target = null;
		
		// Notify the Nudge scroll component that we are its scrollview component.
		cell.GetComponent<UIDragScrollView>().scrollView = listScrollRoot;
		
		return null;
	}
}
