/*
 * Groups the store's jack, ball and modifier bundle options into separate typed lists, one kind
 * per list.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebStoreOptions
    {
        public WebStoreOptions()
        {
        }

        public List<WebStoreJackOption> JackOptions { get; set; }
        public List<WebStoreBallOption> BallOptions { get; set; }
        public List<WebStoreModifierBundleOption> ModifierBundleOptions { get; set; }
    }
}
