// Stand-in for Unibill (in-app billing plug-in): a billing stand-in written for this project, not
// the real library. There is no store: Initialise makes the biller ready with a fixed list of the
// game's products, a purchase answers unpaid (onPurchaseFailed), and a restore restores nothing.
// Only a test, through the internal AnswerPaid, can make a purchase answer paid.
using System;
using System.Collections.Generic;

public enum UnibillState
{
    SUCCESS,
    WARNINGS,
    ERROR,
}

public class PurchasableItem
{
    public PurchasableItem(string id, string localizedPriceString)
    {
        Id = id;
        this.localizedPriceString = localizedPriceString;
    }

    public string Id { get; private set; }
    public string localizedPriceString { get; private set; }
}

public class PurchaseEvent
{
    public PurchaseEvent(PurchasableItem purchasedItem, string receipt)
    {
        PurchasedItem = purchasedItem;
        Receipt = receipt;
    }

    public PurchasableItem PurchasedItem { get; private set; }
    public string Receipt { get; private set; }
}

public static class Unibiller
{
    /// <summary>The store's products (Constants.PURCHASE_KEY_*: remove ads and coin packs; the seed's money-priced jack, ball and bundle) with their prices.</summary>
    private static readonly PurchasableItem[] Catalog =
    {
        new PurchasableItem(Constants.PURCHASE_KEY_ADS, "$1.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_COINS_PREFIX + "1000", "$0.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_COINS_PREFIX + "2500", "$1.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_COINS_PREFIX + "6000", "$3.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_JACK_PREFIX + "pirate", "$0.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_BALL_PREFIX + "disco", "$0.99"),
        new PurchasableItem(Constants.PURCHASE_KEY_BUNDLE_PREFIX + "attack", "$1.99"),
    };

    /// <summary>Tests only (through InternalsVisibleTo): when true, a purchase answers paid with a receipt.</summary>
    internal static bool AnswerPaid;

    private static bool sReady;

    /// <summary>The receipts given in this process.</summary>
    private static readonly HashSet<string> Receipts = new HashSet<string>();

    /// <summary>Host side: whether this stand-in gave the receipt (in this process); the server stand-in asks it.</summary>
    public static bool IssuedReceipt(string receipt)
    {
        lock (Receipts) return receipt != null && Receipts.Contains(receipt);
    }

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<bool> onTransactionsRestored;
#pragma warning disable 67 // no store here cancels, defers or refunds; the events exist for their subscribers
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
    public static event Action<PurchasableItem> onPurchaseRefunded;
#pragma warning restore 67

    public static void Initialise()
    {
        sReady = true;
        Action<UnibillState> ready = onBillerReady;
        if (ready != null) ready(UnibillState.SUCCESS);
    }

    /// <summary>The product with this id once the biller is ready; otherwise null.</summary>
    public static PurchasableItem GetPurchasableItemById(string id)
    {
        if (!sReady) return null;
        return Array.Find(Catalog, item => item.Id == id);
    }

    /// <summary>Answers unpaid (onPurchaseFailed), or paid (onPurchaseCompleteEvent) when a test set AnswerPaid.</summary>
    public static void initiatePurchase(PurchasableItem item)
    {
        if (item == null) throw new ArgumentNullException("item");
        if (AnswerPaid)
        {
            // Unique across runs, as a store's transaction ids are: the server takes each one once.
            string receipt = "stand-in-receipt-" + Guid.NewGuid().ToString("N") + "-" + item.Id;
            lock (Receipts) Receipts.Add(receipt);
            Action<PurchaseEvent> complete = onPurchaseCompleteEvent;
            if (complete != null) complete(new PurchaseEvent(item, receipt));
        }
        else
        {
            Action<PurchasableItem> failed = onPurchaseFailed;
            if (failed != null) failed(item);
        }
    }

    /// <summary>Nothing was bought here, so nothing comes back: onTransactionsRestored(true).</summary>
    public static void restoreTransactions()
    {
        Action<bool> restored = onTransactionsRestored;
        if (restored != null) restored(true);
    }
}
