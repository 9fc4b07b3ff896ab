/*
 * Success dialog with a single OK button, reachable through Instance once its Start has run.
 */
using System;
using UnityEngine;

public class DialogSuccess : DialogBase
{
    [SerializeField]
    private GameObject ButtonPositiveOK;

    static DialogSuccess sInstance;
    public static DialogSuccess Instance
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

    public void ShowMessageWithOK(string message, Action confirmPressedAction = null, bool autoDismiss = true)
    {
        ShowDialog();

        LabelMessage.text = message;
        // The OK button is switched on at every call; only the positive callback is set, so
        // NegativeAction keeps its previous value.
        ButtonPositiveOK.SetActive(true);
        PositiveAction = confirmPressedAction;
    }
}
