/*
 * Cell for a repeatable achievement that can swap in a replacement with a two-stage animation and
 * can be skipped for coins. CompleteAchievement and SkipAchievement record the outgoing
 * achievement, the incoming one and a finish callback, show the outgoing one and start the out
 * tweens. PlayAchievementCompletedIn then shows the incoming one with the in tween, and
 * AnimationCompleted fires the stored callback. A skip runs SkipPressed, a confirm dialog, the web
 * request in SkipConfirmPressed and SkipCallback, which merges the server's list with local
 * progress before starting the swap.
 */
using System;
using System.Collections;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Logging;
using UnityEngine;

public class CellAchievementRepeatable : CellAchievement
{
    //the animation for a completed dialog will require two animations to be played (hide old achievement and show new one)
    //to get around this, Unity requires that they're given tween groups
    const int TWEEN_OUT = 1;
    const int TWEEN_IN = 2;

    [SerializeField]
    private GameObject ContainerCheckmark;
    [SerializeField]
    float CompletionAudioDelay;

    [SerializeField]
    GameObject SkipButton;
    [SerializeField]
    GameObject ContainerProgress;

    /// <summary>
    /// These hold the outgoing achievement, the incoming one and the callback for the current swap;
    /// each new swap overwrites all three.
    /// </summary>
    WebAchievement AnimationFirst;
    WebAchievement AnimationSecond;
    Action AnimationFinishCallback;

    public void PlayAchievementCompletedOut()
    {
        // Only the first TweenPosition in group TWEEN_OUT plays. It and the checkmark's scale
        // tween are rewound first so a repeated swap starts from the beginning, and the checkmark
        // is made visible before they play.
        var components = GetComponents<TweenPosition>();
        var componentScale = ContainerCheckmark.GetComponent<TweenScale>();
        for (int a = 0; a < components.Length; a++)
        {
            var currentComponent = components[a];
            if (currentComponent.tweenGroup == TWEEN_OUT)
            {
                componentScale.ResetToBeginning();
                currentComponent.ResetToBeginning();
                ContainerCheckmark.SetActive(true);
                componentScale.PlayForward();
                currentComponent.PlayForward();
                break;
            }
        }
    }

    IEnumerator PlayAudioDelayed()
    {
        // The delay is the serialized CompletionAudioDelay in seconds. WaitForSeconds uses scaled
        // time, so a time scale of zero holds the sound back.
        yield return new WaitForSeconds(CompletionAudioDelay);
        AudioUtils.PlaySFXSound(AudioUtils.SoundType.ACHIEVEMENT_COMPLETION);
    }

    public void PlaySoundCompletion()
    {
        StartCoroutine(PlayAudioDelayed());
    }

