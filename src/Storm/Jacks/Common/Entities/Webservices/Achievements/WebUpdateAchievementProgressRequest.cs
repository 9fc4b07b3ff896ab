/*
 * Sends a batch of achievement progress changes as any IEnumerable of them.
 */
using Storm.Jacks.Common.Entities.Achievements;
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Achievements
{
	public class WebUpdateAchievementProgressRequest
	{
		public WebUpdateAchievementProgressRequest()
		{
		}
		
		public IEnumerable<AchievementProgressChange> AchievementProgression
		{
			get;
			set;
		}
	}
}
