/*
 * Adapts the shared achievement manager to the current player. It supplies the player's ID and
 * achievement lists, allows processing only in NORMAL game mode, and sends every progress or info
 * change to the cache manager. Completing an achievement marks repeatables done, records an
 * analytics event, adds the coins to the player's balance, shows the in-game notice and then calls
 * any listeners. Completed repeatables collect in a list until ResetRecentlyCompletedRepeatables
 * clears it, and one shared instance is created on the first Instance call.
 */
using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Achievements;
using Common.Achievements;
using Storm.Jacks.Common.Achievements;

namespace Storm.Jacks.Achievement
{
    public class AchievementManagerClient : AchievementManager
    {
        public delegate void OnAchievementCompleted(WebAchievement achievement);

        private static AchievementManagerClient sAchievementManager;

        /// <summary>
        /// Multicast delegate; it is null when no listener is attached, so it is checked before
        /// each call.
        /// </summary>
        private OnAchievementCompleted AchievementCompleteListeners;

        /// <summary>
        /// Grows with every completed repeatable and is emptied only by
        /// ResetRecentlyCompletedRepeatables.
        /// </summary>
        private List<WebAchievement> CompletedRepeatables = new List<WebAchievement>();

        public void AddCompleteListener(OnAchievementCompleted completedMethod)
        {
            AchievementCompleteListeners += completedMethod;
        }

        public void RemoveCompleteListener(OnAchievementCompleted completeMethod)
        {
            AchievementCompleteListeners -= completeMethod;
        }

        protected override bool ShouldProcessAchievements()
        {
            return Level.GameType == Level.GameModeType.NORMAL;
        }

        protected override int GetCurrentPlayerId()
        {
            // Requires Player.CurrentPlayer to be set, as do the other members that read it.
            return Player.CurrentPlayer.CurrentPlayer.PlayerId;
        }

        protected override List<WebAchievement> GetAchievements()
        {
            return Player.CurrentPlayer.PlayerAchievements;
        }

        protected override List<WebAchievement> GetActiveRepeatables()
        {
            return Player.CurrentPlayer.PlayerActiveRepeatables;
        }

        protected override void SetProgress(WebAchievement achievement, float progress)
        {
            // Completed achievements are left untouched, so no further change is sent for them.
            if (achievement.Completed)
                return;

            base.SetProgress(achievement, progress);

            AchievementProgressChange achievementProgressChange = new AchievementProgressChange();
            achievementProgressChange.AchievementId = achievement.AchievementId;
            achievementProgressChange.ExtraInfo = achievement.AdditionalInfo;
            achievementProgressChange.PlayerAchievementId = achievement.PlayerAchievementId;
            achievementProgressChange.PlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId;
            achievementProgressChange.Progress = progress;
            achievementProgressChange.Repeatable = achievement.Repeatable;
            // The change carries the new progress value with SetAmount set, and it is passed on
            // with removePrevious true.
            achievementProgressChange.SetAmount = true;

            AchievementProgressUpdated(achievementProgressChange, true);
        }

        protected override void UpdateAdditionalInfo(WebAchievement achievement, string additionalInfo)
        {
            if (achievement.Completed)
                return;

            base.UpdateAdditionalInfo(achievement, additionalInfo);

            AchievementProgressChange achievementProgressChange = new AchievementProgressChange();
            achievementProgressChange.AchievementId = achievement.AchievementId;
            achievementProgressChange.ExtraInfo = achievement.AdditionalInfo;
            achievementProgressChange.PlayerAchievementId = achievement.PlayerAchievementId;
            achievementProgressChange.PlayerId = Player.CurrentPlayer.CurrentPlayer.PlayerId;
            // Progress is resent unchanged, so the cached change carries the new extra info along
            // with the current value.
            achievementProgressChange.Progress = (float)achievement.Progress;
            achievementProgressChange.Repeatable = achievement.Repeatable;
            achievementProgressChange.SetAmount = true;

            AchievementProgressUpdated(achievementProgressChange, true);
        }

        protected override void AchievementCompleted(WebAchievement achievement)
        {
            if (achievement.Repeatable)
            {
                CompletedRepeatables.Add(achievement);

                // Remove it from activeRepeatables
                List<WebAchievement> activeRepeatables = Player.CurrentPlayer.PlayerRepeatables;
                // Repeatables are matched by PlayerAchievementId in the player's PlayerRepeatables
                // list, and every match is marked completed before ResetRepeatableAchievements
                // runs.
                for (int i = 0; i < activeRepeatables.Count; i++)
                {
                    WebAchievement repeatable = activeRepeatables[i];

                    if (repeatable.PlayerAchievementId == achievement.PlayerAchievementId)
                    {
                        repeatable.Completed = true;
                    }
                }
                ResetRepeatableAchievements();
            }

            // Analytics is recorded first; then the achievement's CoinValue is added to the
            // player's local currency balance.
            Analytics.RegisterEvent(Analytics.CategoryType.ACHIEVEMENTS, Analytics.ActionType.ACHIEVEMENT_COMPLETED, achievement.AchievementId + "", 0);

            // Give the user the coins
            Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance += achievement.CoinValue;

            Storm.Jacks.Logging.LoggingUtils.Log("Achievement earned! " + achievement.Name);

            // The catch swallows any error from the in-game display; the listeners are told after it.
            try
            {
                InGameAchievement.Instance.EarnAchievement(achievement);
            }
            catch (Exception)
            {
            }
            // Listeners run last, after the coins and the in-game notice, so they see the updated
            // balance.
            if (AchievementCompleteListeners != null)
            {
                AchievementCompleteListeners(achievement);
            }
        }

        protected override void AchievementProgressUpdated(AchievementProgressChange achievementProgressChange, bool removePrevious = false)
        {
            // Non-repeatable changes skip the loop and go only to the cache.
            if (achievementProgressChange.Repeatable)
            {
                // Update progress on activeRepeatable, no stat should be more than 10 actives so its ok even if we loop
                List<WebAchievement> activeRepeatables = Player.CurrentPlayer.PlayerRepeatables;
                for (int i = 0; i < activeRepeatables.Count; i++)
                {
                    WebAchievement repeatable = activeRepeatables[i];

                    if (repeatable.PlayerAchievementId == achievementProgressChange.PlayerAchievementId)
                    {
                        repeatable.Progress = achievementProgressChange.Progress;
                    }
                }
            }

            // Update it in the cache as well!

            CacheManager.AddAchievementUpdate(achievementProgressChange, removePrevious);
        }

        /// <summary>
        /// Returns the live list, not a copy, so a later reset also empties what the caller holds.
        /// </summary>
        public List<WebAchievement> GetRecentlyCompletedRepeatables()
        {
            return CompletedRepeatables;
        }

        public void ResetRecentlyCompletedRepeatables()
        {
            CompletedRepeatables.Clear();
        }

        /// <summary>
        /// Created lazily on the first call; every later call returns the same object.
        /// </summary>
        public static AchievementManagerClient Instance()
        {
            if (sAchievementManager == null)
            {
                sAchievementManager = new AchievementManagerClient();
            }

            return sAchievementManager;
        }
    }
}
