/*
 * Key that pairs an achievement category with an integer extra value, so achievements can be
 * grouped in a dictionary and sorted. Equality and the hash both use only those two fields, so two
 * separate instances with the same pair match as the same key. Comparison orders by category first
 * and then by extra.
 */
using System;
using Storm.Jacks.Logging;
using Storm.Jacks.Common.Achievements;

public class AchievementGroup :IComparable<AchievementGroup>
{
    public AchievementCategory.AchievementCategoryType Category;
    public int Extra;

    public AchievementGroup(AchievementCategory.AchievementCategoryType category, int extra)
    {
        Category = category;
        Extra = extra;
    }

    int IComparable<AchievementGroup>.CompareTo(AchievementGroup other)
    {
        LoggingUtils.Log("CompareTo hit");
        var result =  Category.CompareTo(other.Category);
        if (result == 0)
        {
            return Extra.CompareTo(other.Extra);
        }
        return result;
    }

    public override bool Equals(object obj)
    {
        var achievementGroup = obj as AchievementGroup;
        if (achievementGroup == null)
        {
            return false;
        }
        return Category == achievementGroup.Category && Extra == achievementGroup.Extra;
    }

    public override int GetHashCode()
    {
        // The hash mixes both fields with seed 23 and multiplier 37. For example, category 2 with
        // extra 5 gives (23*37+2)*37+5 = 31566. Overflow wraps in the default unchecked context.
        int hash = 23;
        hash = hash*37 + (int)Category;
        hash = hash*37 + Extra;
        return hash;
    }
}
