/*
 * Carries one achievement progress update for a player and achievement, with a Progress value and
 * a SetAmount flag; requests in several files send these.
 */
namespace Storm.Jacks.Common.Entities.Achievements
{
	public class AchievementProgressChange
	{
        public AchievementProgressChange()
		{
		}
		
		public int PlayerId{ get; set; }
		public int PlayerAchievementId{ get; set; }
		public int AchievementId{ get; set; }
		public bool Repeatable{ get; set; }
		public float Progress{ get; set; }
		public bool SetAmount{ get; set; }
		public string ExtraInfo{ get; set; }
		public int AchievementUpdateId{ get; set; }
	}
}
