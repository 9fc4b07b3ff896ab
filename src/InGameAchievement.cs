/*
 * In-game popup that announces earned achievements one at a time from a first-in, first-out queue.
 * EarnAchievement appends to the queue and starts the display only when the queue was empty.
 * AchievementFinished drops the shown entry and starts the next, so it must be called once for
 * each shown achievement. Each display sets the title and coin labels, plays the completion sound
 * and runs the in tween; PlayAchievementCompletedOut runs the out tween.
 */
using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Achievement;
using UnityEngine;

public class InGameAchievement : MonoBehaviour
{
    //the animation for a completed dialog will require two animations to be played (hide old achievement and show new one)
    //to get around this, Unity requires that they're given tween groups
    const int TWEEN_IN = 1;
    /// <summary>
    /// Group numbers here are 1 for in and 2 for out, the reverse of the numbers in
    /// CellAchievementRepeatable.
    /// </summary>
    const int TWEEN_OUT = 2;

    /// <summary>
    /// This is set in Start, so Instance is null until that runs, and a later instance overwrites
    /// it.
    /// </summary>
    private static InGameAchievement sInstance;
    public static InGameAchievement Instance
    {
        get
        {
            return sInstance;
        }
    }

    [SerializeField]
    UILabel TitleLabel;
    [SerializeField]
    UILabel RewardLabel;

    List<WebAchievement> EarnedAchievements = new List<WebAchievement>();
    void Start()
    {
        sInstance = this;
    }

    void StartAchievement()
    {
        // With an empty queue nothing is shown.
        if (EarnedAchievements.Count <= 0)
            return;

        var achievement = EarnedAchievements[0];
        SetAchievementDetails(achievement.Name, achievement.CoinValue.ToString());
        PlayAchievementCompletedIn();
    }

    public void EarnAchievement(WebAchievement achievement)
    {
        EarnedAchievements.Add(achievement);
        // A count of 1 means nothing was showing, so the display starts now; later entries wait
        // for AchievementFinished.
        if (EarnedAchievements.Count == 1)
            StartAchievement();
    }

    public void AchievementFinished()
    {
        // This throws on an empty queue, so it may only follow a shown achievement.
        EarnedAchievements.RemoveAt(0);
        StartAchievement();
    }

    public void SetAchievementDetails(string title, string reward)
    {
        TitleLabel.text = title;
        RewardLabel.text = reward;
    }

    public void PlayAchievementCompletedIn()
    {
        AudioUtils.PlaySFXSound(AudioUtils.SoundType.ACHIEVEMENT_COMPLETION);
        var components = GetComponents<TweenPosition>();
        for (int a = 0; a < components.Length; a++)
        {
            var currentComponent = components[a];
            if (currentComponent.tweenGroup == TWEEN_IN)
            {
                currentComponent.ResetToBeginning();
                currentComponent.PlayForward();
                break;
            }
        }
    }

    public void PlayAchievementCompletedOut()
    {
        var components = GetComponents<TweenPosition>();
        for (int a = 0; a < components.Length; a++)
        {
            var currentComponent = components[a];
            if (currentComponent.tweenGroup == TWEEN_OUT)
            {
                currentComponent.ResetToBeginning();
                currentComponent.PlayForward();
                break;
            }
        }
    }

}
