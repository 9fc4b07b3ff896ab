/*
 * Achievements menu that, when started, fills three fixed repeatable slots and a scrolling grid.
 * LoadAchievementsIntoList runs as a coroutine. The first three active repeatables go to the
 * serialized slots, and completed achievements get grid cells directly. For incomplete ones only
 * the lowest MaxProgress per GroupId and ExtraValue pair is kept and then listed. After the frame
 * ends the grid is repositioned, and a second later the scroll view gets a widget collider.
 */
using System.Collections;
using System.Collections.Generic;
using Storm.Jacks.Logging;
using Storm.Jacks.Common.Achievement;
using UnityEngine;

public class MenuAchievement : Menu
{    
    [SerializeField]
    GameObject ListGridRoot;
    [SerializeField]
    UIScrollView ListScrollRoot;

    [SerializeField]
    GameObject PrefabCellAchievementComplete;
    [SerializeField]
    GameObject PrefabCellAchievementOngoing;

    [SerializeField]
    CellAchievementRepeatable AchievementRepeatable1;
    [SerializeField]
    CellAchievementRepeatable AchievementRepeatable2;
    [SerializeField]
    CellAchievementRepeatable AchievementRepeatable3;

    /// <summary>
    /// Keys compare by value through AchievementGroup, so achievements with the same GroupId and
    /// ExtraValue share one entry.
    /// </summary>
    Dictionary<AchievementGroup, WebAchievement> EasiestAchievements = new Dictionary<AchievementGroup, WebAchievement>();

    protected override void Start()
    {
        base.Start();

        StartCoroutine(LoadAchievementsIntoList());
    }

    IEnumerator LoadAchievementsIntoList()
    {
        //Load repeatable achievements
        for (int a = 0; a < Player.CurrentPlayer.PlayerActiveRepeatables.Count; a++)
        {
            var achievement = Player.CurrentPlayer.PlayerActiveRepeatables[a];
            CellAchievementRepeatable script = null;
            // Slots fill in list order. A fourth active repeatable logs and ends the loop, so any
            // beyond three are not shown.
            if (a == 0)
                script = AchievementRepeatable1;
            else if (a == 1)
                script = AchievementRepeatable2;
            else if (a == 2)
                script = AchievementRepeatable3;
            else
            {
                LoggingUtils.Log("Too many repeatables!");
                break;
            }
            script.SetAchievement(achievement);
        }

        for (int a = 0; a < Player.CurrentPlayer.PlayerAchievements.Count; a++)
        {
            var achievement = Player.CurrentPlayer.PlayerAchievements[a];
            // Repeatables are only logged here and still go through the branches below, where
            // AttachToGrid makes no cell for them. An incomplete repeatable can still take a group
            // entry, and that group then shows no cell.
            if (achievement.Repeatable)
            {
                LoggingUtils.Log(achievement.Name + ":" + achievement.PlayerAchievementId + " " + a + "/" + Player.CurrentPlayer.PlayerAchievements.Count);
            }
            if (achievement.Completed)
            {
                // The name is 02_ plus the zero-padded list index, so index 7 gives 02_0007.
                // Ongoing cells use 01_, which puts them before completed ones in name order.
                var cellName = string.Format("02_{0:0000}", a);
                CellAchievement.AttachToGrid(ListGridRoot,
                                             ListScrollRoot,
                                             PrefabCellAchievementComplete,
                                             PrefabCellAchievementOngoing,
                                             achievement,
                                             cellName);
            }
            else
            {
                var key = new AchievementGroup(achievement.GroupId, achievement.ExtraValue);
                if (!EasiestAchievements.ContainsKey(key))
                {
                    EasiestAchievements.Add(key, achievement);
                }
                else
                {
                    // Only a strictly smaller MaxProgress replaces the kept entry, so on a tie the
                    // earlier one stays: maxima 10, 5, 5 keep the first 5.
                    if (achievement.MaxProgress < EasiestAchievements[key].MaxProgress)
                        EasiestAchievements[key] = achievement;
                }
            }
        }

        int count = 0;
        // Dictionary enumeration order is not defined, so the 01_ numbering need not follow
        // insertion order.
        foreach (var achievement in EasiestAchievements.Values)
        {
            var cellName = string.Format("01_{0:0000}", count);
            CellAchievement.AttachToGrid(ListGridRoot,
                                         ListScrollRoot,
                                         PrefabCellAchievementComplete,
                                         PrefabCellAchievementOngoing,
                                         achievement,
                                         cellName);
            count++;
        }

        //Give the items time to load
        yield return new WaitForEndOfFrame();
        ListGridRoot.GetComponent<UIGrid>().Reposition();
        yield return new WaitForSeconds(1.0f);
        NGUITools.AddWidgetCollider(ListScrollRoot.gameObject);
    }
}
