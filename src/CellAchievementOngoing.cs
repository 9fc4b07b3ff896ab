/*
 * Ongoing-achievement cell that adds a percentage label and a fill bar on top of the base labels.
 */
using System;
using Storm.Jacks.Common.Achievement;
using UnityEngine;

public class CellAchievementOngoing : CellAchievement
{
    public UILabel Progress;
    public UISprite ProgressFiller;

    public override void SetAchievement(WebAchievement webAchievement)
    {
        base.SetAchievement(webAchievement);
        // This is the fraction of MaxProgress: 7 of 20 gives 0.35, shown as 35% with fill 0.35.
        // Flooring keeps 99.9% from reading 100%.
        var progressPercent = Achievement.Progress/Achievement.MaxProgress;
        var progressPercentAsInt = Math.Floor(progressPercent*100);
        Progress.text = progressPercentAsInt + "%";
        ProgressFiller.fillAmount = (float) progressPercent;

    }
}
