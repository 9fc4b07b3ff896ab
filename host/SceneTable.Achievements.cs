// The stand-in for the achievements scene, which is not in the repository (see SceneTable.cs).
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterAchievementScenes()
        {
            Scene(Constants.SceneIdentifier.ACHIEVEMENTS, () =>
            {
                MenuAchievement menu = Add<MenuAchievement>();
                Carry(menu, "ListGridRoot", typeof(UIGrid));
                Set(menu, "PrefabCellAchievementComplete", Row("CellAchievementCompleted", typeof(CellAchievementCompleted)));
                Set(menu, "PrefabCellAchievementOngoing", Row("CellAchievementOngoing", typeof(CellAchievementOngoing)));
                RepeatableSlot(menu, "AchievementRepeatable1");
                RepeatableSlot(menu, "AchievementRepeatable2");
                RepeatableSlot(menu, "AchievementRepeatable3");
            });
        }

        /// <summary>
        /// A repeatable slot with its two moves (tween group 1 out, 2 in): the out move's end shows
        /// the next goal, the in move's end tells the slot it is done; the checkmark grows in while
        /// the old goal leaves.
        /// </summary>
        public static CellAchievementRepeatable RepeatableSlot(MonoBehaviour owner, string field)
        {
            GameObject slotObject = Carry(owner, field, typeof(CellAchievementRepeatable), typeof(TweenPosition), typeof(TweenPosition));
            CellAchievementRepeatable slot = slotObject.GetComponent<CellAchievementRepeatable>();
            TweenPosition[] moves = slotObject.GetComponents<TweenPosition>();
            moves[0].tweenGroup = 1;
            moves[1].tweenGroup = 2;
            moves[0].onFinished.Add(new EventDelegate(slot, "PlayAchievementCompletedIn"));
            moves[1].onFinished.Add(new EventDelegate(slot, "AnimationCompleted"));
            Carry(slot, "ContainerCheckmark", typeof(TweenScale)).SetActive(false);
            return slot;
        }
    }
}
