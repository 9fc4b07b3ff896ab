/*
 * Abstract base for store entries, holding price, ownership, selection and naming fields, with
 * each subclass fixing ItemType by overriding the abstract getter. StoreItemType has one value per
 * subclass in these files plus UNKNOWN.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public abstract class WebStoreOption
    {
        public abstract StoreItemType ItemType { get; }

        protected WebStoreOption()
        {
        }

        public enum StoreItemType
        {
            JACK,
            BALL,
            COINS,
            MODIFIER_BUNDLE,
            ADS,
            UNKNOWN
        }

        public int StoreItemId { get; set; }
        public string DisplayName { get; set; }
        public bool UnlockableViaCoins { get; set; }
        public int Cost { get; set; }
        public string TextureName { get; set; }
        public string StringId { get; set; }
        public bool Owned { get; set; }
        public bool Selected { get; set; }
    }
}
