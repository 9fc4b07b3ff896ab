namespace Storm.Jacks.Common.Entities.Webservices.Store
{
	/// <summary>
	/// Coin pack; IsDisabled is a field, not a property.
	/// </summary>
	public class WebStoreCoinOption : WebStoreOption
	{
		public WebStoreCoinOption()
		{
		}
		
		//Payload to unlock this item is the encoded number of coins
		public int CoinAmount{ get; set; }
        public bool IsDisabled;
		public override StoreItemType ItemType { get { return StoreItemType.COINS; } }
	}
}
