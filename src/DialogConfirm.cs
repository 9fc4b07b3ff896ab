/*
 * Confirmation dialog that registers itself as a static singleton when its Start runs. Callers use
 * Instance to show a message with confirm and cancel buttons, and the two callbacks are stored on
 * the base dialog.
 */
using System;
using UnityEngine;

public class DialogConfirm : DialogBase
{
    [SerializeField]
    private GameObject ButtonPositiveCancel;

    [SerializeField]
    private GameObject ButtonPositiveOK;

    static DialogConfirm sInstance;
    public static DialogConfirm Instance
    {
        get { return sInstance; }
        private set { sInstance = value; }
    }

    protected override void Start()
    {
        base.Start();
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ShowMessageWithCancelConfirm(string message, Action confirmPressedAction = null, Action cancelPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        // Both buttons are switched on at every call, whatever state an earlier show left them in.
        ButtonPositiveCancel.SetActive(true);
        ButtonPositiveOK.SetActive(true);


        PositiveAction = confirmPressedAction;
        NegativeAction = cancelPressedAction;
    }
}
