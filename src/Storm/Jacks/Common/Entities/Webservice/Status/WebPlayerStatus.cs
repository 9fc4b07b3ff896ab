/*
 * Bundles what the client needs about the signed-in player in one object: profile, active and past
 * games, system status, achievements, balances, coin store options and the ad setting.
 * PlayerActiveRepeatables derives the repeatables to show from PlayerRepeatables on every read.
 */
using System;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservices.Currency;
using Storm.Jacks.Common.Entities.Webservices.Store;
using System.Collections.Generic;
using Storm.Jacks.Common.Utilities;

namespace Storm.Jacks.Common.Entities.Webservice.Status
{
	public class WebPlayerStatus
	{
		public WebPlayerStatus()
		{
		}

		public WebPlayer CurrentPlayer{ get; set; }
		
		//This includes the game over state
		public List<Game.WebGameStatus> ActiveGames{ get; set; }
		
		//This includes the game over state
		public List<Game.WebGameStatus> PastGames{ get; set; }
		
		public WebSystemStatus SystemStatus{ get; set; }
		
		public List<WebAchievement> PlayerAchievements{ get; set; }
		
		public List<WebAchievement> PlayerRepeatables{ get; set; }
		
		/// <summary>
		/// Drops completed repeatables, sorts the rest with PlayerAchievementIdSorter and keeps at
		/// most ACTIVE_CONTINUOUS_ACHIEVEMENT_COUNT; returns null, not an empty list, when
		/// PlayerRepeatables is null.
		/// </summary>
		public List<WebAchievement> PlayerActiveRepeatables 
		{ 
			get 
			{
				if(PlayerRepeatables != null)
				{
					var r = new List<WebAchievement>();
					for(int i = 0; i < PlayerRepeatables.Count; i++)
					{
						var item = PlayerRepeatables[i];
						if(!item.Completed)
						{
							r.Add(item);
						}
					}
					r.Sort(new PlayerAchievementIdSorter());
					// Math.Min keeps GetRange in bounds: two incomplete items give two, five give
					// three.
					return r.GetRange(0, Math.Min(r.Count, global::Common.Entities.CommonConstants.ACTIVE_CONTINUOUS_ACHIEVEMENT_COUNT));
				}
				
				return null;
			}
		}

		public WebBalance Balance{ get; set; }
		
		public WebPlayerFacebookStatus FacebookStatus{ get; set; }
		
		public WebPlayerCustomizationChoices CustomizationChoices{ get; set; }

		public List<WebStoreCoinOption> CoinPurchaseOptions { get; set; }

        public bool AdsEnabled { get; set; }
	}
}
