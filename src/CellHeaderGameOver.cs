using UnityEngine;

/// <summary>
/// Class defining a section header in the list of games
/// </summary>
public class CellHeaderGameOver : MonoBehaviour
{
	public UILabel TitleLabel;

	public static CellHeaderGameOver AttachToGrid(GameObject listGridRoot, UIScrollView listScrollRoot, GameObject listItemPrefab, string title, string cellName)
	{
		// Create a new copy of the list item object prefab
		GameObject cell = NGUITools.AddChild(listGridRoot, listItemPrefab);

		// Name it
		cell.name = cellName;

		// The header stretches to the scroll view's width, as the other cells do.
		UIWidget cellWidget = cell.GetComponent<UIWidget>();
		cellWidget.leftAnchor.target   = listScrollRoot.transform;
		cellWidget.leftAnchor.absolute = 0;
		cellWidget.rightAnchor.target  = listScrollRoot.transform;
		cellWidget.rightAnchor.absolute = 0;
		cellWidget.topAnchor.target    = null;
		cellWidget.bottomAnchor.target = null;

		cell.GetComponent<UIDragScrollView>().scrollView = listScrollRoot;

		CellHeaderGameOver cellItem = cell.GetComponent<CellHeaderGameOver>();
		cellItem.TitleLabel.text = title;
		return cellItem;
	}
}
