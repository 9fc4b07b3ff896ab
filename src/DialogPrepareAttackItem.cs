/*
 * Shows one modifier as either an owned quantity or a price, and previews the effect of selecting
 * it. Picking an owned modifier lowers the shown quantity, picking an unowned one lowers the shown
 * player balance by its price, and deselecting undoes either change. SetValues picks the mode, and
 * the toggle's change event drives the preview.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomLogger = Storm.Jacks.Logging.LoggingUtils;

public class DialogPrepareAttackItem : MonoBehaviour
{
    [SerializeField]
    private UILabel QuantityLabel;

    [SerializeField]
    private UILabel PriceLabel;

    [SerializeField]
    private GameObject QuantityObject;

    [SerializeField]
    private GameObject PriceObject;

    [SerializeField]
    private UILabel PlayerBalanceLabel;

    [SerializeField]
    private UIToggle SelectedToggle;

    private int existingBalance;

    /// <summary>
    /// Setting this also updates the quantity label.
    /// </summary>
    private int ExistingBalance {
        get { 
            return existingBalance; 
        }
        set {
            existingBalance = value;
            QuantityLabel.text = existingBalance.ToString();
        }
    }

    private int priceIfNoBalance;

    private int PriceIfNoBalance
    {
        get
        {
            return priceIfNoBalance;
        }
        set
        {
            priceIfNoBalance = value;
            PriceLabel.text = priceIfNoBalance.ToString();
        }
    }


    /// <summary>
    /// Fixed by SetValues, so the mode stays the same while the quantity changes: with a balance of
    /// 1, selecting shows 0 and deselecting shows 1 again.
    /// </summary>
    private bool HasBalance;

    /// <summary>
    /// Set on the first Toggled call and never cleared, so only that first call for this item is
    /// skipped.
    /// </summary>
    private bool HasIgnoredToggled;

    public void SetValues(int balance, int priceIfNoBalance)
    {
        HasBalance = balance > 0;

        ExistingBalance = balance;
        PriceIfNoBalance = priceIfNoBalance;

        if (HasBalance)
        {
            PriceObject.SetActive(false);
            QuantityObject.SetActive(true);
        }
        else
        {
            PriceObject.SetActive(true);
            QuantityObject.SetActive(false);
        }
    }

    //Hookups
    private void OnEnable()
    {
        // Registered on enable and removed on disable, so each enabled period has exactly one
        // handler.
        EventDelegate.Add(SelectedToggle.onChange, Toggled);
    }

    private void OnDisable()
    {
        EventDelegate.Remove(SelectedToggle.onChange, Toggled);
    }

    //Callbacks
    private void AddBalances() {
        if (HasBalance)
        {
            ExistingBalance += 1;
        }
        else
        {
            // The label is parsed with thousands separators allowed: "1,250" with a price of 40
            // becomes 1290 here, and selecting gives 1210.
            int playerBalanceInt = int.Parse(PlayerBalanceLabel.text, System.Globalization.NumberStyles.Number);
            PlayerBalanceLabel.text = (playerBalanceInt+PriceIfNoBalance).ToCommaString();
        }
    }
    private void RemoveBalances() {
        if (HasBalance)
        {
            ExistingBalance -= 1;
        }
        else
        {
            int playerBalanceInt = int.Parse(PlayerBalanceLabel.text, System.Globalization.NumberStyles.Number);
            PlayerBalanceLabel.text = (playerBalanceInt-PriceIfNoBalance).ToCommaString();
        }
    }

    private void Toggled() {

        CustomLogger.Log("Toggling: "+SelectedToggle.value);

        //I don't want to run this the 1st time it is called
        if (!HasIgnoredToggled)
        {
            HasIgnoredToggled = true;
            return;
        }

        if (SelectedToggle.value)
        {
            RemoveBalances();
        }
        else
        {
            AddBalances();
        }
    }
}
