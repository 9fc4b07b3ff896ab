/*
 * Holds one player's achievement record and moves its progress toward a maximum, marking it
 * completed once progress reaches that maximum. SetProgress replaces the value and AddProgress
 * increments it; both clamp to MaxProgress and return true when the result lands on it. Equality
 * and hashing both use PlayerAchievementId alone, so two records with the same id count as one in
 * hashed collections.
 */
using System;
using Storm.Jacks.Common.Achievements;

namespace Storm.Jacks.Common.Achievement
{
	public class WebAchievement : IEquatable<WebAchievement>
	{
		int achievementId;
		int playerAchievementId;
		AchievementCategory.AchievementCategoryType groupId;
		double maxProgress;
		double progress;
		bool completed;
		string achievementName;
		int coinValue;
		bool repeatable;
		string additionalInfo;
		int extraValue;
		
		#region Properties
		
		public int AchievementId { get { return achievementId; } set { achievementId = value; } }
		public int PlayerAchievementId { get { return playerAchievementId; } set { playerAchievementId = value; } }
		public AchievementCategory.AchievementCategoryType GroupId { get { return groupId; } set { groupId = value; } }
		public double MaxProgress { get {return maxProgress; } set { maxProgress = value; } }
		public double Progress { get { return progress; } set { progress = value; } }
		public bool Completed { get { return completed; } set { completed = value; } }
		public string Name { get { return achievementName; } set { achievementName = value; } }
		public int CoinValue { get { return coinValue; } set { coinValue = value; } }
		public bool Repeatable { get { return repeatable; } set { repeatable = value; } }
		
		public string AdditionalInfo { get{ return additionalInfo; } set{ additionalInfo = value; } }
		
		public int ExtraValue { get{ return extraValue; } set{ extraValue = value; } }
		
		#endregion
		
		public WebAchievement()
		{
		}

		/// <summary>
		/// Returns false and changes nothing once Completed is set. Example: MaxProgress 10,
		/// SetProgress(12) stores 10, sets Completed and returns true; any later call returns
		/// false.
		/// </summary>
		public bool SetProgress(double amount)
		{
			if (!Completed)
			{
				Progress = amount;

				if (Progress > MaxProgress)
					Progress = MaxProgress;

				if (Progress == MaxProgress)
				{
					Completed = true;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Has no Completed check, so on a finished record with MaxProgress 10 and Progress 10,
		/// AddProgress(1) gives 11, clamps back to 10 and returns true again.
		/// </summary>
		public bool AddProgress(double amount)
		{
			Progress += amount;

			if (Progress > MaxProgress)
				Progress = MaxProgress;

			if (Progress == MaxProgress)
			{
				Completed = true;
				return true;
			}

			return false;
		}

        #region IEquatable implementation

        /// <summary>
        /// Only PlayerAchievementId is compared; a null argument is never equal.
        /// </summary>
        public bool Equals(WebAchievement other)
        {
            if (other == null)
                return false;

            return PlayerAchievementId == other.PlayerAchievementId;
        }

        #endregion

        public override int GetHashCode()
        {
            return PlayerAchievementId.GetHashCode();
        }
	}
}
