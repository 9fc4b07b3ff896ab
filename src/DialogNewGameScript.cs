/*
 * Invitation dialog for a new game, reachable through Instance after Start. ShowInvite opens it,
 * sets the message and stores the accept and decline callbacks without changing any buttons.
 */
using System;
using UnityEngine;


public class DialogNewGameScript : DialogBase
{
    static DialogNewGameScript sInstance;
    public static DialogNewGameScript Instance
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

    public void ShowInvite(string message, Action okPressedAction = null, Action cancelPressedAction = null)
    {
        ShowDialog();

        LabelMessage.text = message;

        PositiveAction = okPressedAction;
        NegativeAction = cancelPressedAction;
    }
}
