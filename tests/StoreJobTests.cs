/*
 * Runs the store, purchase and remove-ads jobs end to end through GameHarness. Each test checks
 * the shown text, MenuStore fields read by reflection, the player's balances, and what is still
 * there after Launch. Billing answers unpaid until a test sets Unibiller.AnswerPaid, so most money
 * purchases are first seen failing and then credited. Each coin total asserted is the starting 250
 * plus achievement rewards minus prices. The last tests check the exact-price boundary, which coin
 * packs the short-of-coins dialog offers, and that each public store and game web call reaches a
 * route whose reply is parsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Common.Modifiers;
using UnityEngine;
using Xunit;

/// <summary>
/// The store and purchase jobs (J38–J44), run as the host runs them against the server stand-in and
/// the billing stand-in, which answers unpaid unless the test says paid; then the rules they rest on,
/// and the public store and game calls no screen makes.
/// A new player has 250 coins; previewing an item completes "Preview an item" (20 coins).
/// </summary>
public class StoreJobTests
{
    /// <summary>
    /// Waits for the first coin-tab title, so callers start with the store fully built.
    /// </summary>
    private static GameHarness OpenStore()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonStore/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("Title: Pile of Coins"), game.Show());
        return game;
    }

    internal static T Field<T>(object owner, string name)
    {
        // Takes the field that SceneTable.Field finds by name on owner and casts its value to T,
        // so a wrong T throws InvalidCastException; tests use it to read menu and cell fields that
        // have no public accessor.
        return (T)SceneTable.Field(owner, name).GetValue(owner);
    }

    private static GameObject StoreObject(string field)
    {
        // Reads the named GameObject field of the MenuStore now in the scene.
        return Field<GameObject>(EngineHost.FindObjectOfType<MenuStore>(), field);
    }

    /// <summary>
    /// Reads and writes the signed-in player's coin balance directly, without going through the
    /// store, so a test can set an exact amount.
    /// </summary>
    private static int Coins
    {
        get { return Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance; }
        set { Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance = value; }
    }

    /// <summary>
    /// The grid's rows top to bottom.
    /// </summary>
    private static string Rows(string grid)
    {
        // Children are ordered by localPosition.y, highest first, not by their order in the
        // hierarchy, and their names are joined with spaces.
        return string.Join(" ", StoreObject(grid).transform.Cast<Transform>().OrderByDescending(t => t.localPosition.y).Select(t => t.name));
    }

    [Fact]
    public void J38_StoreListsItsRowsAndTabsFollowTapsAndSwipes()
    {
        GameHarness game = OpenStore();
        string screen = game.Show();
        // Text the store shows as it opens, including the new player's 250 coins in MoneyLabel and
        // a pack label of 2,500 with a newline before "Coins".
        foreach (string text in new[] { "SELECTED", "PriceCoins: 300", "PriceDollars: $0.99", "PriceDollars: FREE", "Booster Pack", "PriceCoins: 150", "PriceDollars: $1.99", "Title: Pile of Coins", "Coins: 2,500\nCoins", "Price: $3.99", "MoneyLabel: 250" })
        {
            Assert.Contains(text, screen);
        }
        // Every jack and ball row shows its skin's image.
        Assert.True(game.Until(() => EngineHost.FindObjectsOfType<CellJackBall>().All(c => Field<MeshRenderer>(c, "ObjectRenderer").sharedMaterial.mainTexture != null)));

        // The current page is a private static field of ScrollToObject; the pages run jacks,
        // balls, bundles, coins from 0.
        FieldInfo page = typeof(ScrollToObject).GetField("CurrentPageIndex", BindingFlags.Static | BindingFlags.NonPublic);
        game.Run("press TabBundles/UIToggle.OnClick", "wait 2");
        Assert.Equal(2, page.GetValue(null));
        // Page 2 puts the tab list at x = -2000, which makes each page 1000 units wide.
        Assert.Equal(-2000f, Field<UIPanel>(EngineHost.FindObjectOfType<MenuStore>(), "listTabContents").transform.localPosition.x, 0);
        // A left swipe moves from page 2 to 3; two right swipes then go 3 to 2 to 1, leaving only
        // the Balls tab toggled on.
        game.Run("press SwipeRecognizer.Raise Left", "wait 1");
        Assert.Equal(3, page.GetValue(null));
        game.Run("press SwipeRecognizer.Raise Right", "press SwipeRecognizer.Raise Right", "wait 1");
        Assert.Equal(1, page.GetValue(null));
        Assert.Equal(new[] { false, true, false, false }, new[] { "TabJacks", "TabBalls", "TabBundles", "TabCoins" }.Select(t => EngineHost.SceneObjects.Single(g => g.name == t).GetComponent<UIToggle>().value));
    }

    [Fact]
    public void J39_ShowcaseShowsBuyOrOkAsTheItemNeedsAndEscapeClosesIt()
    {
        GameHarness game = OpenStore();
        // Gold Jacks is not owned, so its showcase offers Buy and no OK, and opening it completes
        // "Preview an item".
        game.Run("press ShowcaseScript#2/ShowcaseStoreItem.StartShowcase", "wait 3");
        Assert.Equal("Gold Jacks", MenuStore.sSelectedItem.DisplayName);
        Assert.True(StoreObject("clickInterceptor").activeSelf);
        Assert.True(StoreObject("buttonBuy").activeSelf);
        Assert.False(StoreObject("buttonOk").activeSelf);
        Assert.Contains("TitleLabel: Preview an item", game.Show());

        // (J40) Equipping another jack meanwhile leaves the previewed one as it was.
        InAppUtils.PurchaseItem(new WebStoreJackOption { StoreItemId = 1, UnlockableViaCoins = true, Owned = true });
        // A separate jack purchase completes while the showcase is open, yet the previewed item
        // stays unowned and the showcase stays open.
        Assert.True(game.Until(() => !UIUtils.Showing), game.Show());
        Assert.False(MenuStore.sSelectedItem.Owned);
        Assert.True(StoreObject("clickInterceptor").activeSelf);

        // Escape closes the showcase and clears sSelectedItem, and the store stays shown.
        game.Run("key escape", "wait 3");
        Assert.False(StoreObject("clickInterceptor").activeSelf);
        Assert.Null(MenuStore.sSelectedItem);
        Assert.Contains("scene: STORE", game.Show());

        game.Run("press ShowcaseScript#7/ShowcaseStoreItem.StartShowcase", "wait 3");
        Assert.Equal("Tennis Ball", MenuStore.sSelectedItem.DisplayName);
        Assert.False(StoreObject("buttonBuy").activeSelf);
        // Tennis Ball needs no purchase, so only OK shows.
        Assert.True(StoreObject("buttonOk").activeSelf);
        game.Run("key escape", "wait 3", "press ShowcaseScript#1/ShowcaseStoreItem.StartShowcase", "wait 3");
        // For item #1 the whole container holding Buy and OK is hidden.
        Assert.False(StoreObject("containerBuyOk").activeSelf);
    }

    [Fact]
    public void J40_CoinBundleAndFreeBallAreGotAndTheBallIsSelectedInListOrder()
    {
        GameHarness game = OpenStore();
        game.Run("press ListItemBundle/CellBundle.OnClick");
        Assert.Contains("dialog DialogConfirm: Are you sure you want to get\n'Booster Pack'", game.Show());
        game.Run("press DialogConfirm.PositiveActionPressed");
        // The bundle asks for confirmation first; once confirmed, the player's big_jacks balance
        // reaches 5.
        Assert.True(game.Until(() => Player.CurrentPlayer.Balance.ModifierBalance.Single(m => m.ModType == ModifierType.big_jacks).Balance == 5));
        // Spending 150 completes "Spend 100 coins" (30), the bundle "Buy a set of jacks" (30).
        Assert.True(game.UntilShown("MoneyLabel: 160"), game.Show());
        // Rows are named by state (selected, owned, free, coins, money), then sorted when a showcase closes.
        Assert.Equal("0_0000 3_0001 4_0002 2_0003", string.Join(" ", StoreObject("listBallsGrid").transform.Cast<Transform>().Select(t => t.name)));

        // Taking the free ball with OK selects store id 14; the row named 2_0003 (free) becomes
        // 0_0003 (selected) and 0_0000 becomes 1_0000 (owned). Rows reads the grid by height, so
        // the selected row now comes first.
        game.Run("press ShowcaseScript#7/ShowcaseStoreItem.StartShowcase", "wait 3", "press MenuStore.ButtonOkClicked");
        Assert.True(game.Until(() => Player.CurrentPlayer.CustomizationChoices.SelectedBall.ItemStoreId == 14));
        game.Run("wait 5");
        Assert.Equal("0_0003 1_0000 3_0001 4_0002", Rows("listBallsGrid"));
        // A further 20-coin reward takes the balance from 160 to 180.
        Assert.Contains("MoneyLabel: 180", game.Show());

        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        // The selected ball, 180 coins and 3 freeze are all still there after Launch.
        Assert.Equal(14, Player.CurrentPlayer.CustomizationChoices.SelectedBall.ItemStoreId);
        Assert.Equal(180, Coins);
        Assert.Equal(3, Player.CurrentPlayer.Balance.ModifierBalance.Single(m => m.ModType == ModifierType.freeze).Balance);
    }

    [Fact]
    public void J41_MoneyPurchasesAnswerUnpaidAndATestsPaidAnswerCreditsThem()
    {
        GameHarness game = OpenStore();
        game.Run("press CellCoins0/CellCoins.OnClick");
        // With billing answering unpaid, both a coin pack and a money-priced jack from its
        // showcase show the purchase error.
        Assert.Contains("dialog DialogError: There was a problem processing the purchase.", game.Show());
        game.Run("press DialogError.PositiveActionPressed", "press ShowcaseScript#3/ShowcaseStoreItem.StartShowcase", "wait 3", "press MenuStore.ButtonBuyClicked");
        Assert.Contains("dialog DialogError: There was a problem processing the purchase.", game.Show());
        game.Run("press DialogError.PositiveActionPressed", "key escape", "wait 3");

        Unibiller.AnswerPaid = true;
        game.Run("press CellCoins0/CellCoins.OnClick");
        // 1,270 is the starting 250, plus 20 for the preview, plus 1,000 from pack 0; "Buy a set
        // of jacks" has not been shown yet.
        Assert.True(game.UntilShown("MoneyLabel: 1,270"), game.Show());
        Assert.DoesNotContain("Buy a set of jacks", game.Show());
        game.Run("press ShowcaseScript#3/ShowcaseStoreItem.StartShowcase", "wait 3", "press MenuStore.ButtonBuyClicked");
        Assert.True(game.Until(() => Player.CurrentPlayer.CustomizationChoices.SelectedJack.ItemStoreId == 3));
        // A product id that starts with Constants.PURCHASE_KEY_JACK_PREFIX is a jack: buying it counts for "Buy a set of jacks".
        Assert.True(game.UntilShown("TitleLabel: Buy a set of jacks"), game.Show());
        // 1,270 plus 30 for "Buy a set of jacks" gives 1,300, because a jack bought with money
        // costs no coins.
        Assert.Equal(1300, Coins);
    }

    [Fact]
    public void J42_ShortOfCoinsOffersThePacksAndAPaidPackFinishesTheBuy()
    {
        GameHarness game = OpenStore();
        game.Run("press ShowcaseScript#2/ShowcaseStoreItem.StartShowcase", "wait 3", "press MenuStore.ButtonBuyClicked");
        // The preview reward leaves 270 coins against a price of 300, so the dialog asks for 30
        // more.
        Assert.Contains("You need 30 more coins for that!", game.Show());
        Assert.Contains("2,500\nCoins | $1.99", game.Show());
        game.Run("press Choice0/DialogInsufficientFundsItem.OnClick");
        Assert.Contains("dialog DialogError: There was a problem processing the purchase.", game.Show());
        // An unpaid pack shows the error on top and keeps the short-of-coins dialog open for
        // another choice.
        Assert.True(DialogInsufficientFunds.Instance.Showing);

        game.Run("press DialogError.PositiveActionPressed");
        Unibiller.AnswerPaid = true;
        game.Run("press Choice0/DialogInsufficientFundsItem.OnClick");
        // Once billing answers paid, the pack is credited and the waiting buy goes through,
        // selecting jack 2 and closing the dialog.
        Assert.True(game.Until(() => Player.CurrentPlayer.CustomizationChoices.SelectedJack.ItemStoreId == 2));
        Assert.False(DialogInsufficientFunds.Instance.Showing);
        // 250 + 20 + 1000 - 300, and 30 each for "Spend 100 coins" and "Buy a set of jacks".
        Assert.Equal(1030, Coins);
    }

    [Fact]
    public void J43_RemoveAdsStaysUnpaidUntilATestPaysThenTheButtonGoes()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // RemoveAdsButton is a MenuSettings field; after an unpaid answer it stays active and ads
        // stay enabled.
        GameObject button = Field<GameObject>(EngineHost.FindObjectOfType<MenuSettings>(), "RemoveAdsButton");
        game.Run("press MenuSettings.RemoveAdsPressed");
        Assert.Contains("dialog DialogError: There was a problem processing the purchase.", game.Show());
        Assert.True(button.activeSelf && Player.CurrentPlayer.AdsEnabled);

        game.Run("press DialogError.PositiveActionPressed");
        Unibiller.AnswerPaid = true;
        game.Run("press MenuSettings.RemoveAdsPressed");
        // A paid removal hides the button and turns ads off, and this survives Launch.
        Assert.True(game.Until(() => !button.activeSelf));
        Assert.False(Player.CurrentPlayer.AdsEnabled);

        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.False(Player.CurrentPlayer.AdsEnabled);
    }

    [Fact]
    public void J44_RestoreFindsNothingAndAnUnsentPurchaseIsSentAtTheNextStart()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        game.Run("press MenuSettings.RestorePurchasesPressed");
        // Restoring with nothing bought still reports success and leaves ads on.
        Assert.Contains("dialog DialogSuccess: You did it!", game.Show());
        Assert.True(Player.CurrentPlayer.AdsEnabled);

        Unibiller.AnswerPaid = true;
        // Billing answers paid while the host is offline, so the network error shows and
        // CacheManager keeps the unlock to send later.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        game.Run("press MenuSettings.RemoveAdsPressed");
        Assert.True(game.UntilShown("dialog DialogError: " + ConstantText.DIALOG_ERROR_NETWORK), game.Show());
        game.Run("press DialogError.NegativeActionPressed");
        Assert.True(CacheManager.HasUnlockToSend());

        game.Launch();
        // The first Launch sends the cached unlock, which clears the cache and turns ads off; a
        // second Launch shows ads stay off.
        Assert.True(game.Until(() => !CacheManager.HasUnlockToSend() && Player.CurrentPlayer != null && !Player.CurrentPlayer.AdsEnabled), game.Show());
        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.False(Player.CurrentPlayer.AdsEnabled);
    }

    [Fact]
    public void CoinPriceIsPaidWhenExactlyCoveredAndOneCoinShortAsksForCoins()
    {
        GameHarness game = OpenStore();
        game.Run("press ShowcaseScript#5/ShowcaseStoreItem.StartShowcase", "wait 3");
        // Ball #5 costs 200 coins: with 199 the dialog asks for 1 more, while exactly 200 pays and
        // selects ball 12.
        Coins = 199;
        game.Run("press MenuStore.ButtonBuyClicked");
        Assert.Contains("You need 1 more coins", game.Show());
        game.Run("key escape");
        Assert.False(DialogInsufficientFunds.Instance.Showing);
        Coins = 200;
        game.Run("press MenuStore.ButtonBuyClicked");
        Assert.False(DialogInsufficientFunds.Instance.Showing);
        Assert.True(game.Until(() => Player.CurrentPlayer.CustomizationChoices.SelectedBall.ItemStoreId == 12));
    }

    [Fact]
    public void CoinPacksAreHiddenWhenDisabledOrUnknownAndFadedWhenTooSmall()
    {
        GameHarness game = OpenStore();
        // Pack 1 gets an id with no matching product and pack 2 is disabled, so only pack 0 stays
        // visible.
        Player.CurrentPlayer.CoinPurchaseOptions[1].StringId = Constants.PURCHASE_KEY_COINS_PREFIX + "none";
        Player.CurrentPlayer.CoinPurchaseOptions[2].IsDisabled = true;
        // With 1,500 coins missing, pack 0 is too small, so it is faded to alpha 0.4 and its
        // collider is off. With 1,000 missing it covers the gap and is opaque and tappable again.
        DialogInsufficientFunds.Instance.ShowMessageWithPrice(Coins + 1500);
        DialogInsufficientFundsItem[] choices = Field<DialogInsufficientFundsItem[]>(DialogInsufficientFunds.Instance, "Choices");
        Assert.Equal(new[] { true, false, false }, choices.Select(c => c.gameObject.activeSelf));
        Assert.False(choices[0].collider.enabled);
        Assert.Equal(0.4f, Field<UILabel>(choices[0], "CoinsLabel").alpha);

        DialogInsufficientFunds.Instance.ShowMessageWithPrice(Coins + 1000);
        Assert.True(choices[0].collider.enabled);
        Assert.Equal(1f, Field<UILabel>(choices[0], "CoinsLabel").alpha);
    }

    /// <summary>
    /// A public call that no screen makes reaches its route (the server stand-in answers 501 to a
    /// route it does not have) and src reads the reply: the reply's type, or the error in its place.
    /// </summary>
    private static void Answers<T>(GameHarness game, Func<Action<WebWrapper<T>, object, Exception>, IEnumerator> call)
    {
        WebWrapper<T> reply = game.Call(call);
        // A reply object counts as answered, and so does an error with any code other than 501; on
        // failure the error message is shown.
        Assert.True(reply.Error == null ? reply.ResponseObject != null : reply.Error.ErrorCode != 501, reply.Error?.ErrorMessage);
    }

    [Fact]
    public void PublicStoreAndGameCallsWithNoScreenAnswerThroughTheServer()
    {
        GameHarness game = new GameHarness().SignIn();
        // The request bodies carry only ids, so a refusal from the route passes; only a route that
        // is missing fails.
        WebUpdateSelectedModelRequest model = new WebUpdateSelectedModelRequest { SelectedModelId = 1 };
        WebPlayerStoreUnlockRequest item = new WebPlayerStoreUnlockRequest { ItemStoreId = 1 };
        Answers<WebGameStatus>(game, cb => WebServices.Game.CreateGameFromFacebookInvite(new WebCreateGameFacebookInviteRequest(), cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.UpdateSelectedJack(model, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.UpdateSelectedBall(model, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.UnlockJack(item, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.UnlockBall(item, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.PurchaseCoins(item, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.PurchaseAds(item, cb));
        Answers<WebStoreUpdateResponse>(game, cb => WebServices.Store.PurchaseModifierBundle(item, cb));
        Answers<WebPlayerStatus>(game, cb => WebServices.Store.RestorePurchases(new List<WebRestorePurchasesItem>(), cb));
    }
}
