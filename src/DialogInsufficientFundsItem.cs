using UnityEngine;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Logging;

/// <summary>
/// object holding insufficient funds information, contained by DialogInsufficientFunds
/// </summary>
public class DialogInsufficientFundsItem : MonoBehaviour
{
    // fade of hidden objects
    private const float DISABLED_ALPHA = 0.4f;
    // show alpha of objects
    private const float ENABLED_ALPHA = 1f;
    // sprite holding logo of specific cost
    [SerializeField]
    private UISprite DisplayItem;
    // DialogInsufficientFunds gives this data
    [SerializeField]
    private DialogInsufficientFunds Dialog;
    // number of coins option gives
    [SerializeField]
    private UILabel CoinsLabel;
    // cost of option
    [SerializeField]
    private UILabel PriceLabel;
	
	// remember option
	private WebStoreCoinOption Option;
	
	/// <summary>
	/// sets option specific to this cell
	/// </summary>
	/// <param name='option'>
	/// option
	/// </param>
	/// <param name='coinsNeeded'>
	/// coins needed to buy item, used to find if we can afford option
	/// </param>
	public void SetOption(WebStoreCoinOption option, int coinsNeeded) {
		Option = option;
		
		// Disabled options are hidden entirely, not faded.
		if (Option.IsDisabled) {
			SetChoiceVisiblity(false);
			return;
		}
		
		SetChoiceVisiblity(true);
		
		var itemInfo = InAppUtils.GetInAppInfoForItem(option.StringId);
        // Options with no store info are hidden, so no price is shown without it.
        if (itemInfo == null)
        {
            SetChoiceVisiblity(false);
            return;
        }
		SetDetails(Option.CoinAmount, itemInfo == null ? "N/A" : itemInfo.localizedPriceString);

		// An option smaller than the need stays visible but faded and unclickable; for example, a
		// 300-coin pack when 500 are needed.
		if(Option.CoinAmount < coinsNeeded){
			SetChoiceAvailable(false);
		} else{
			SetChoiceAvailable(true);
		}
	}
	
	/// <summary>
	/// set labels
	/// </summary>
	/// <param name='coins'>
	/// coins
	/// </param>
	/// <param name='cost'>
	/// cost
	/// </param>
	private void SetDetails(int coins, string cost) {
		// The coin count is drawn above the word "Coins" on a second line.
		CoinsLabel.text = string.Format("{0}\nCoins", coins.ToCommaString());
		PriceLabel.text = cost;
	}
	
	/// <summary>
	/// sets cell visibility
	/// </summary>
	/// <param name='visible'>
	/// is visible
	/// </param>
	private void SetChoiceVisiblity(bool visible) {
		gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// If not available fade out tile
	/// </summary>
	/// <param name='available'>
	/// can we buy
	/// </param>
	private void SetChoiceAvailable(bool available) {
		// Turning off the collider stops NGUI sending OnClick, so a faded option cannot be bought.
		if(!available){
			// hide collider (turns of all clicking)
			collider.enabled = false;
			DisplayItem.alpha = DISABLED_ALPHA;
			CoinsLabel.alpha = DISABLED_ALPHA;
		} else {
			// show collider
			collider.enabled = true;
			DisplayItem.alpha = ENABLED_ALPHA;
			CoinsLabel.alpha = ENABLED_ALPHA;
		}
	}

    /// <summary>
    /// Function called by Unity when this object is clicked
    /// </summary>
	private void OnClick() {

        LoggingUtils.Log("Clicked");
        Dialog.ItemClicked(Option);
	}
}
