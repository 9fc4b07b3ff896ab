/*
 * Shared base for the prepare and attack dialogs, holding the round's modifier set, this round's
 * price for each selectable modifier and the last game shown. Subclasses call UpdateUIWithGame
 * first, which empties the set and the price table, and then call UpdateCoinOrBalanceForModifier
 * once per item. On continue in normal games, they call CheckEnoughMoney and then RemoveBalances.
 */
using System.Collections.Generic;
using Storm.Jacks.Achievement;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Currency;
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Modifiers;
using CustomLogger = Storm.Jacks.Logging.LoggingUtils;

public abstract class DialogPrepareAttack : MonoBehaviour
{

    /// <summary>
    /// Holds the last game passed to UpdateUIWithGame; DialogPrepare reads its opponent modifiers
    /// when continuing.
    /// </summary>
    protected WebGameStatus game;
    protected const string CLICK_EVENT_STRING = "OnClick";

    [SerializeField]
    private UILabel CoinBalance;
    
    [SerializeField]
    private UILabel OpponentNameLabel;

    /// <summary>
    /// Price per modifier type for the current round: 0 when the player owns one, otherwise its
    /// cost.
    /// </summary>
    private Dictionary<ModifierType, int> PriceForModifiers = new Dictionary<ModifierType, int>();
    
    private RoundModifiers roundModifier;
    /// <summary>
    /// The set is created on first use and then kept; only UpdateUIWithGame empties it.
    /// </summary>
    protected RoundModifiers RoundModifier {
        get {
            if(roundModifier == null)
            {
                roundModifier = new RoundModifiers();
            }
            return roundModifier;
        }
    }

    /// <summary>
    /// Sends OnClick to each UIToggle on the object, flipping it as a tap would. When a value is
    /// given, toggles already in that state are skipped, so true or false sets the state and null
    /// flips every toggle.
    /// </summary>
    protected void ToggleModifierObject(GameObject obj, bool? value)
    {
        foreach (UIToggle toggle in obj.GetComponents<UIToggle>())
        {
            if(value.HasValue && toggle.value == value)
            {
                continue;
            }

            toggle.SendMessage(CLICK_EVENT_STRING);
        }
    }

    protected void UpdateUIWithGame(WebGameStatus webGame)
    {
        this.game = webGame;
        RoundModifier.Clear();
        PriceForModifiers.Clear();

        WebPlayerGameScore scores = WebGameStatusExtensions.GetOpponentScore(webGame);

        // With no opponent score, the name shows Random.
        if (scores == null)
        {
            OpponentNameLabel.text = "Random";

        }
        else
        {
            OpponentNameLabel.text = WebGameStatusExtensions.GetOpponentScore(webGame).DisplayName;
        }



        CoinBalance.text = IntExtensions.ToCommaString(Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
    }

    /// <summary>
    /// For example, a balance of 0 and a cost of 30 records a price of 30, while a balance of 2
    /// records 0. Dictionary.Add throws if the type was already recorded since the last
    /// UpdateUIWithGame.
    /// </summary>
    protected void UpdateCoinOrBalanceForModifier(DialogPrepareAttackItem modifierContainer, int existingBalance, int priceIfNoBalance, ModifierType modType)
    {
        modifierContainer.SetValues(existingBalance, priceIfNoBalance);
        if (existingBalance <= 0)
        {
            PriceForModifiers.Add(modType, priceIfNoBalance);
        }
        else
        {
            PriceForModifiers.Add(modType, 0);
        }
    }

    /// <summary>
    /// Sums the recorded prices of the selected modifiers; modifiers with no recorded price, such
    /// as the opponent's, cost nothing. For example, with freeze priced at 30, big jacks owned and
    /// 25 coins, the total of 30 fails and the insufficient-funds dialog opens with ContinuePressed
    /// as its callback. A total equal to the balance passes.
    /// </summary>
    protected bool CheckEnoughMoney()
    {
        int total = 0;

        foreach (Storm.Jacks.Modifiers.Modifier mod in RoundModifier.RoundMods)
        {
            if (PriceForModifiers.ContainsKey(mod.ModType))
            {
                total += PriceForModifiers[mod.ModType];
            }
        }

        bool enoughMoney = total <= Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance;

        if (!enoughMoney) {
            DialogInsufficientFunds.Instance.ShowMessageWithPrice(total, null, ContinuePressed);
        }


        return enoughMoney;
    }

    /// <summary>
    /// For each selected modifier, only the first matching balance entry is used. An owned modifier
    /// is decremented; otherwise its cost comes off the player's coins and is reported to the
    /// achievement manager. Modifiers with no entry are skipped, and the method returns true after
    /// the loop.
    /// </summary>
    protected bool RemoveBalances()
    {
        var mods = RoundModifier.RoundMods;

        for (int i = 0; i < mods.Count; i++)
        {
            var mod = mods[i];
            for (int j = 0; j < Player.CurrentPlayer.Balance.ModifierBalance.Count; j++)
            {
                var balance = Player.CurrentPlayer.Balance.ModifierBalance[j];
                if (balance.ModType == mod.ModType)
                {
                    if (balance.Balance >= 1)
                    {
                        CustomLogger.Log("Had "+balance.ModType+" for "+balance.Balance);
                        balance.Balance --;
                    }
                    else
                    {
                        CustomLogger.Log("Spent "+balance.ModType+" for "+balance.ModifierCost);
                        //Spend this much
                        Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance -= balance.ModifierCost;
                        AchievementManagerClient.Instance().CoinsSpent(balance.ModifierCost);
                    }
                    break;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Hides the object tagged Level, hands it to MenuHelp to re-enable later, and loads the help
    /// scene on top of the current one.
    /// </summary>
    public void HelpPressed() {
        GameObject levelObj = GameObject.FindGameObjectWithTag("Level");
        MenuHelp.ObjectToReEnable = levelObj;
        levelObj.SetActive(false);
        MenuHelp.FromGame = true;
        Application.LoadLevelAdditive((int)Constants.SceneIdentifier.HELP);
    }

    protected abstract void ContinuePressed();
}
