using UnityEngine;

/// <summary>
/// Base class for all dialogs
/// </summary>
/// <remarks>
/// All other dialogs will inherit from this. This handles the positive and negative button callbacks, the showing and dismissing of the dialogs.
/// </remarks>
public class DialogBase : MonoBehaviour
{
    [SerializeField]
    protected GameObject DialogUI;                // The gameobject to show when we want to display the dialog
    [SerializeField]
    protected GameObject BackgroundObject;        // A semi transparent object that prevents users from using other objects.
    [SerializeField]
    protected UILabel LabelMessage;               // Default message if one isn't supplied in function

    protected System.Action PositiveAction;       // Action to call if the player selects Positive
    protected System.Action NegativeAction;       // Action to call if the player selects Negative

    /// <summary>
    /// Exposed read-only through Showing; only ShowDialog and HideDialog change it.
    /// </summary>
    protected bool IsShowing;                         // True if we are currently showing

    /// <summary>
    /// Dialogs start hidden until a subclass calls ShowDialog.
    /// </summary>
    protected virtual void Start()
    {
        HideDialog(); // We don't want to show it at start
    }

    /// <summary>
    /// The positive button pressed.
    /// </summary>
    /// <remarks>
    /// This dismisses the dialog, then calls the positive action.
    /// </remarks>
    public void PositiveActionPressed()
    {
        // Hiding happens before the callback, so a callback that shows this dialog again is not
        // hidden straight after.
        HideDialog();
        if(PositiveAction != null)
            PositiveAction(); // Call the supplied action
    }
    
    /// <summary>
    /// The negative button pressed.
    /// </summary>
    /// <remarks>
    /// This dismisses the dialog, then calls the negative action.
    /// </remarks>
    public void NegativeActionPressed()
    {
        HideDialog();
        if(NegativeAction != null)
            NegativeAction(); // Call the supplied action
    }

    /// <summary>
    /// Shows the dialog.
    /// </summary>
    protected virtual void ShowDialog()
    {
        // Show the dialog and its background
        IsShowing               = true;
        DialogUI.SetActive(true);
        BackgroundObject.SetActive(true);
    }

    /// <summary>
    /// Hides the dialog.
    /// </summary>
    protected virtual void HideDialog()
    {
        // Hide the dialog and its background
        IsShowing               = false;
        DialogUI.SetActive(false);
        BackgroundObject.SetActive(false);
    }
    
    /// <summary>
    /// Manual dismiss dialog.
    /// </summary>
    /// <remarks>
    /// This will manually dismiss the dialog. It doesn't call any of the positive or negative actions.
    /// </remarks>
    public void ManualDismissDialog(){
        // Neither PositiveAction nor NegativeAction is called here.
        HideDialog();
    }
    
    public bool Showing {
        get {
            return IsShowing;
        }
    }
}
