/*
 * Base for tutorial step overlays. While enabled, a step pauses the game and listens for tutorial
 * events. Disabling restores the time scale saved at enable and unregisters. ContinuePressed
 * reports STEP_CONTINUED_PRESSED to TutorialScript before hiding the step. The A4 and B3
 * subclasses hide themselves on one specific event.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour, ITutorialState
{
    private float previousTimeScale;

    protected void OnEnable()
    {
        Level.getInstance().AddTutorialListener(this);
        // The scale is saved before pausing, so disabling returns to it even if it changed in the
        // meantime.
        previousTimeScale = Time.timeScale;
        TimeUtils.AdjustTimeScale(0.0f);
    }

    protected void OnDisable()
    {
        TimeUtils.AdjustTimeScale(previousTimeScale);
        Level.getInstance().RemoveTutorialListener(this);
    }

    public void ContinuePressed()
    {
        TutorialScript.Instance.EventTriggered(TutorialEventEnum.STEP_CONTINUED_PRESSED);
        gameObject.SetActive(false);
    }

    public virtual void EventTriggered(TutorialEventEnum tutEvent)
    {

    }

    public virtual void ThrowFailed(Level.FailReason reason, string description)
    { }
}

public class TutorialStepA4: TutorialStep
{
    public override void EventTriggered(TutorialEventEnum tutEvent)
    {
        if (tutEvent == TutorialEventEnum.BALL_CAUGHT)
            gameObject.SetActive(false);
    }
}

public class TutorialStepB3 : TutorialStep
{
    public override void EventTriggered(TutorialEventEnum tutEvent)
    {
        if (tutEvent == TutorialEventEnum.THROW_ABOUT_TO_BEGIN)
            gameObject.SetActive(false);
    }
}
