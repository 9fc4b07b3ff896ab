/*
 * Holds two achievements: first is shown leaving, second replaces it.
 */
using Storm.Jacks.Common.Achievement;

public class AchievementSwitch
{
    public WebAchievement first { get; set; }
    public WebAchievement second { get; set; }
}
