/*
 * Store option whose item type is fixed to ADS; every other field comes from WebStoreOption.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebStoreAdsOption : WebStoreOption
    {
        public WebStoreAdsOption()
            : base()
        {
        }

        public override StoreItemType ItemType { get { return StoreItemType.ADS; } }
    }
}
