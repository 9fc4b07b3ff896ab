/*
 * Routes in-app purchases between the game, the Unibiller SDK and the game's web store service,
 * and reports each outcome to registered listeners. Initialize subscribes the static SDK handlers
 * and starts the SDK. After that, the shared BillerState gates SDK purchases and restores so that
 * only one SDK operation runs at a time, and the completion handlers return it to INITIALIZED.
 * Coin unlocks and already-owned items skip the SDK and go straight to the web service. Real-money
 * purchases reach the web service only after the SDK reports completion with a receipt. A failed
 * web call is retried through a dialog or cached, and a cached request is resent the next time the
 * biller becomes ready.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Achievements;
using Storm.Jacks.Logging;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservices.Log;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Common.Entities.Webservices;

// Wrapper around the Unibiller SDK
public class InAppUtils {
	/// <summary>
	/// INITIALIZING is set just before Unibiller.Initialise and is replaced in UnibillBillerReady.
	/// PURCHASING and RESTORING_PURCHASES mark an SDK operation in flight. Any state other than
	/// INITIALIZED makes PurchaseItem and RestorePurchases fail at once to their listeners.
	/// </summary>
	private enum BillerState {
		NOT_INITIALIZED,
		INITIALIZED,
		INITIALIZING,
		INITIALIZE_FAILED,
		PURCHASING,
		RESTORING_PURCHASES
	}

	/// <summary>
	/// PurchaseComplete receives the server response and the request that produced it; the request
	/// is null when the request object was not a WebPlayerStoreUnlockRequest.
	/// </summary>
	public interface IItemPurchaseListener {
		void PurchaseComplete(WebStoreUpdateResponse response, WebPlayerStoreUnlockRequest requestObject);
		void PurchaseFailed(string message, Exception ex);
	}

	public interface IItemRestoreListener {
		void RestoreComplete();
		void RestoreFailed();
	}
	
	/// <summary>
	/// Shared by every static entry point; it is written both from public calls and from the SDK
	/// event handlers.
	/// </summary>
	private static BillerState State = BillerState.NOT_INITIALIZED;
	
	/// <summary>
	/// Listeners are called in list order, and an exception from one is swallowed so the rest still
	/// run. Whether this list or the restore list is empty also decides if a retry dialog and sound
	/// are used.
	/// </summary>
	private static List<IItemPurchaseListener> purchaseCompleteCallbacks = new List<IItemPurchaseListener>();
	
	private static List<IItemRestoreListener> restoreCompleteCallbacks = new List<IItemRestoreListener>();
	
	/// <summary>
	/// Filled through the out parameter in GetGenericRequest. After a successful reply it is passed
	/// to ClearAchievementUpdatesToSend, so each new request overwrites the id of the previous one.
	/// </summary>
	private static int LastAchievementId = 0;

	public static PurchasableItem GetInAppInfoForItem(string itemId) {
		return Unibiller.GetPurchasableItemById(itemId);
	}

	/// <summary>
	/// Calls made while initializing or already initialized do nothing. After INITIALIZE_FAILED it
	/// calls Unibiller.Initialise again without subscribing a second time, because the handlers
	/// were already added on the first call and adding them twice would run each callback twice.
	/// </summary>
	public static void Initialize() {
		if (State == BillerState.NOT_INITIALIZED || State == BillerState.INITIALIZE_FAILED) {
			if (State == BillerState.NOT_INITIALIZED) {
				Unibiller.onBillerReady += UnibillBillerReady;
				Unibiller.onPurchaseCancelled += UnibillPurchaseCancelled;
				Unibiller.onPurchaseCompleteEvent += UnibillPurchaseCompleted;
				Unibiller.onPurchaseFailed += UnibillPurchaseFailed;
				Unibiller.onPurchaseRefunded += UnibillPurchaseRefunded;
				Unibiller.onPurchaseDeferred += UnibillPurchaseDeferred;
				Unibiller.onTransactionsRestored += UnibillTransactionsRestored;
			}

			State = BillerState.INITIALIZING;
			Unibiller.Initialise();
		}
	}

	public static void AddRestoreListener(IItemRestoreListener listener) {
		restoreCompleteCallbacks.Add(listener);
	}

	public static void RemoveRestoreListener(IItemRestoreListener listener) {
		restoreCompleteCallbacks.Remove(listener);
	}

	public static void AddPurchaseListener(IItemPurchaseListener listener) {
		purchaseCompleteCallbacks.Add(listener);
	}

	public static void RemovePurchaseListener(IItemPurchaseListener listener) {
		purchaseCompleteCallbacks.Remove(listener);
	}

	/// <summary>
	/// Applies the server's balance and customization to the current player, then records
	/// achievement events, then notifies listeners. The achievement step sits in its own try block
	/// so a failure there cannot stop listeners from hearing of the success.
	/// </summary>
	private static void NotifyPurchaseComplete(WebStoreUpdateResponse response, object requestObject = null) {
		if (response != null) {
			// Update Player Balance
			Player.CurrentPlayer.Balance = response.PlayerBalance;
		
			// Update Player Customization
			Player.CurrentPlayer.CustomizationChoices = response.PlayerCustomization;
		}
		
		// If they are removing ads, disable ads
		// Send bought event to achievements
		try {
			WebPlayerStoreUnlockRequest request = requestObject as WebPlayerStoreUnlockRequest;
			
			if (request != null) {
				// Coins spent are counted only when the server reports that items changed, so
				// re-equipping an owned item does not count as spending.
				if (response.ItemsChanged && request.UnlockableViaCoins) {
					AchievementManagerClient.Instance().CoinsSpent(request.PricePaid);
				}
				
				switch (request.UnlockItemType) {
				case WebStoreOption.StoreItemType.ADS:
					// Don't show ads anymore
					Player.CurrentPlayer.AdsEnabled = false;
					break;
					case WebStoreOption.StoreItemType.COINS:
					// A coin pack counts as a purchase only if the server applied a change.
					if (response.ItemsChanged) {
						AchievementManagerClient.Instance().ItemPurchased(AchievementCategory.Extras.BuyItemTypeYXTimes.COINS);
					}
					break;
				case WebStoreOption.StoreItemType.BALL:
					// The selection is counted every time, even without a change, so equipping an
					// owned item still counts toward the change-item achievement.
					AchievementManagerClient.Instance().ItemSelected(AchievementCategory.Extras.ChangeItemTypeYXTimes.BALL);
					if (response.ItemsChanged) { // The item changed, not just equipped someone else's bought item
						if (!request.UnlockableViaCoins || request.PricePaid > 0) { // Ignore item purchased when item is just being unlocked in through coins, but allow coin unlocks with multiple awards unlocks (Silver bonding: Size B etc.)
							AchievementManagerClient.Instance().ItemPurchased(AchievementCategory.Extras.BuyItemTypeYXTimes.BALL);
						}
					}
					break;
				case WebStoreOption.StoreItemType.JACK:
					AchievementManagerClient.Instance().ItemSelected(AchievementCategory.Extras.ChangeItemTypeYXTimes.JACK);
					if (response.ItemsChanged) { // The item changed, not just equipped someone else's bought item
						if (!request.UnlockableViaCoins || request.PricePaid > 0) { // Ignore item purchased when item is just being unlocked in through coins, but allow coin unlocks with multiple awards unlocks (Silver bonding: Size B etc.)
							AchievementManagerClient.Instance().ItemPurchased(AchievementCategory.Extras.BuyItemTypeYXTimes.JACK);
						}
					}
					break;
				case WebStoreOption.StoreItemType.MODIFIER_BUNDLE:
					if (response.ItemsChanged) {
						AchievementManagerClient.Instance().ItemPurchased(AchievementCategory.Extras.BuyItemTypeYXTimes.JACK); // yes, this should be the Jack category
					}
					break;
				}
			}
		} catch (Exception) {
		}

		// Send to listeners.
		for (int i = 0; i < purchaseCompleteCallbacks.Count; ++i) {
			try {
				purchaseCompleteCallbacks[i].PurchaseComplete(response, requestObject as WebPlayerStoreUnlockRequest);
			} catch (Exception) {
			}
		}
	}

	private static void NotifyPurchaseFailed(string message, Exception ex) {
		for (int i = 0; i < purchaseCompleteCallbacks.Count; ++i) {
			try {
				purchaseCompleteCallbacks[i].PurchaseFailed(message, ex);
			} catch (Exception) {
			}
		}	
	}

	private static void NotifyRestoreComplete() {
		for (int i = 0; i < restoreCompleteCallbacks.Count; ++i) {
			try {
				restoreCompleteCallbacks[i].RestoreComplete();
			} catch (Exception) {
			}
		}	
	}
	
	private static void NotifyRestoreFailed() {
		for (int i = 0; i < restoreCompleteCallbacks.Count; ++i) {
			try {
				restoreCompleteCallbacks[i].RestoreFailed();
			} catch (Exception) {
			}
		}	
	}

	// Tell the in app store system to restore all transactions
	public static void RestorePurchases() {
		// A restore needs the SDK to be idle. In any other state, listeners get RestoreFailed at
		// once and no SDK call is made.
		switch (State) {
			case BillerState.INITIALIZED:

				State = BillerState.RESTORING_PURCHASES;
				Unibiller.restoreTransactions();

				break;
			default:
				NotifyRestoreFailed();
				break;
		}
	}

	// Pulls them up Google for Play or iTunes with the specified item
	private static void PurchaseItem(string itemId) {
		PurchaseItem(GetInAppInfoForItem(itemId));
	}

	/// <summary>
	/// Example: if State is still PURCHASING from an earlier tap, a second call only logs the state
	/// and sends PurchaseFailed with the network error text; it does not start a second SDK
	/// purchase.
	/// </summary>
	private static void PurchaseItem(PurchasableItem item) {
		switch (State) {
			case BillerState.INITIALIZED:
				State = BillerState.PURCHASING;

				// The server log call is wrapped so that a logging failure cannot stop the
				// purchase from starting.
				try {
					LoggingUtils.LogToServer("InApp", "Initialized. Attempting to start purchase for " + item.Id, DialogError.Instance);
				} catch (Exception) {
				}

				Unibiller.initiatePurchase(item);

				break;
			default:
				LoggingUtils.Log("Invalid state for purchasing: " + (State).ToString());

				NotifyPurchaseFailed(ConstantText.DIALOG_ERROR_NETWORK, new Exception("Invalid state for purchasing"));
				break;
		}
	}

	/// <summary>
	/// Caches the request without its achievement changes. UnibillBillerReady later resends the
	/// cached request as it is.
	/// </summary>
	private static void CacheWebRequest(WebPlayerStoreUnlockRequest request) {
		if (request == null) {
			return;
		}
		
		request.AchievementChanges = null;
		
		CacheManager.SaveUnlockRequest(request);
	}
	
	/// <summary>
	/// On error, listeners hear of the failure first. If any purchase or restore listener is
	/// registered, a dialog offers retry, which resends the same request, or cancel, which caches
	/// it. With no listeners the request is cached without asking. On success, saving null clears
	/// any cached unlock, the achievement updates sent with the request are removed, and
	/// NotifyPurchaseComplete runs.
	/// </summary>
	private static void PurchaseWebCallback(WebWrapper<WebStoreUpdateResponse> response, object requestObject, Exception ex) {
		string error;
		
		if (WebErrorHandler.ResponseHasError(response, ex, out error)) {
			NotifyPurchaseFailed(error, ex);
			
			if (purchaseCompleteCallbacks.Count > 0 || restoreCompleteCallbacks.Count > 0) {
				DialogError.Instance.ShowMessageWithCancelRetry(error ?? ConstantText.DIALOG_ERROR_NETWORK, delegate {
					// Try sending off the purchase again
					SendPurchaseToWeb(requestObject as WebPlayerStoreUnlockRequest);
                    }, delegate {
                    // Save it off for later, so we don't lose it
                    CacheWebRequest(requestObject as WebPlayerStoreUnlockRequest);
				});	
			} else {
				CacheWebRequest(requestObject as WebPlayerStoreUnlockRequest);
			}
		} else {
			CacheManager.SaveUnlockRequest(null);
			CacheManager.ClearAchievementUpdatesToSend(LastAchievementId);
			
			NotifyPurchaseComplete(response.ResponseObject, requestObject);
        }
	}

	/// <summary>
	/// With cachedForLater set, AchievementChanges stays null and LastAchievementId is left
	/// unchanged. Otherwise the queued achievement updates are attached and their id is stored in
	/// LastAchievementId.
	/// </summary>
	private static WebPlayerStoreUnlockRequest GetGenericRequest(bool cachedForLater = false) {
		return new WebPlayerStoreUnlockRequest() {
			AchievementChanges = cachedForLater ? null : CacheManager.GetAchievementUpdatesToSend(out LastAchievementId),
		};
	}

	/// <summary>
	/// Builds the request for an SDK purchase. The store product id and the receipt identify the
	/// purchase, so the request is never marked as a coin unlock.
	/// </summary>
	private static void SendPurchaseToWeb(string storeId, string receipt, WebStoreOption.StoreItemType itemType) {
		WebPlayerStoreUnlockRequest request = GetGenericRequest();
		request.StringId = storeId;
		request.TransactionNotes = receipt;
		
		// Unused here, but needs to be set
		request.ItemStoreId = -1;
		
		// Unused, but needs to be set
		request.UnlockItemType = itemType;
		request.UnlockableViaCoins = false;

		SendPurchaseToWeb(request);
	}

	/// <summary>
	/// Builds the request for a coin unlock or an already-owned item. It is identified by
	/// ItemStoreId and price and carries no receipt.
	/// </summary>
	private static void SendPurchaseToWeb(WebStoreOption option) {
		WebPlayerStoreUnlockRequest request = GetGenericRequest();
		request.StringId = null;
		request.TransactionNotes = null;
		request.PricePaid = option.Cost;
		request.ItemStoreId = option.StoreItemId;
		request.UnlockItemType = option.ItemType;
		request.UnlockableViaCoins = option.UnlockableViaCoins;

		SendPurchaseToWeb(request);
	}
	
	private static void SendPurchaseToWeb(WebPlayerStoreUnlockRequest request) {
		bool playSound = (purchaseCompleteCallbacks.Count > 0 || restoreCompleteCallbacks.Count > 0); // only play the sound if we are going to display the popup
		// DialogError.Instance runs the coroutine because StartCoroutine needs a MonoBehaviour.
		// The reply arrives in PurchaseWebCallback.
		DialogError.Instance.StartCoroutine(WebServices.Store.PurchaseItem(request, PurchaseWebCallback, playSound));
	}

	/// <summary>
	/// Example: an owned item with UnlockableViaCoins false still takes the web path. An unowned
	/// real-money item goes to the SDK by its StringId and reaches the web only through
	/// CallbackSuccess.
	/// </summary>
	public static void PurchaseItem(WebStoreOption option) {
		if (option.UnlockableViaCoins || option.Owned) {
			// Either they are purchasing/unlocking this through coins, or this is an item bought by someone else, but selectable by this player
			SendPurchaseToWeb(option);
		} else {
			PurchaseItem(option.StringId);
		}
	}

	#region Unibill CallBacks

	/// <summary>
	/// Sets the state back to INITIALIZED before the web call, so another SDK purchase can start
	/// while the server is contacted. The product id prefix picks the item type, and an id that
	/// matches no prefix stays MODIFIER_BUNDLE.
	/// </summary>
	private static void CallbackSuccess(PurchaseEvent item) {
		State = BillerState.INITIALIZED;

		// Mapping for analytics		
		WebStoreOption.StoreItemType storeItemType = WebStoreOption.StoreItemType.MODIFIER_BUNDLE;
		try {
			if (item.PurchasedItem.Id.Equals("com.caldaro.jacks.remove_ads")) {
				storeItemType = WebStoreOption.StoreItemType.ADS;
			} else if (item.PurchasedItem.Id.StartsWith("com.caldaro.jacks.ball_")) {
				storeItemType = WebStoreOption.StoreItemType.BALL;
			} else if (item.PurchasedItem.Id.StartsWith("com.caldaro.jacks.coins_")) {
				storeItemType = WebStoreOption.StoreItemType.COINS;
			} else if (item.PurchasedItem.Id.StartsWith("com.caldaro.jacks.jack_")) {
				storeItemType = WebStoreOption.StoreItemType.JACK;
			} else if (item.PurchasedItem.Id.StartsWith("com.caldaro.jacks.bundle_")) {
				storeItemType = WebStoreOption.StoreItemType.MODIFIER_BUNDLE;
			}
		} catch (Exception) {
		}
		SendPurchaseToWeb(item.PurchasedItem.Id, item.Receipt, storeItemType);
	}
	
	/// <summary>
	/// Resets the state so the SDK accepts new purchases. Listeners get the same support text both
	/// as the message and inside the exception.
	/// </summary>
	private static void CallbackIncomplete() {
		State = BillerState.INITIALIZED;
		
		// Tell them that there was a problem
		NotifyPurchaseFailed(
			"There was a problem processing the purchase. " + 
			"Please contact support if you believe the purchase was completed.", 
			new Exception("There was a problem processing the purchase. " + 
			"Please contact support if you believe the purchase was completed.")
			);
	}

	/// <summary>
	/// SUCCESS and WARNINGS both count as ready. ERROR and any other result set INITIALIZE_FAILED,
	/// which lets Initialize try again. Once ready, any request cached by an earlier failed web
	/// call is resent.
	/// </summary>
	private static void UnibillBillerReady(UnibillState result) {

		switch (result) {
			case UnibillState.SUCCESS:
				State = BillerState.INITIALIZED;
				break;
			case UnibillState.WARNINGS:
				State = BillerState.INITIALIZED;
				LoggingUtils.LogWarning("Warnings initializing in-app purchases: " + (result).ToString());
				break;
			case UnibillState.ERROR:
				State = BillerState.INITIALIZE_FAILED;
				LoggingUtils.LogError("Error initializing in-app purchases: " + (result).ToString());
				break;
			default:
				State = BillerState.INITIALIZE_FAILED;
				break;
		}

		if (State == BillerState.INITIALIZED) {
			// Send again a request that failed, is there is one
			if (CacheManager.HasUnlockToSend()) {
				SendPurchaseToWeb(CacheManager.GetUnlockRequest());
			}
		}
	}

	/// <summary>
	/// The dialog is shown to the user here, and CallbackIncomplete then resets the state and
	/// notifies listeners. The log and dialog calls are wrapped so the reset always happens.
	/// </summary>
	private static void UnibillPurchaseFailed(PurchasableItem item) {
		LoggingUtils.Log("Failed purchasing: " + item.Id);

		try {
			LoggingUtils.LogToServer("InApp", "Purchase failed! " + item.Id, DialogError.Instance);
		} catch (Exception) {
		}

		// Tell them we are having problems (shows the user something, so they know it isn't completely silent)
		try {
			DialogError.Instance.ShowMessageWithOK("There was a problem processing the purchase. Please contact support if you believe the purchase was completed.", null);
		} catch(Exception) {
		}

		CallbackIncomplete();
	}

	/// <summary>
	/// A cancel only resets the state; listeners get no failure call.
	/// </summary>
	private static void UnibillPurchaseCancelled(PurchasableItem item) {
		LoggingUtils.Log("Cancelled purchasing: " + item.Id);

		try {
			LoggingUtils.LogToServer("InApp", "Purchase cancelled " + item.Id, DialogError.Instance);
		} catch (Exception) {
		}

		State = BillerState.INITIALIZED;
	}

	private static void UnibillPurchaseCompleted(PurchaseEvent item) {
		LoggingUtils.Log("Purchased: " + item.PurchasedItem.Id);

		try {
			LoggingUtils.LogToServer("InApp", "Purchase complete " + item.PurchasedItem.Id, DialogError.Instance);
		} catch (Exception) {
		}

		CallbackSuccess(item);
	}

	/// <summary>
	/// Only shows a pending message. No listener is notified and no web request is sent.
	/// </summary>
	private static void UnibillPurchaseDeferred(PurchasableItem item) {
		// Tell them that the unlock is pending...
		DialogSuccess.Instance.ShowMessageWithOK("Your purchase is pending. Upon approval, it will be processed and delivered.", null, true);
	}

	private static void UnibillPurchaseRefunded(PurchasableItem item) {
		LoggingUtils.Log("Purchase refunded: " + item.Id);
	}
	
	/// <summary>
	/// Listeners get RestoreComplete whether success is true or false. The state returns to
	/// INITIALIZED only after they have run.
	/// </summary>
	private static void UnibillTransactionsRestored(bool success) {
		LoggingUtils.Log("Transactions restored: " + success);
		
		NotifyRestoreComplete();
		
		State = BillerState.INITIALIZED;
	}

	#endregion
}
