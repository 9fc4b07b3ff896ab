/*
 * Base list cell that shows one achievement's progress, title and coin reward on three serialized
 * NGUI labels. It also has a factory that builds such a cell under a grid. AttachToGrid picks the
 * completed or ongoing prefab by the achievement's Completed flag and stretches the new cell
 * across the scroll view's width. It then calls SetAchievement, which subclasses override to add
 * their own display.
 */
using System;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Logging;
using UnityEngine;

public class CellAchievement : MonoBehaviour
{
    [SerializeField]
    protected UILabel ProgressLabel;
    [SerializeField]
    protected UILabel TitleLabel;
    [SerializeField]
    protected UILabel RewardLabel;

    WebAchievement achievement;

    public WebAchievement Achievement
    {
        get { return achievement; }
    }

    public virtual void SetAchievement(WebAchievement webAchievement)
    {
        achievement = webAchievement;
        // A null achievement blanks the cell: progress reads 0/0 and title and reward are empty.
        if (webAchievement == null)
        {
            ProgressLabel.text = "0/0";
            TitleLabel.text = String.Empty;
            RewardLabel.text = String.Empty;
        }
        else
        {
            // Progress is rounded with Math.Round's default to-even rule, so 2.5 of 10 shows as
            // 2/10.
            ProgressLabel.text = Math.Round(Achievement.Progress) + "/" + Achievement.MaxProgress;
            TitleLabel.text = Achievement.Name;
            RewardLabel.text = Achievement.CoinValue.ToString();
        }
    }

    public static CellAchievement AttachToGrid(
        GameObject listGridRoot, 
        UIScrollView listScrollRoot,    
        GameObject cellAchievementComplete,
        GameObject cellAchievementOngoing,
        WebAchievement achievement,
        string cellName)
    {
        // Repeatable achievements get no grid cell, and null is returned in place of a cell.
        if (achievement.Repeatable)
        {
            LoggingUtils.Log("REPEATABLE!!!!");
            return null;
        }
        GameObject cell;
        if (achievement.Completed)
        {
            cell = NGUITools.AddChild(listGridRoot, cellAchievementComplete);
        }
        else
        {
            cell = NGUITools.AddChild(listGridRoot, cellAchievementOngoing);
        }

        cell.name = cellName;
        var cellWidget = cell.GetComponent<UIWidget>();
        // Left and right edges are anchored to the scroll view with zero offset, so the cell spans
        // its width. Top and bottom are unanchored, which leaves the vertical position to the
        // grid.
        cellWidget.leftAnchor.target = listScrollRoot.transform;
        cellWidget.leftAnchor.absolute = 0;
        cellWidget.rightAnchor.target = listScrollRoot.transform;
        cellWidget.rightAnchor.absolute = 0;
        cellWidget.topAnchor.target = null;
        cellWidget.bottomAnchor.target = null;

        var cellAchievement = cell.GetComponent<CellAchievement>();
        cellAchievement.SetAchievement(achievement);
        return cellAchievement;
    }
}
