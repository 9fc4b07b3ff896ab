/*
 * Dialog shown when the player cannot afford a price; it lists coin packs and listens for purchase
 * results while it is open. ShowMessageWithPrice stores the full price, ShowDialog adds the dialog
 * as a purchase listener, ItemClicked starts a purchase, and PurchaseComplete checks the new
 * balance against the stored price. HideDialog unsubscribes before the base hides.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.Store;
using System;
using UnityEngine;

public class DialogInsufficientFunds : DialogBase, InAppUtils.IItemPurchaseListener
{
    static DialogInsufficientFunds sInstance;
    public static DialogInsufficientFunds Instance
    {
        get { return sInstance; }
        private set { sInstance = value; }
    }

    [SerializeField]
    DialogInsufficientFundsItem[] Choices;

    /// <summary>
    /// Full price of the pending action, kept so each completed purchase is checked against the new
    /// balance rather than the earlier shortfall.
    /// </summary>
    int totalCoinsNeeded = 0;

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

    public void PurchaseComplete(WebStoreUpdateResponse response, WebPlayerStoreUnlockRequest requestObject)
    {
        if (Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance >= totalCoinsNeeded)
        {
            PositiveActionPressed();
        }
        else
        {
            // For example, a price of 500 with 300 coins after the purchase leaves 200, and the
            // options are redrawn for that amount.
            int coinsNeeded = totalCoinsNeeded - Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance;

            SetOptions(coinsNeeded);
        }
    }

    public void PurchaseFailed(string message, Exception ex)
    {

    }

    public void ItemClicked(WebStoreCoinOption item)
    {
        InAppUtils.PurchaseItem(item);
    }

    void SetOptions(int coinsNeeded)
    {
        LabelMessage.text = string.Format(ConstantText.DIALOG_ERROR_NOT_ENOUGH_MONEY, coinsNeeded.ToCommaString());

        for (int ii = 0; ii < Player.CurrentPlayer.CoinPurchaseOptions.Count; ++ii)
        {
            var item = Player.CurrentPlayer.CoinPurchaseOptions[ii];
            // Choices is indexed by option position, so it needs at least as many entries as the
            // player has coin options.
            Choices[ii].SetOption(item, coinsNeeded);
        }
    }

    public void ShowMessageWithPrice(int totalPrice, System.Action okPressedAction = null, System.Action purchasedCoinsAction = null)
    {
        ShowDialog();

        totalCoinsNeeded = totalPrice;

        int coinsNeeded = totalCoinsNeeded - Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance;
        Analytics.RegisterEvent(Analytics.CategoryType.STORE_INQUERY, Analytics.ActionType.COIN, this.gameObject.name, 0L);

        SetOptions(coinsNeeded);

        PositiveAction = purchasedCoinsAction;
        NegativeAction = okPressedAction;
    }

    protected override void ShowDialog()
    {
        base.ShowDialog();
        InAppUtils.AddPurchaseListener(this);
    }

    protected override void HideDialog()
    {
        InAppUtils.RemovePurchaseListener(this);
        base.HideDialog();
    }
}
