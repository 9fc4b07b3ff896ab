/*
 * Base for menu scenes: registers each scene load with analytics and maps the Escape key to
 * closing the top dialog or going back.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    protected virtual void Start()
    {
        Analytics.RegisterSceneLoad();
    }

    protected virtual bool HandleEscape() {
        return false;
    }

    protected virtual void Update()
    {

        // Escape closes the first open dialog in this order. If none is open, the subclass gets a
        // chance through HandleEscape, and only after that is the scene popped.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogError.Instance.Showing)
            {
                DialogError.Instance.ManualDismissDialog();
                return;
            }

            if (DialogNewGameScript.Instance.Showing)
            {
                DialogNewGameScript.Instance.ManualDismissDialog();
                return;
            }

            if (DialogInsufficientFunds.Instance.Showing)
            {
                DialogInsufficientFunds.Instance.NegativeActionPressed();
                return;
            }

            if (DialogConfirm.Instance.Showing)
            {
                DialogConfirm.Instance.NegativeActionPressed();
                return;
            }

            if (HandleEscape())
                return; // Found a special case return

            // Default, Pop the scene
            SceneStack.PopScene();
        }
    }

}
