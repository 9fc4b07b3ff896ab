/*
 * Shows one coin pack in the store, priced from the in-app store info, and passes it to the menu's
 * purchase callback when clicked.
 */
using System;
using Storm.Jacks.Common.Entities.Webservices.Store;
using UnityEngine;

public class CellCoins : MonoBehaviour {

	#region Editor values
    [SerializeField] private UILabel Coins;
    [SerializeField] private UILabel Price;
    [SerializeField] private UILabel Title;
	#endregion

    #region Getters/setter
    private WebStoreCoinOption StoreItem { get; set; }
    private Action<WebStoreOption> BuyAction { get; set; }

    #endregion

    #region Public methods

    public void Init(WebStoreCoinOption option, Action<WebStoreOption> buyClickedAction)
    {
        StoreItem = option;
        // A disabled option returns before BuyAction is stored, so its labels stay unset and
        // OnClick then does nothing.
        if (StoreItem.IsDisabled)
            return;
        BuyAction = buyClickedAction;
        // The "\n" puts "Coins" on a second line under the comma-formatted amount.
        Coins.text = StoreItem.CoinAmount.ToCommaString() + "\nCoins";
        var info = InAppUtils.GetInAppInfoForItem(StoreItem.StringId);
        if (info != null)
        {
            Price.text = info.localizedPriceString;
        }
        else
        {
            Price.text = "N/A";
        }

        Title.text = StoreItem.DisplayName;

    }
    #endregion
    #region Button Callbacks
    private void OnClick()
    {
        if(BuyAction != null)
            BuyAction.Invoke(StoreItem);
    }
    #endregion
}
