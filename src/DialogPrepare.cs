/*
 * Drives the dialog shown before a round, where the player sees the modifiers the opponent sent
 * and picks big-jacks, freeze or free-catch modifiers for themself. StartRound clears every icon,
 * lights the opponent's modifiers from the game's bitmask and refreshes the shared labels through
 * the base class. It then gives each self item its quantity or price; in practice mode it also
 * swaps in a practice label and exit button. ContinuePressed charges in normal games, adds the
 * opponent's modifiers and, in the tutorial, a bomb to the round set, and then starts the round.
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

public class DialogPrepare : DialogPrepareAttack
{
    [SerializeField]
    private GameObject OpponentModifierBomb;

    [SerializeField]
    private GameObject OpponentModifierQuake;

    [SerializeField]
    private GameObject OpponentModifierWacky;

    [SerializeField]
    private DialogPrepareAttackItem SelfModifierBigJacks;

    [SerializeField]
    private DialogPrepareAttackItem SelfModifierFreeze;

    [SerializeField]
    private DialogPrepareAttackItem SelfModifierFreeCatch;

    [SerializeField]
    private GameObject InGameFreeCatchIconContainer;

    [SerializeField]
    private GameObject[] ItemsToHideInPracticeMode;

    [SerializeField]
    private UILabel PracticeTextLabel;

    [SerializeField]
    private UIButton PracticeExitButton;
    
    /// <summary>
    /// Self modifiers map to item toggles and the opponent's attack modifiers map to plain icon
    /// objects. False turns an icon off, true turns it on and null flips it; any other enum value
    /// is ignored.
    /// </summary>
    private void ToggleModifier(EnumModType mod, bool? value = null) {
        switch (mod)
        {
            case EnumModType.big_jacks:
                ToggleModifierObject(SelfModifierBigJacks.gameObject, value);
                break;
            case EnumModType.bomb:
                ToggleModifierObject(OpponentModifierBomb, value);
                break;
            case EnumModType.earthquake:
                ToggleModifierObject(OpponentModifierQuake, value);
                break;
            case EnumModType.free_catch:
                ToggleModifierObject(SelfModifierFreeCatch.gameObject, value);
                break;
            case EnumModType.freeze:
                ToggleModifierObject(SelfModifierFreeze.gameObject, value);
                break;
            case EnumModType.wacky_ball:
                ToggleModifierObject(OpponentModifierWacky, value);
                break;
        }
    }

    public void SelfModifierBigJacksToggled()
    {       
        if (UIToggle.current.value)
        {
            RoundModifier.AddModifier(EnumModType.big_jacks);
        }
        else
        {
            RoundModifier.RemoveModifier(EnumModType.big_jacks);
        }
    }

    public void SelfModifierFreezeToggled()
    {
        if (UIToggle.current.value)
        {
            RoundModifier.AddModifier(EnumModType.freeze);
        }
        else
        {
            RoundModifier.RemoveModifier(EnumModType.freeze);
        }
    }
    
	/// <summary>
	/// Reads UIToggle.current, so it is meant to run as a toggle change callback. Free catch also
	/// shows or hides its in-game icon container, and picking it tells the tutorial.
	/// </summary>
	public void SelfModifierFreeCatchToggled()
    {
        if (UIToggle.current.value)
        {
            InGameFreeCatchIconContainer.SetActive(true);
            RoundModifier.AddModifier(EnumModType.free_catch);
            Level.getInstance().NotifyTutorialListener(TutorialEventEnum.FREE_CATCH_SELECTED);
        }
        else
        {
            InGameFreeCatchIconContainer.SetActive(false);
            RoundModifier.RemoveModifier(EnumModType.free_catch);
        }
    }
    public void StartRound(WebGameStatus webGame, string extraText = null)
    {
        try {
            if (Level.GameType == Level.GameModeType.PRACTICE) {

                for (int i = 0; i < ItemsToHideInPracticeMode.Length; i++)
                {
                    ItemsToHideInPracticeMode[i].SetActive(false);
                }

                PracticeTextLabel.gameObject.SetActive(true);
                PracticeExitButton.gameObject.SetActive(true);
                // With no extra text, the practice label is left empty.
                PracticeTextLabel.text = (extraText == null) ? string.Empty : extraText;

            }

            //Clear all icons
            foreach (ModifierType mod in Enum.GetValues(typeof(ModifierType)))
            {
                this.ToggleModifier(mod, false);
            }

            //Show them as needed
            if (webGame != null) {
                // NegativeModifiers is a bitmask of the opponent's modifiers, and each modifier
                // found in it turns its icon on.
                List<ModifierType> mods = ModifierHelper.GetModifierListFromInt(webGame.NegativeModifiers);

                for (int i = 0; i < mods.Count; i++)
                {
                    ToggleModifier(mods[i], true);
                }
            }
        
            //Do the rest of the update
            UpdateUIWithGame(webGame);
            // UpdateUIWithGame has just cleared the round set, which is why ContinuePressed adds
            // the opponent's modifiers back from the stored game.
            LoggingUtils.Log("Round has: "+RoundModifier.GetCombinedEnum());

            //Update the toggles to match the balances list if not free game
            List<WebModifierBalance> balances;
            if (Level.GameType != Level.GameModeType.NORMAL)
            {
                if (Player.CurrentPlayer != null && Player.CurrentPlayer.Balance.ModifierBalance != null)
                {
                    balances = new List<WebModifierBalance>(Player.CurrentPlayer.Balance.ModifierBalance);
                    for (int i = 0; i < balances.Count; i++)
                    {
                        // A copy, so the player's own balances stay as they are.
                        var balance = new WebModifierBalance { ModType = balances[i].ModType, ModifierCost = balances[i].ModifierCost };
                        balances[i] = balance;
                        // Only practice gives one of each modifier; the tutorial and other
                        // non-normal modes give free catch only.
                        if (Level.GameType == Level.GameModeType.PRACTICE || balance.ModType == ModifierType.free_catch)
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
                    // Without a player or a balance list, a fixed list is used: big jacks at 0
                    // with cost 15, freeze at 0 with cost 30, and free catch at 1 with cost 40.
                    balances = new List<WebModifierBalance>();
					balances.Add(
						new WebModifierBalance {
							Balance = 0,
							ModifierCost = 15,
							ModType = ModifierType.big_jacks
						}
					);
					balances.Add(
						new WebModifierBalance {
							Balance = 0,
							ModifierCost = 30,
							ModType = ModifierType.freeze
						}
					);
					balances.Add(
						new WebModifierBalance {
							Balance = 1,
							ModifierCost = 40,
							ModType = ModifierType.free_catch
						}
					);
                }
            }
            else
            {
                // Normal games use the player's own balance objects, which RemoveBalances later
                // decrements in place.
                balances = Player.CurrentPlayer.Balance.ModifierBalance;
            }

            for (int i=0; i<balances.Count; i++)
            {
                var balance = balances[i];
                LoggingUtils.Log(balance.ModType+ ": "+balance.Balance);
                switch (balance.ModType)
                {
                    case ModifierType.big_jacks:
                        UpdateCoinOrBalanceForModifier(SelfModifierBigJacks, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                    case ModifierType.freeze:
                        UpdateCoinOrBalanceForModifier(SelfModifierFreeze, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                    case ModifierType.free_catch:
                        UpdateCoinOrBalanceForModifier(SelfModifierFreeCatch, balance.Balance, balance.ModifierCost, balance.ModType);
                        break;
                }
            }
        }
        catch (Exception e)
        {
            LoggingUtils.LogException(e);
        }

        // This sits outside the try, so the tutorial bomb icon still shows if the update above
        // threw.
        if (Level.GameType == Level.GameModeType.TUTORIAL) {
            //Show Bomb
            ToggleModifier(ModifierType.bomb, true);
        }
    }

    public void AnimationComplete()
    {
        Level.getInstance().NotifyTutorialListener(TutorialEventEnum.PREPARE_DIALOG_SHOWN);
    }

    /// <summary>
    /// The short-circuit order matters: balances are spent only after the funds check passes. A
    /// shortfall returns before the scale is reset or the round is started.
    /// </summary>
    protected override void ContinuePressed()
    {
        if (Level.GameType == Level.GameModeType.NORMAL) 
        {
            if (!CheckEnoughMoney()  || !RemoveBalances())
			{
				return;
			}
        }

        //Reset the scale
        var scaleTween = GetComponent<TweenScale>();
        if (scaleTween != null)
        {
            scaleTween.ResetToBeginning();
        }

        if(MenuGameList.sSelectedGame != null)
        {
            // The opponent bitmask stored by UpdateUIWithGame is cast to the flags enum and
            // expanded into modifiers. Each one is added to the round set beside the player's own
            // picks.
            List<Storm.Jacks.Modifiers.Modifier> modifierList = Storm.Jacks.Modifiers.Modifier.CreateModifiers((EnumModType)Enum.ToObject(typeof(EnumModType), game.NegativeModifiers));
            for (int i = 0; i < modifierList.Count; ++i)
                RoundModifier.AddModifier(modifierList[i].ModType);
        }

        if (Level.GameType == Level.GameModeType.TUTORIAL)
        {
            RoundModifier.AddModifier(ModifierType.bomb);
        }

        // The round starts with the full set: the player's picks, the opponent's modifiers and any
        // tutorial bomb.
        Level.getInstance().StartRoundWithModifiers(RoundModifier);
    }

    /// <summary>
    /// Outside practice mode this does nothing.
    /// </summary>
    public void ExitPressed()
    {
        if (Level.GameType == Level.GameModeType.PRACTICE) {
            SceneStack.PopScene();
        }
    }

    /// <summary>
    /// Button entry point that takes the same path as ContinuePressed.
    /// </summary>
    public void PlayPressed()
    {
        ContinuePressed();
    }
}
