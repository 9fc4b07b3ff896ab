/*
 * Orders web achievements by ascending PlayerAchievementId for sorts that take an IComparer, using
 * the id type's own CompareTo.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Utilities
{
	public class PlayerAchievementIdSorter : IComparer<Storm.Jacks.Common.Achievement.WebAchievement>
	{
		public PlayerAchievementIdSorter ()
		{
		}

		int IComparer<Storm.Jacks.Common.Achievement.WebAchievement>.Compare(Storm.Jacks.Common.Achievement.WebAchievement first, Storm.Jacks.Common.Achievement.WebAchievement second)
		{
			return first.PlayerAchievementId.CompareTo(second.PlayerAchievementId);
		}
	}
}
