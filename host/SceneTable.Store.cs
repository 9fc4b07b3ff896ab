// The stand-in for the store scene, which is not in the repository (see SceneTable.cs).
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterStoreScenes()
        {
            Scene(Constants.SceneIdentifier.STORE, () =>
            {
                MenuStore menu = Add<MenuStore>();
                // The showcase: the parts its tweens move, the buttons with their captions, the
                // interceptor that is on only while an item is shown.
                Carry(menu, "showcaseBackground", typeof(TweenPosition));
                Carry(menu, "clickInterceptor").SetActive(false);
                GameObject buyOk = Carry(menu, "containerBuyOk", typeof(TweenPosition));
                buyOk.SetActive(false);
                Set(menu, "buttonBuy", Caption(buyOk, "buttonBuy", "Buy"));
                Set(menu, "buttonOk", Caption(buyOk, "buttonOk", "OK"));
                Carry(menu, "buttonClose", typeof(UIButton), typeof(TweenPosition));
                Set(menu, "spotLights", new GameObject[0]);

                // The four pages side by side in the tab scroll view, each with its grid.
                GameObject contents = Carry(menu, "listTabContents", typeof(UIPanel), typeof(UIScrollView));
                GameObject[] pages = new GameObject[4];
                string[] names = { "listJacks", "listBalls", "listBundles", "listCoins" };
                for (int i = 0; i < pages.Length; i++)
                {
                    pages[i] = Carry(menu, names[i], typeof(UIPanel));
                    pages[i].transform.parent = contents.transform;
                    pages[i].transform.localPosition = new Vector3(1000f * i, 0f, 0f);
                    Carry(menu, names[i] + "Grid", typeof(UIGrid)).transform.parent = pages[i].transform;
                }
                Set(menu, "listJacksPrefab", JackBallRow("ListItemJack", menu));
                Set(menu, "listBallsPrefab", JackBallRow("ListItemBall", menu));
                Set(menu, "listBundlesPrefab", BundleRow());
                GameObject coinsGrid = (GameObject)Field(menu, "listCoinsGrid").GetValue(menu);
                CellCoins[] coins = new CellCoins[3];
                for (int i = 0; i < coins.Length; i++)
                {
                    GameObject cell = new GameObject("CellCoins" + i);
                    cell.transform.parent = coinsGrid.transform;
                    cell.AddComponent<UIWidget>();
                    coins[i] = cell.AddComponent<CellCoins>();
                }
                Set(menu, "listCoinsItems", coins);

                // The tabs: radio toggles that scroll to their page, and swipes that flip them.
                SwipeRecognizer swipes = Carry(menu, "fingerGestures", typeof(SwipeRecognizer)).GetComponent<SwipeRecognizer>();
                string[] tabs = { "TabJacks", "TabBalls", "TabBundles", "TabCoins" };
                for (int i = 0; i < tabs.Length; i++)
                {
                    GameObject tab = new GameObject(tabs[i]);
                    UIToggle toggle = tab.AddComponent<UIToggle>();
                    toggle.group = 1;
                    toggle.value = i == 0;
                    ScrollToObject scroll = tab.AddComponent<ScrollToObject>();
                    scroll.MyTabIndex = i;
                    scroll.TargetScrollView = contents.GetComponent<UIScrollView>();
                    scroll.ScrollObjects = pages;
                    scroll.swipeRecognizer = swipes;
                    toggle.onChange.Add(new EventDelegate(scroll, "OnTabPress"));
                }

                // The toast of an achievement earned here (MenuStore listens for them).
                Toast();
            });
        }

        /// <summary>
        /// The insufficient-funds dialog's coin-pack choices, one per pack of the seed, inside the
        /// part it shows; each tells its own dialog of a click and can be faded out of clicks.
        /// </summary>
        private static void InsufficientFundsChoices(DialogInsufficientFunds dialog)
        {
            GameObject shown = new GameObject("DialogUI");
            shown.transform.parent = dialog.transform;
            Set(dialog, "DialogUI", shown);
            DialogInsufficientFundsItem[] choices = new DialogInsufficientFundsItem[3];
            for (int i = 0; i < choices.Length; i++)
            {
                GameObject choice = new GameObject("Choice" + i);
                choice.transform.parent = shown.transform;
                choice.AddComponent<BoxCollider>();
                choices[i] = choice.AddComponent<DialogInsufficientFundsItem>();
                Set(choices[i], "Dialog", dialog);
            }
            Set(dialog, "Choices", choices);
        }

        /// <summary>
        /// A child of the parent carrying a label with its caption.
        /// </summary>
        private static GameObject Caption(GameObject parent, string name, string text)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.AddComponent<UILabel>().text = text;
            return child;
        }

        /// <summary>
        /// A jack or ball row: its showcase part moves itself (showcaseItem is its own object) and
        /// belongs to this scene's store, which the code does not hand it before filling the rest;
        /// the prices sit in the price container, beside the selected caption.
        /// </summary>
        private static GameObject JackBallRow(string name, MenuStore menu)
        {
            GameObject row;
            if (!Prefabs.TryGetValue(name, out row) || row == null)
            {
                row = Row(name, typeof(CellJackBall));
                GameObject showcase = new GameObject("ShowcaseScript");
                showcase.transform.parent = row.transform;
                ShowcaseStoreItem script = showcase.AddComponent<ShowcaseStoreItem>();
                showcase.AddComponent<TweenPosition>();
                script.showcaseItem = showcase;
                Set(row.GetComponent<CellJackBall>(), "ShowcaseScript", script);
                Set(row.GetComponent<CellJackBall>(), "SelectedLabel", Caption(row, "SelectedLabel", "SELECTED"));
                GameObject price = new GameObject("PriceContainer");
                price.transform.parent = row.transform;
                Set(row.GetComponent<CellJackBall>(), "PriceContainer", price);
                Set(row.GetComponent<CellJackBall>(), "PriceCoins", Caption(price, "PriceCoins", "").GetComponent<UILabel>());
                Set(row.GetComponent<CellJackBall>(), "PriceDollars", Caption(price, "PriceDollars", "").GetComponent<UILabel>());
            }
            row.GetComponentInChildren<ShowcaseStoreItem>().menuStore = menu;
            return row;
        }

        /// <summary>
        /// A bundle row with three item lines.
        /// </summary>
        private static GameObject BundleRow()
        {
            GameObject row;
            if (!Prefabs.TryGetValue("ListItemBundle", out row) || row == null)
            {
                row = Row("ListItemBundle", typeof(CellBundle));
                CellBundleItem[] items = new CellBundleItem[3];
                for (int i = 0; i < items.Length; i++)
                {
                    GameObject item = new GameObject("BundleItem" + i);
                    item.transform.parent = row.transform;
                    items[i] = item.AddComponent<CellBundleItem>();
                }
                Set(row.GetComponent<CellBundle>(), "BundleContainers", items);
            }
            return row;
        }
    }
}
