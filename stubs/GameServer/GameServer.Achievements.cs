// A stand-in for the game's server, not the real server: the achievement routes (see GameServer.cs).
using System.Linq;
using Storm.Jacks.Common.Achievement;
using Texts = Storm.Jacks.Common.Entities.ConstantText;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>
        /// What skipping a repeatable achievement costs.
        /// </summary>
        private const int SkipCost = 50;

        partial void AddAchievementRoutes()
        {
            routes["Achievement.SkipAchievement"] = (true, SkipAchievement);
        }

        /// <summary>
        /// Body WebSkipAchievementRequest. Takes the coins, drops the player's open repeatable and
        /// gives a fresh one of its kind (a new PlayerAchievementId, so it comes last). Reply: the
        /// open repeatables.
        /// </summary>
        private object SkipAchievement(Call call)
        {
            Account account = call.Player;
            WebSkipAchievementRequest request = call.Read<WebSkipAchievementRequest>() ?? new WebSkipAchievementRequest();
            WebAchievement achievement = account.Achievements
                .FirstOrDefault(a => a.PlayerAchievementId == request.PlayerAchievementId && a.Repeatable && !a.Completed);
            if (achievement == null)
            {
                return Fail(404, "There is no such achievement to skip.");
            }

            if (account.Coins < SkipCost)
            {
                return Fail(402, string.Format(global::ConstantText.DIALOG_ERROR_NOT_ENOUGH_MONEY, (SkipCost - account.Coins).ToString("N0")));
            }

            account.Coins -= SkipCost;
            account.Achievements.Remove(achievement);
            EnsureAchievements(account);
            return Ok(account.Achievements.Where(a => a.Repeatable && !a.Completed).ToList());
        }
    }
}
