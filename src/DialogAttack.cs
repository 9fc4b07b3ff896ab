/*
 * Drives the attack dialog shown at the end of a round, where the player picks bomb, earthquake or
 * wacky-ball modifiers to send against the opponent. EndRound resets the three item toggles and
 * fills the shared opponent and coin labels through the base class. It then sets the opponent
 * round label and gives each item its quantity or price, which also records what the base class
 * will charge for it. The toggle callbacks keep the round's modifier set in step with the player's
 * picks. ContinuePressed charges for the picks in normal games and then ends the turn with the
 * combined modifier value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Currency;
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Logging;
using Storm.Jacks.Modifiers;

using EnumModType = Storm.Jacks.Common.Modifiers.ModifierType;

public class DialogAttack : DialogPrepareAttack
{
    [SerializeField]
    private DialogPrepareAttackItem SelfModifierBomb;

    [SerializeField]
    private DialogPrepareAttackItem SelfModifierQuake;

    [SerializeField]
    private DialogPrepareAttackItem SelfModifierWacky;

    [SerializeField]
    private UILabel LabelOpponentRound;

    /// <summary>
    /// Maps a modifier to its item's toggle: false turns it off and null flips it. Other modifier
    /// types are ignored, which lets callers loop over the whole enum.
    /// </summary>
    private void ToggleModifier(EnumModType mod, bool? value = null)
    {
        switch (mod)
        {
            case EnumModType.bomb:
                ToggleModifierObject(SelfModifierBomb.gameObject, value);
                break;
            case EnumModType.earthquake:
                ToggleModifierObject(SelfModifierQuake.gameObject, value);
                break;
            case EnumModType.wacky_ball:
                ToggleModifierObject(SelfModifierWacky.gameObject, value);
                break;
        }
    }

    /// <summary>
    /// Reads UIToggle.current, which NGUI sets only while a toggle's change notification runs, so
    /// these methods are meant to run as such callbacks. Turning a modifier on also tells the
    /// tutorial that a modifier was picked; turning it off sends nothing.
    /// </summary>
    public void SelfModifierBombToggled()
    {
        LoggingUtils.Log("Bomb toggled");

        if (UIToggle.current.value)
        {
            RoundModifier.AddModifier(EnumModType.bomb);
            Level.getInstance().NotifyTutorialListener(TutorialEventEnum.ATTACK_MODIFIER_SELECTED);
        }
        else
        {
            RoundModifier.RemoveModifier(EnumModType.bomb);
        }
    }

    public void SelfModifierQuakeToggled()
    {
        LoggingUtils.Log("quake toggled");


        if (UIToggle.current.value)
        {
            RoundModifier.AddModifier(EnumModType.earthquake);
            Level.getInstance().NotifyTutorialListener(TutorialEventEnum.ATTACK_MODIFIER_SELECTED);
        }
        else
        {
            RoundModifier.RemoveModifier(EnumModType.earthquake);
        }
    }

    public void SelfModifierWackyToggled()
    {
        LoggingUtils.Log("wacky toggled");

        if (UIToggle.current.value)
        {
            RoundModifier.AddModifier(EnumModType.wacky_ball);
            Level.getInstance().NotifyTutorialListener(TutorialEventEnum.ATTACK_MODIFIER_SELECTED);
        }
        else
        {
            RoundModifier.RemoveModifier(EnumModType.wacky_ball);
        }
    }

    public void AnimationComplete()
    {
        Level.getInstance().NotifyTutorialListener(TutorialEventEnum.ATTACK_DIALOG_SHOWN);
    }

    public void EndRound(WebGameStatus webGame)
    {
        try
        {
            // Clear all icons.
            foreach (ModifierType mod in Enum.GetValues(typeof(ModifierType)))
            {
                // Turning toggles off can run their change callbacks, but whatever they change in
                // the round set is cleared by UpdateUIWithGame right after.
                ToggleModifier(mod, false);
            }

            // Do the rest of the update.
            UpdateUIWithGame(webGame);

            // Update Opponent Round
            WebPlayerGameScore opponentShots = webGame.GetOpponentScore();

            if (opponentShots == null)
            {
                LabelOpponentRound.text = "Round 1"; ;
            }
            else
            {
                // Progress is clamped to at least 1, so a progress of 0 shows Round 1 and a
                // progress of 3 shows Round 3.
                LabelOpponentRound.text = "Round " + ((Math.Max(opponentShots.PlayerProgress, 1)));
            }

            // Update modifier balances. 
            List<WebModifierBalance> balances;
            // Outside normal games each balance is copied and the copy overwritten. Practice gives
            // one of everything, and other modes give earthquake only.
            if (Level.GameType != Level.GameModeType.NORMAL)
            {
                balances = new List<WebModifierBalance>(Player.CurrentPlayer.Balance.ModifierBalance);
                for (int i = 0; i < balances.Count; i++)
                {
                    var balance = new WebModifierBalance { ModType = balances[i].ModType, ModifierCost = balances[i].ModifierCost };
                    balances[i] = balance;
                    if (Level.GameType == Level.GameModeType.PRACTICE || balance.ModType == ModifierType.earthquake)
                    {
                        balance.Balance = 1;
                    }
                    else
                    {
                        balance.Balance = 0;
                    }
                }
            }
            else
            {
                balances = Player.CurrentPlayer.Balance.ModifierBalance;
            }

            // UpdateCoinOrBalanceForModifier adds to the price table that UpdateUIWithGame has
            // just emptied. A type listed twice would make that Add throw, and the catch would
            // leave the remaining items unfilled.
            for (int i = 0; i < balances.Count; i++)
            {
                var balance = balances[i];
                LoggingUtils.Log(balance.ModType + ": " + balance.Balance);
                switch (balance.ModType)
                {
                    case ModifierType.bomb:
                        UpdateCoinOrBalanceForModifier(SelfModifierBomb, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                    case ModifierType.earthquake:
                        UpdateCoinOrBalanceForModifier(SelfModifierQuake, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                    case ModifierType.wacky_ball:
                        UpdateCoinOrBalanceForModifier(SelfModifierWacky, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                }
            }
        }
        catch (Exception e)
        {
            LoggingUtils.LogException(e);
        }
    }

    /// <summary>
    /// The tutorial is told first, so it hears of the press even when the charge check below stops
    /// it. Only normal games are charged, and a shortfall returns without ending the turn.
    /// </summary>
    protected override void ContinuePressed()
    {
        Level.getInstance().NotifyTutorialListener(TutorialEventEnum.ATTACK_DIALOG_FINISHED);

        if (Level.GameType == Level.GameModeType.NORMAL)
        {
            if (!CheckEnoughMoney())
            {
                return;
            }
            if (!RemoveBalances())
            {
                return;
            }
        }
        LoggingUtils.Log("Turn ended with: " + RoundModifier.GetCombinedEnum());
        // The selected modifiers are handed to the level as one combined enum value.
        Level.getInstance().EndTurnWithModifiers(RoundModifier.GetCombinedEnum());
    }

    /// <summary>
    /// Button entry point that takes the same path as ContinuePressed.
    /// </summary>
    public void AttackPressed()
    {
        ContinuePressed();
    }
}