    public void PlayAchievementCompletedIn()
    {
        // Switches to the incoming achievement: it hides the progress container and checkmark,
        // shows the skip button, then plays the first TWEEN_IN position tween from its start.
        ContainerProgress.SetActive(false);
        SkipButton.SetActive(true);
        SetAchievement(AnimationSecond);
        ContainerCheckmark.SetActive(false);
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

    public void AnimationCompleted()
    {
        // This does nothing when no callback was given, which is the case for the swap started by
        // SkipCallback.
        if (AnimationFinishCallback != null)
        {
            AnimationFinishCallback();
        }
    }

    public void CompleteAchievement(AchievementSwitch achievementSwitch, Action finishCallback)
    {
        AnimationFirst = achievementSwitch.first;
        AnimationSecond = achievementSwitch.second;
        AnimationFinishCallback = finishCallback;
        SetAchievement(AnimationFirst);
        PlayAchievementCompletedOut();

        // During a completion the progress stays visible and the skip button is hidden while the
        // old achievement leaves; a skip hides both.
        ContainerProgress.SetActive(true);
        SkipButton.SetActive(false);
    }

    public void SkipAchievement(AchievementSwitch achievementSwitch, Action finishCallback)
    {
        AnimationFirst = achievementSwitch.first;
        AnimationSecond = achievementSwitch.second;
        AnimationFinishCallback = finishCallback;
        SetAchievement(AnimationFirst);
        PlayAchievementCompletedOut();

        ContainerProgress.SetActive(false);
        SkipButton.SetActive(false);

        // Unlike a completion, a skip also removes the outgoing achievement from the achievement
        // manager.
        Storm.Jacks.Achievement.AchievementManagerClient.Instance().RemoveAchievement(achievementSwitch.first);
    }

    public void SkipPressed()
    {
        // The skip price is fixed at 50 coins here, in SkipConfirmPressed and in SkipCallback. A
        // balance below 50 shows the insufficient-funds dialog with SkipPressed passed as its
        // callback.
        if (50 > Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance)
        {
            DialogInsufficientFunds.Instance.ShowMessageWithPrice(50, null, SkipPressed);
        }
        else
        {
            DialogConfirm.Instance.ShowMessageWithCancelConfirm(string.Format("Can't hack it?  It'll cost you {0} coins to skip.",
                                                                                 50L.ToCommaString()), SkipConfirmPressed);
        }
    }

    private void SkipConfirmPressed()
    {
        var achievementRequest = new WebSkipAchievementRequest
                                     {
                                         PlayerAchievementId = Achievement.PlayerAchievementId,
                                         SkipCost = 50
                                     };
        // The request runs as a coroutine on this cell, and SkipCallback receives the response.
        StartCoroutine(WebServices.Achievement.SkipAchievement(achievementRequest, SkipCallback));
    }

    public void SkipCallback(WebWrapper<System.Collections.Generic.List<WebAchievement>> response, object requestObject, Exception ex)
    {
        string errorMessage;
        // On error nothing is charged or changed locally. The dialog falls back to a generic
        // network message and offers SkipPressed again as its retry action.
        if (WebErrorHandler.ResponseHasError(response, ex, out errorMessage))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errorMessage ?? ConstantText.DIALOG_ERROR_NETWORK,
                                                            retryPressedAction: SkipPressed);
            return;
        }

        var skipAmount = 50;
        // The 50 coins are reported as spent only after the server returned no error.
        Storm.Jacks.Achievement.AchievementManagerClient.Instance().CoinsSpent(skipAmount);

        Analytics.RegisterEvent(Analytics.CategoryType.ACHIEVEMENTS, Analytics.ActionType.ACHIEVEMENT_SKIPPED, Achievement.AchievementId.ToString(), 0);

        var serverResponseAchievements = response.ResponseObject;
        // For each local repeatable, this copies Progress, Completed and AdditionalInfo onto the
        // server entry with the same PlayerAchievementId. Server entries with no local match keep
        // the server's values.
        for (int i = 0; i < Player.CurrentPlayer.PlayerRepeatables.Count; i++)
        {
            var currentPlayerAchievement = Player.CurrentPlayer.PlayerRepeatables[i];
            for (int j = 0; j < serverResponseAchievements.Count; j++)
            {
                var currentServerAchievement = serverResponseAchievements[j];
                if (currentServerAchievement.PlayerAchievementId == currentPlayerAchievement.PlayerAchievementId)
                {
                    currentServerAchievement.Progress = currentPlayerAchievement.Progress;
                    currentServerAchievement.Completed = currentPlayerAchievement.Completed;
                    currentServerAchievement.AdditionalInfo = currentPlayerAchievement.AdditionalInfo;
                    break;
                }
            }
        }
        // The merged server list replaces the player's repeatables before the manager is reset.
        Player.CurrentPlayer.PlayerRepeatables = serverResponseAchievements;


        Storm.Jacks.Achievement.AchievementManagerClient.Instance().ResetRepeatableAchievements();
        // The replacement is the last entry of PlayerActiveRepeatables after the reset, so that
        // list must not be empty here.
        var activeAchievements = new System.Collections.Generic.List<WebAchievement>(Player.CurrentPlayer.PlayerActiveRepeatables);
        var achievementSwitch = new AchievementSwitch
        {
            first = Achievement,
            second = activeAchievements[activeAchievements.Count - 1]
        };
        // The skip animation runs with no finish callback, and SkipAchievement also removes the
        // skipped achievement from the manager.
        SkipAchievement(achievementSwitch, null);

    }




}
