/*
 * Shows one jack or ball in the store grid. Setting StoreItem starts a coroutine that loads the
 * item's texture onto the renderer, then redraws the price area through ResetUI. AttachToGrid
 * creates the cell under the grid and hands the shared showcase objects and the menu to the cell's
 * ShowcaseStoreItem.
 */
using System;
using Storm.Jacks.Common.Entities.Webservices.Store;
using UnityEngine;

public class CellJackBall : MonoBehaviour {

    #region Editor properties
    [SerializeField] private ShowcaseStoreItem ShowcaseScript;
    [SerializeField] private GameObject SelectedLabel;
    [SerializeField] private GameObject PriceContainer;
    [SerializeField] private UILabel PriceCoins;
    [SerializeField] private UILabel PriceDollars;
    [SerializeField] private GameObject CoinIcon; //GameObject used to turn it and its label off and on
    [SerializeField] private MeshRenderer ObjectRenderer;
    #endregion

    #region Fields

    [NonSerialized]
    public bool pngInsteadOfJpg;
    #endregion
    private WebStoreOption storeItem;
    public WebStoreOption StoreItem
    {
        get { return storeItem; }
        set
        {
            storeItem = value;
            // The texture arrives later through the coroutine, while ResetUI runs at once without
            // waiting for it.
            StartCoroutine(TextureLoader.LoadTextureIntoObject(this, storeItem.TextureName, ObjectRenderer.gameObject, false));
            ResetUI();
        }
    }
    #region UI
    /// <summary>
    /// Branches are checked in this order: selected, owned, free, coin price, then money price. A
    /// coin item costing 0 shows "FREE" rather than a coin label, and an owned item shows "OWNED"
    /// whatever its price type.
    /// </summary>
    public void ResetUI()
    {
        // Hiding the selected label and showing the price container first clears what an earlier
        // SetSelected left, since the menu reassigns options to existing cells.
        SelectedLabel.SetActive(false);
        PriceContainer.SetActive(true);
        if (storeItem.Selected)
        {
            SetSelected();
        }
        else if (storeItem.Owned)
        {
            SetMoneyPriceLabel("OWNED");
        }
        else if (storeItem.UnlockableViaCoins && storeItem.Cost == 0)
        {
            SetMoneyPriceLabel("FREE");
        }
        else if(storeItem.UnlockableViaCoins)
        {
            SetCoinsPriceLabel(storeItem.Cost.ToCommaString());
        }
        else
        {
            // Money items show the localized price from the in-app store info, or "N/A" when none
            // is found.
            var info = InAppUtils.GetInAppInfoForItem(storeItem.StringId);
            if (info != null)
                SetMoneyPriceLabel(info.localizedPriceString);
            else
                SetMoneyPriceLabel("N/A");
                    
        }
    }

    public ShowcaseStoreItem GetShowcaseScript()
    {
        return ShowcaseScript;
    }
    public void SetCoinsPriceLabel(string priceText)
    {
        PriceCoins.gameObject.SetActive(true);
        PriceDollars.gameObject.SetActive(false);
        CoinIcon.SetActive(true);
        PriceCoins.text = priceText;
    }
    public void SetMoneyPriceLabel(string priceText)
    {
        PriceCoins.gameObject.SetActive(false);
        PriceDollars.gameObject.SetActive(true);
        CoinIcon.SetActive(false);
        PriceDollars.text = priceText;
    }
    public void SetOwned()
    {
        PriceContainer.SetActive(false);
    }
    public void SetSelected()
    {
        PriceContainer.SetActive(false);
        SelectedLabel.SetActive(true);
    }
    /// <summary>
    /// StoreItem is set before the showcase fields are wired, so the first ResetUI runs before the
    /// showcase is configured. The menu keeps the returned cell for later updates.
    /// </summary>
    public static CellJackBall AttachToGrid(GameObject listGridRoot, GameObject listItemPrefab, GameObject showcaseBackground, GameObject clickInterceptor, GameObject containerBuyOk,
         GameObject buttonBuy, GameObject buttonOk, GameObject buttonBack, GameObject[] spotlights, MenuStore menuStore, GameObject fingerGestures, WebStoreOption storeItem)
    {
        var item = NGUITools.AddChild(listGridRoot, listItemPrefab);
        var script = item.GetComponent<CellJackBall>();
        script.StoreItem = storeItem;
        var showcaseScript = script.GetShowcaseScript();
        showcaseScript.showcaseBackground = showcaseBackground;
        showcaseScript.clickInterceptor = clickInterceptor;
        showcaseScript.containerBuyOk = containerBuyOk;
        showcaseScript.buttonBuy = buttonBuy;
        showcaseScript.buttonOk = buttonOk;
        showcaseScript.buttonBack = buttonBack;
        showcaseScript.Spotlights = spotlights;
        showcaseScript.menuStore = menuStore;
        showcaseScript.fingerGestures = fingerGestures;
        return script;
    }
    #endregion



}
