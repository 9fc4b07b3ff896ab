/*
 * Error dialog with four buttons, reachable through Instance once its Start has run. Each
 * ShowMessageWith method opens the dialog, sets the text, then turns on the button pair its name
 * lists and turns off the other two, so a layout from an earlier call never carries into the next
 * one. The positive callback belongs to the OK or Retry button and the negative one to Cancel or
 * Exit.
 */
using System;
using UnityEngine;

public class DialogError : DialogBase
{
    static DialogError sInstance;
    public static DialogError Instance
    {
        get { return sInstance; }
        private set { sInstance = value; }
    }

    [SerializeField]
    private GameObject ButtonNegativeCancel;

    [SerializeField]
    private GameObject ButtonNegativeExit;

    [SerializeField]
    private GameObject ButtonPositiveRetry;

    [SerializeField]
    private GameObject ButtonPositiveOK;

    protected override void Start()
    {
        base.Start();
        Instance = this;
    }

    void OnDestroy()
    {
        // Only clears the static reference while it still points at this object, so destroying an
        // older copy does not drop a newer one.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ShowMessageWithOK(string message, Action okPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        ButtonNegativeCancel.SetActive(false);
        ButtonPositiveRetry.SetActive(false);
        ButtonPositiveOK.SetActive(true);
        ButtonNegativeExit.SetActive(false);

        PositiveAction = okPressedAction;
        // Cleared so a negative callback left from an earlier show cannot fire for this one-button
        // message.
        NegativeAction = null;
    }

    public void ShowMessageWithCancelOK(string message, Action okPressedAction = null, Action cancelPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        ButtonNegativeCancel.SetActive(true);
        ButtonPositiveRetry.SetActive(false);
        ButtonPositiveOK.SetActive(true);
        ButtonNegativeExit.SetActive(false);


        PositiveAction = okPressedAction;
        NegativeAction = cancelPressedAction;
    }

    public void ShowMessageWithRetryExit(string message, Action retryPressedAction = null, Action exitPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        ButtonNegativeCancel.SetActive(false);
        ButtonPositiveRetry.SetActive(true);
        ButtonPositiveOK.SetActive(false);
        ButtonNegativeExit.SetActive(true);

        PositiveAction = retryPressedAction;
        NegativeAction = exitPressedAction;
    }

    public void ShowMessageWithCancelRetry(string message, Action retryPressedAction = null, Action cancelPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        ButtonNegativeCancel.SetActive(true);
        ButtonPositiveRetry.SetActive(true);
        ButtonPositiveOK.SetActive(false);
        ButtonNegativeExit.SetActive(false);

        NegativeAction = cancelPressedAction;
        PositiveAction = retryPressedAction;
    }
}
