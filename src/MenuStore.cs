/*
 * Runs the store screen. It loads the store options from the web service, builds grids of jack,
 * ball, bundle and coin cells, and buys through the in-app helper, registering as a purchase
 * listener in Start and unregistering in OnDestroy. Cell clicks and showcase buttons set the
 * static selected item and lead into ButtonBuyClicked, which either shows an insufficient-funds
 * dialog or starts a purchase. PurchaseComplete acts only when the result matches that selected
 * item: it logs analytics, marks the item owned, then refreshes the balance and the cell states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Common.Entities.Webservices.Player;
using UnityEngine;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Logging;
public class MenuStore : Menu, InAppUtils.IItemPurchaseListener
{
    #region Editor properties
    [SerializeField] private GameObject showcaseBackground;
    [SerializeField] private GameObject clickInterceptor;
    [SerializeField] private GameObject containerBuyOk;
    [SerializeField] private GameObject buttonBuy;
    [SerializeField] private GameObject buttonOk;
    [SerializeField] private GameObject buttonClose;
    [SerializeField] private GameObject[] spotLights;
    [SerializeField] private UIPanel listTabContents;
    [SerializeField] private UIPanel listJacks;
    [SerializeField] private GameObject listJacksGrid;
    [SerializeField] private GameObject listJacksPrefab;
    [SerializeField] private UIPanel listBalls;
    [SerializeField] private GameObject listBallsGrid;
    [SerializeField] private GameObject listBallsPrefab;
    [SerializeField] private UIPanel listBundles;
    [SerializeField] private GameObject listBundlesGrid;
    [SerializeField] private GameObject listBundlesPrefab;
    [SerializeField] private UIPanel listCoins;
    [SerializeField] private GameObject listCoinsGrid;
    /// <summary>
    /// Coin cells are fixed in the scene, and entry i is paired with CoinPurchaseOptions[i], so the
    /// array needs at least as many entries as there are options.
    /// </summary>
    [SerializeField] private CellCoins[] listCoinsItems;
    [SerializeField] private UILabel MoneyLabel;
    [SerializeField] private GameObject fingerGestures;
    #endregion

    #region Fields
    //static fields
    public static WebStoreOption sSelectedItem;
    #endregion

    #region Properties
    private WebStoreOptions storeOptions;
    /// <summary>
    /// Set after a completed purchase so that the next StoreOkBuyAnimationDone repositions the jack
    /// and ball grids once.
    /// </summary>
    private bool WaitingForBuyOkAnimationFinish = false;
    /// <summary>
    /// These lists keep the cells in the same order as JackOptions and BallOptions, and their
    /// counts decide whether LoadOptionsIntoList rebuilds the cells or updates them in place.
    /// </summary>
    private List<CellJackBall> JackScripts = new List<CellJackBall>();
    private List<CellJackBall> BallScripts = new List<CellJackBall>();
    /// <summary>
    /// Lets the first CleanScrollViews call after Start skip the clearing that Start has just done.
    /// </summary>
    private Boolean ListsAreClean = false;
    private string LastPurchaseTransactionReceipt;

    private Int32 LastAchievementId;
    #endregion


    #region MonoBehaviour Methods
    protected override void Start()
    {
        base.Start();
        InAppUtils.AddPurchaseListener(this);
        
        // Start clears the grids while ListsAreClean is still false and then sets it, so the first
        // rebuild in LoadOptionsIntoList only resets the flag instead of clearing again.
        CleanScrollViews();
        ListsAreClean = true;
        StartCoroutine(StartLoad());
        AchievementManagerClient.Instance().AddCompleteListener(AchievementCompleteListener);
        AchievementManagerClient.Instance().EnterShop();
    }

    private void AchievementCompleteListener(WebAchievement achievement)
    {
        SetMoneyLabel();
    }

    protected override bool HandleEscape()
    {
        // While the click interceptor is active, escape acts as a tap on the close button and true
        // is returned; otherwise false is returned.
        if (clickInterceptor.activeInHierarchy == true)
        {

            buttonClose.SendMessage("OnClick");
            return true;
        }
        else
        {
            return false;
        }
    }

    private IEnumerator StartLoad()
    {
        // Waiting zero seconds defers the balance refresh and the options request until after
        // Start has returned.
        yield return new WaitForSeconds(0f);
        SetMoneyLabel();
        GetStoreOptions();
    }
    #endregion

    /// <summary>
    /// The in-app helper calls this for every completed purchase while this menu is listening, so
    /// the result is checked against the selected item first.
    /// </summary>
    public void PurchaseComplete(WebStoreUpdateResponse response, WebPlayerStoreUnlockRequest requestObject)
    {  
        var currentItem = GetCurrentStoreOption();
        
        // With no StringId the result is matched by id and type, and it is skipped when either
        // differs. With a StringId, the StringId alone decides.
        if ((string.IsNullOrEmpty(requestObject.StringId) && (requestObject.ItemStoreId != currentItem.StoreItemId || requestObject.UnlockItemType != currentItem.ItemType))||
            (!string.IsNullOrEmpty(requestObject.StringId) && !requestObject.StringId.Equals(currentItem.StringId)))
        {

            //not for this menu instance
            SetMoneyLabel();
            return;
        }
        // Jacks and balls log a selection every time but a purchase only the first time, while
        // Owned is still false; coins and bundles log a purchase each time. The logged value is 0
        // for coin-priced items and Cost for money-priced ones, so a ball costing 500 coins logs
        // 0.
        switch (currentItem.ItemType)
        {
            case WebStoreOption.StoreItemType.BALL:
                    Analytics.RegisterEvent(Analytics.CategoryType.STORE_SELECTION, Analytics.ActionType.BALL, currentItem.StoreItemId.ToString(), 0);
                    if (!currentItem.Owned)
                    {
                        Analytics.RegisterEvent(Analytics.CategoryType.STORE_PURCHASE, Analytics.ActionType.BALL,
                                            currentItem.StoreItemId.ToString(), currentItem.UnlockableViaCoins ? 0 : currentItem.Cost);

                        currentItem.Owned = true;
                    }
                break;

            case WebStoreOption.StoreItemType.JACK:
                    Analytics.RegisterEvent(Analytics.CategoryType.STORE_SELECTION, Analytics.ActionType.JACK, currentItem.StoreItemId.ToString(), 0);
                    if (!currentItem.Owned)
                    {
                        Analytics.RegisterEvent(Analytics.CategoryType.STORE_PURCHASE, Analytics.ActionType.JACK, currentItem.StoreItemId.ToString(), currentItem.UnlockableViaCoins ? 0 : currentItem.Cost);
                        currentItem.Owned = true;
                    }
                    break;

            case WebStoreOption.StoreItemType.COINS:
                    Analytics.RegisterEvent(Analytics.CategoryType.STORE_PURCHASE, Analytics.ActionType.COIN, currentItem.StoreItemId.ToString(), currentItem.UnlockableViaCoins ? 0 : currentItem.Cost);
                    break;

            case WebStoreOption.StoreItemType.MODIFIER_BUNDLE:
                    Analytics.RegisterEvent(Analytics.CategoryType.STORE_PURCHASE, Analytics.ActionType.BUNDLE, currentItem.StoreItemId.ToString(), currentItem.UnlockableViaCoins ? 0 : currentItem.Cost);
                    break;
        }
        
        // SendMessage simulates a tap on the close button before the balance and cells are
        // refreshed.
        buttonClose.SendMessage("OnClick");
        SetMoneyLabel();
        // ReloadLists recomputes each cell's selected and owned state from the player's current
        // choices.
        ReloadLists();

        WaitingForBuyOkAnimationFinish = true;



    }

    public void PurchaseFailed(string message, Exception ex)
    {
    }


    private void SetMoneyLabel()
    {
        MoneyLabel.text = Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance.ToCommaString();
    }

    private void GetStoreOptions()
    {
        StartCoroutine(WebServices.Store.GetStoreOptions(GetStoreInfoCallback));
    }

    private void ReturnToPrevious()
    {
        SceneStack.PopScene();
    }

    private void GetStoreInfoCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<WebStoreOptions> response, object requestObject, Exception ex)
    {
        string errorMessage;
        if (WebErrorHandler.ResponseHasError(response, ex, out errorMessage))
        {
            LoggingUtils.Log("Unable to get info from store.");
            // Retry repeats the request, and cancel pops this scene.
            DialogError.Instance.ShowMessageWithCancelRetry(errorMessage ?? ConstantText.DIALOG_ERROR_NETWORK, GetStoreOptions, ReturnToPrevious);
        }
        else
        {
            storeOptions = response.ResponseObject;
            StartCoroutine(LoadOptionsIntoList());
        }
    }

    /// <summary>
    /// Jack, ball and bundle cells are destroyed, but coin cells are only deactivated because they
    /// are the fixed cells held in listCoinsItems.
    /// </summary>
    private void CleanScrollViews()
    {
        // When the flag is set, the call only clears the flag and returns, so one call right after
        // Start's own clearing is skipped and later calls clear again.
        if (ListsAreClean)
        {
            ListsAreClean = false;
            return;
        }
        foreach (var childTransform in listJacksGrid.transform)
        {
            var child = (Transform)childTransform;
            if (child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        foreach (var childTransform in listBallsGrid.transform)
        {
            var child = (Transform)childTransform;
            if (child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        foreach (var childTransform in listBundlesGrid.transform)
        {
            var child = (Transform)childTransform;
            Destroy(child.gameObject);
        }
        foreach (var childTransform in listCoinsGrid.transform)
        {
            var child = (Transform)childTransform;
            child.gameObject.SetActive(false);
        }
    }

    private IEnumerator LoadOptionsIntoList()
    {
        // Cells are rebuilt only when the jack or ball count has changed; otherwise the existing
        // cells get the new options in order. On the first load both lists are empty, so any store
        // with jacks or balls is built.
        if (JackScripts.Count != storeOptions.JackOptions.Count ||
            BallScripts.Count != storeOptions.BallOptions.Count)
        {
            CleanScrollViews();
            for (int i = 0; i < storeOptions.JackOptions.Count; i++)
            {
                var jackOption = storeOptions.JackOptions[i];
                JackScripts.Add(CellJackBall.AttachToGrid(listJacksGrid, listJacksPrefab, showcaseBackground, clickInterceptor, containerBuyOk,
                                    buttonBuy, buttonOk, buttonClose, spotLights, this, fingerGestures, jackOption));
            }
            listJacksGrid.GetComponent<UIGrid>().Reposition();

            // Each list is built in its own frame, with a yield after each grid is repositioned.
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < storeOptions.BallOptions.Count; i++)
            {
                var ballOption = storeOptions.BallOptions[i];
                BallScripts.Add(CellJackBall.AttachToGrid(listBallsGrid, listBallsPrefab, showcaseBackground, clickInterceptor, containerBuyOk,
                                    buttonBuy, buttonOk, buttonClose, spotLights, this, fingerGestures, ballOption));
            }
            listBallsGrid.GetComponent<UIGrid>().Reposition();

            yield return new WaitForEndOfFrame();

            // Bundle cells are not tracked in a list, so the update branch below leaves them as
            // built.
            for (int i = 0; i < storeOptions.ModifierBundleOptions.Count; i++)
            {
                var modifierOption = storeOptions.ModifierBundleOptions[i];
                CellBundle.AttachToGrid(listBundlesGrid, listBundlesPrefab, modifierOption, ItemClicked);
            }
            listBundlesGrid.GetComponent<UIGrid>().Reposition();

            yield return new WaitForEndOfFrame();


            // Coin options come from the current player rather than storeOptions, and option i
            // drives listCoinsItems[i]. A disabled option has its cell unparented first, because
            // Destroy takes effect only at the end of the frame, so the Reposition below already
            // leaves it out. Its slot is then set to null.
            for (int i = 0; i < Player.CurrentPlayer.CoinPurchaseOptions.Count; i++)
            {
                WebStoreCoinOption coinOption = Player.CurrentPlayer.CoinPurchaseOptions[i];
                if (coinOption.IsDisabled)
                {
                    //its not even used so just terminate it
                    if (listCoinsItems[i] != null)
                    {
                        listCoinsItems[i].transform.parent = null;
                        Destroy(listCoinsItems[i].gameObject);
                        listCoinsItems[i] = null;
                    }
                }
                else
                {
                    // Enabled cells are reactivated because CleanScrollViews may have deactivated
                    // them.
                    listCoinsItems[i].gameObject.SetActive(true);
                    listCoinsItems[i].Init(coinOption, ItemClicked);
                }
            }
            listCoinsGrid.GetComponent<UIGrid>().Reposition();
       
        }
        else //else update the options
        {
            // Assigning StoreItem reloads each cell's texture and redraws its price through the
            // property setter.
            for (int i = 0; i < storeOptions.JackOptions.Count; i++)
            {
                JackScripts[i].StoreItem = storeOptions.JackOptions[i];
            }
            for (int i = 0; i < storeOptions.BallOptions.Count; i++)
            {
                BallScripts[i].StoreItem = storeOptions.BallOptions[i];
            }
        }
    }


    /// <summary>
    /// Bundle and coin cells call this: the option becomes the selected item and goes straight to
    /// ButtonBuyClicked.
    /// </summary>
    private void ItemClicked(WebStoreOption option)
    {
        sSelectedItem = option;
        
        ButtonBuyClicked();
    }
    public static WebStoreOption GetCurrentStoreOption()
    {
        return sSelectedItem;
    }
    /// <summary>
    /// Clears Selected on every jack and ball cell and sets it, together with Owned, only on the
    /// one matching the player's chosen item.
    /// </summary>
    private void ReloadLists()
    {

        for (int i = 0; i < JackScripts.Count; i++)
        {
            var script = JackScripts[i];
            var storeOption = script.StoreItem;
            storeOption.Selected = false;
            if (storeOption.StoreItemId == Player.CurrentPlayer.CustomizationChoices.SelectedJack.ItemStoreId)
            {
                storeOption.Owned = true;
                storeOption.Selected = true;
                // Each name holds a rank digit and then the index padded to four digits, so in
                // name order the selected cell comes first, then owned, free, coin-priced and
                // money-priced cells. An owned jack at index 7 is named "1_0007".
                script.gameObject.name = string.Format("0_{0:0000}", i);
            }
            else if (storeOption.Owned)
            {
                script.gameObject.name = string.Format("1_{0:0000}", i);
            }
            else if (storeOption.UnlockableViaCoins && storeOption.Cost == 0)
            {
                script.gameObject.name = string.Format("2_{0:0000}", i);
            }
            else if (storeOption.UnlockableViaCoins)
            {
                script.gameObject.name = string.Format("3_{0:0000}", i);
            }
            else
            {
                script.gameObject.name = string.Format("4_{0:0000}", i);
            }
            script.ResetUI();
        }

        // Balls follow the same rules against the player's selected ball.
        for (int i = 0; i < BallScripts.Count; i++)
        {
            var script = BallScripts[i];
            var storeOption = script.StoreItem;
            storeOption.Selected = false;
            if (storeOption.StoreItemId == Player.CurrentPlayer.CustomizationChoices.SelectedBall.ItemStoreId)
            {
                storeOption.Owned = true;
                storeOption.Selected = true;
                script.gameObject.name = string.Format("0_{0:0000}", i);
            }
            else if (storeOption.Owned)
            {
                script.gameObject.name = string.Format("1_{0:0000}", i);
            }
            else if (storeOption.UnlockableViaCoins && storeOption.Cost == 0)
            {
                script.gameObject.name = string.Format("2_{0:0000}", i);
            }
            else if (storeOption.UnlockableViaCoins)
            {
                script.gameObject.name = string.Format("3_{0:0000}", i);
            }
            else
            {
                script.gameObject.name = string.Format("4_{0:0000}", i);
            }
            script.ResetUI();
        }
    }

    /// <summary>
    /// Unregisters both listeners and clears the static selection, so a later store instance does
    /// not start with this one's item.
    /// </summary>
    void OnDestroy()
    {
        InAppUtils.RemovePurchaseListener(this);
        AchievementManagerClient.Instance().RemoveCompleteListener(AchievementCompleteListener);
        sSelectedItem = null;
        JackScripts.Clear();
        BallScripts.Clear();
    }

    #region Button Callbacks
    public void StoreOkBuyAnimationDone()
    {
        // Only the first call after a completed purchase repositions the grids, so the renamed
        // cells move into their new order after the buy animation.
        if (WaitingForBuyOkAnimationFinish)
        {
            LoggingUtils.Log("Animation done");
            
            WaitingForBuyOkAnimationFinish = false;
            listBallsGrid.GetComponent<UIGrid>().Reposition();
            listJacksGrid.GetComponent<UIGrid>().Reposition();
        }
    }
    // called from GameObject.SendMessage()
    public void ButtonBuyClicked() //from showcaseStoreItem
    {

        // A coin item that is not owned and costs more than the balance opens the
        // insufficient-funds dialog, whose callback runs this method again; a cost of 500 with a
        // balance of 300 shows the dialog. Owned items and money items always go to PurchaseItem.
        var current = GetCurrentStoreOption();
        if (!current.Owned && current.UnlockableViaCoins && current.Cost > Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance)
        {
            DialogInsufficientFunds.Instance.ShowMessageWithPrice(current.Cost, null, ButtonBuyClicked);
        }
        else
        {
            InAppUtils.PurchaseItem(current);
        }

    }

    public void ButtonOkClicked() // from ShowcaseStoreItem
    {
        // The OK button takes the same path, so an owned item is also passed to PurchaseItem.
        ButtonBuyClicked();
    }
    #endregion
}
