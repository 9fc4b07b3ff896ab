/*
 * Asks to unlock a store item named by store id and string id, with the price paid, notes, whether
 * coins can pay for it, its item type, and achievement changes to apply alongside.
 */
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservices.Store;
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebPlayerStoreUnlockRequest
	{
		public WebPlayerStoreUnlockRequest()
		{
		
		}
		
		public int ItemStoreId { get; set; }
		
		public int PricePaid { get; set; }
		public string TransactionNotes { get; set; }
		public string StringId { get; set; }
	    public bool UnlockableViaCoins { get; set; }
		public WebStoreOption.StoreItemType UnlockItemType { get; set; }
		 
	    public List<AchievementProgressChange> AchievementChanges { get; set; }
	}
}
