/*
 * Shows one modifier bundle as a store cell. The menu creates it through AttachToGrid, which sets
 * StoreItem and then calls Init, so Init always sees the option it must draw. Init fills the item
 * slots and picks either a coin price or a localized money price. A click on a coin bundle asks
 * for confirmation first, while a click on a money bundle goes straight to the purchase callback
 * handed in by the menu.
 */
using UnityEngine;
using System;
using Storm.Jacks.Common.Entities.Webservices.Store;

public class CellBundle : MonoBehaviour {

    #region Editor values
    [SerializeField] private CellBundleItem[] BundleContainers;
    [SerializeField] private GameObject IconCoin;
    [SerializeField] private UILabel PriceCoins;
    [SerializeField] private UILabel PriceDollars;
    [SerializeField] private UILabel Title;
    #endregion

    #region Getters/Setters
    public WebStoreModifierBundleOption StoreItem { get; set; }
    private Action<WebStoreOption> BuyAction { get; set; }
    #endregion

    #region Public methods
    public void Init(Action<WebStoreOption> buyClickedAction)
    {
        BuyAction = buyClickedAction;
        // Slots past the bundle's item count are hidden; with 4 slots and 2 items, slots 0 and 1
        // show text and slots 2 and 3 are turned off.
        for (int i = 0; i < BundleContainers.Length; i++)
        {
            var container = BundleContainers[i];
            if (i >= StoreItem.BundleItems.Count)
                container.gameObject.SetActive(false);
            else
            {
                container.gameObject.SetActive(true);
                container.Title.text = StoreItem.BundleItems[i].Name;
                container.Quantity.text = StoreItem.BundleItems[i].Quantity;
          
            }
        }

        if (StoreItem.UnlockableViaCoins)
        {
            PriceCoins.text = StoreItem.Cost.ToCommaString();
            PriceDollars.gameObject.SetActive(false);
            IconCoin.SetActive(true);
            PriceCoins.gameObject.SetActive(true);
        }
        else
        {
            // Money bundles take their price string from the in-app store info for the StringId,
            // and show "N/A" when no info is found.
            var info = InAppUtils.GetInAppInfoForItem(StoreItem.StringId);
            if (info != null)
            {
                PriceDollars.text = info.localizedPriceString;
            }
            else
            {
                PriceDollars.text = "N/A";
            }
            IconCoin.SetActive(false);
            PriceCoins.gameObject.SetActive(false);
            PriceDollars.gameObject.SetActive(true);

        }

        Title.text = StoreItem.DisplayName;

    }

    #endregion

    #region Private methods

    private void BuyConfirmed()
    {
        BuyAction.Invoke(StoreItem);
    }
    #endregion

    private void OnClick()
    { 
        // Only coin bundles get a confirmation dialog, whose confirm button runs BuyConfirmed;
        // money bundles reach the callback with no dialog.
        if (StoreItem.UnlockableViaCoins)
        {
            DialogConfirm.Instance.ShowMessageWithCancelConfirm(string.Format("Are you sure you want to get\n'{0}'", StoreItem.DisplayName), BuyConfirmed, null);
        }
        else
        {
            BuyConfirmed();
        }
    }

    public static void AttachToGrid(GameObject listGridRoot, GameObject listItemPrefab, WebStoreOption storeItem, Action<WebStoreOption> buyClickedAction)
    {
        var item = NGUITools.AddChild(listGridRoot, listItemPrefab);
        var script = item.GetComponent<CellBundle>();
        script.StoreItem = storeItem as WebStoreModifierBundleOption;
        // StoreItem must be assigned before Init, which reads it at once.
        script.Init(buyClickedAction);
    }
}
