/*
 * Reports a UI button press on each OnClick message, with the target written as scene name, dash,
 * object name.
 */
using UnityEngine;

public class EventTriggerAnalytics : MonoBehaviour
{
    void OnClick()
    {
        string sceneName = Application.loadedLevelName;
        string gameObjectName = this.name;
        Analytics.RegisterEvent(Analytics.CategoryType.UI_ACTION, Analytics.ActionType.BUTTON_PRESS, string.Format("{0} - {1}", sceneName, gameObjectName));
    }
}
