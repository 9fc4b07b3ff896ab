/*
 * Retry overlay that shows a failed throw's text; exiting marks the tutorial completed and pops
 * the scene stack to its first scene.
 */
using UnityEngine;

public class TutorialStepC1B : TutorialStep
{
    [SerializeField]
    private UILabel TextDescription;

    public void ShowWithError(Level.FailReason reason, string description)
    {
        TextDescription.text = description + " Let's try that again.";
        gameObject.SetActive(true);
    }

    public void ExitTutorial()
    {
        SettingsHelper.TutorialCompleted = true;
        SceneStack.PopToFirst(true);
    }
}
