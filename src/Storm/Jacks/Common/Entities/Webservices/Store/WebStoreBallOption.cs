/*
 * Store option whose item type is fixed to BALL, inheriting every other field.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Store
{
	public class WebStoreBallOption : WebStoreOption
	{
		public WebStoreBallOption()
		{
		}
		
		public override StoreItemType ItemType { get { return StoreItemType.BALL; } }
	}
}
