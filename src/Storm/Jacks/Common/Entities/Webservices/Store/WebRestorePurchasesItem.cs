/*
 * Pairs a store purchase id with its transaction receipt for restoring a purchase.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebRestorePurchasesItem
    {
        public WebRestorePurchasesItem()
        {
        }

        public string StorePurchaseId { get; set; }
        public string TransactionReceipt { get; set; }
    }
}
