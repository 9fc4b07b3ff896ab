/*
 * Stores the selected jack and ball ids and the balance as independent settable fields.
 */
using Storm.Jacks.Common.Entities.Webservices.Currency;

namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebStoreUpdateResponseOld
    {
        public int SelectedJackId { get; set; }
        public int SelectedBallId { get; set; }
        public WebBalance PlayerBalance { get; set; }
    }
}
