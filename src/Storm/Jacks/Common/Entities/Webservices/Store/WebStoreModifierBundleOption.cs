/*
 * Store option of type MODIFIER_BUNDLE that adds a description and a list of bundled items, each a
 * name with a quantity label.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebStoreModifierBundleOption : WebStoreOption
    {
        public WebStoreModifierBundleOption()
        {
        }

        public string Description { get; set; }
        public override StoreItemType ItemType { get { return StoreItemType.MODIFIER_BUNDLE; } }

        public List<WebBundleItem> BundleItems { get; set; }
    }
}
