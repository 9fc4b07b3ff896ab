/*
 * Store option whose item type is fixed to JACK, inheriting every other field.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Store
{
	public class WebStoreJackOption : WebStoreOption
	{
		public WebStoreJackOption()
		{
		}
		public override StoreItemType ItemType { get { return StoreItemType.JACK; } }
	}
}
