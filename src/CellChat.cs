/*
 * Builds one chat row under a grid. It creates the self or opponent prefab as a child of the grid,
 * sizes the row to the scroll panel, and fills in its message and relative-time labels.
 */
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Utilities;
using UnityEngine;

public class CellChat : MonoBehaviour
{
    public UILabel Message;

    public UILabel TimeSinceMessage;

    public static CellChat AttachToGrid(GameObject listGridRoot, UIPanel listScrollRoot, GameObject cellChatSelf, GameObject cellChatOpponent, WebChat chat, string cellName)
    {
        GameObject cellObject;
        // A row whose author id equals the signed-in player's id uses the self prefab; every other
        // row uses the opponent prefab.
        if (chat.PlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
        {
            cellObject = NGUITools.AddChild(listGridRoot, cellChatSelf);
        }
        else
        {
            cellObject = NGUITools.AddChild(listGridRoot, cellChatOpponent);
        }
        cellObject.name = cellName;
        // Set the cell to be just just within the scroll panel boundaries
        cellObject.GetComponent<UIWidget>().width = (int)listScrollRoot.width;
        // Both prefabs must carry a CellChat with its labels assigned, since the new cell is read
        // straight from the instance.
        CellChat newCell = cellObject.GetComponent<CellChat>();
        newCell.Message.text = chat.Message;
        newCell.TimeSinceMessage.text = DateTimeExtension.TimeRelativeToNow(chat.Timestamp);
        return newCell;
    }
}
