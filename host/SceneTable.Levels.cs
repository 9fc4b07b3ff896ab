// The stand-in for the level scenes (TORTUGA, LUCKY_JACKS, BARRACKS, GOLD_RUSH, FAMILY_ROOM, build
// indices 13..17), all alike in their plainest form: Level with its fields, the ball over a floor,
// the catch circle, the "jack" pool with its jack and bomb prefabs, the prepare and attack dialogs,
// the repeatable-achievements panel, the achievement toast and the tutorial overlays. Objects the
// code shows by SetActive(true) start hidden; their tweens play when shown (AutoTweenScript) and
// call the handlers the scene wired to their end.
using System;
using PathologicalGames;
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterLevelScenes()
        {
            for (Constants.SceneIdentifier scene = Constants.SceneIdentifier.TORTUGA; scene <= Constants.SceneIdentifier.FAMILY_ROOM; scene++)
            {
                Scene(scene, BuildLevel);
            }
        }

        private static void BuildLevel()
        {
            // The floor the ball bounces on: its top at y = 0.
            GameObject floor = new GameObject("Floor");
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            floor.transform.localScale = new Vector3(20f, 1f, 20f);
            floor.AddComponent<BoxCollider>();

            Level level = Add<Level>();
            level.gameObject.tag = "Level";

            GameObject ball = new GameObject("Ball");
            ball.tag = "Ball";
            ball.transform.position = new Vector3(0f, 0.6f, -1f);
            ball.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            ball.AddComponent<MeshRenderer>();
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>();
            ball.AddComponent<BallScript>();
            Set(level, "ball", ball);

            // The catch circle, around the ball's height after its first bounce.
            GameObject indicator = Hidden(level, "BallCatchIndicator", typeof(MeshRenderer), typeof(BoxCollider), typeof(BallCatchColliderNotifications));
            indicator.transform.position = new Vector3(0f, 0.45f, -1f);
            indicator.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            indicator.GetComponent<BoxCollider>().isTrigger = true;
            GameObject reticle = Hidden(level, "BallCatchReticle", typeof(UISprite));
            Set(indicator.GetComponent<BallCatchColliderNotifications>(), "BallCatchReticle", reticle.GetComponent<UISprite>());

            GameObject spawn = Carry(level, "jackSpawnLocation");
            spawn.transform.position = new Vector3(1.5f, 0.2f, 1f);
            SpawnPool pool = PoolManager.Pools.Create("jack");
            GameObject jack = Prefab("jack", typeof(MeshRenderer), typeof(Rigidbody), typeof(MeshCollider), typeof(JackScript));
            jack.tag = "Jacks";
            jack.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            pool.AddPrefab(jack.transform);
            GameObject bomb = Prefab("bomb", typeof(MeshRenderer), typeof(Rigidbody), typeof(MeshCollider), typeof(SphereCollider), typeof(BombScript));
            bomb.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
            pool.AddPrefab(bomb.transform);

            // The power bar: its fill plays each time the bar is shown.
            GameObject bar = Hidden(level, "PowerBar", typeof(UISprite), typeof(TweenFill), typeof(AutoTweenScript), typeof(BoxCollider));
            bar.transform.position = new Vector3(0f, 10f, 10f);
            bar.GetComponent<BoxCollider>().isTrigger = true;
            Set(level, "PowerAnimation", bar.GetComponent<TweenFill>());
            OnFinished(bar, level, "PowerBarTweenCompleted");

            OnFinished(Hidden(level, "freezeSprite", typeof(UISprite), typeof(TweenAlpha)), level, "FreezeAnimationDone");
            OnFinished(Hidden(level, "VignetteSprite", typeof(UISprite), typeof(TweenAlpha)), level, "VignetteAnimationDone");
            OnFinished(Hidden(level, "ThrowTransitionTextFail", typeof(UILabel), typeof(TweenScale), typeof(AutoTweenScript)), level, "TweenScaleFailFinished");
            OnFinished(Hidden(level, "ThrowTransitionTextSuccess", typeof(UILabel), typeof(TweenScale), typeof(AutoTweenScript)), level, "TweenScaleSuccessFinished");
            OnFinished(Hidden(level, "ThrowTransitionPrepare", typeof(UILabel), typeof(TweenPosition), typeof(AutoTweenScript)), level, "ThrowTransiationPrepareFinished");
            Hidden(level, "SpriteDimBackground", typeof(UISprite), typeof(TweenAlpha), typeof(AutoTweenScript));
            Carry(level, "FreeCatchContainer", typeof(UIWidget), typeof(TweenPosition), typeof(TweenWidth));
            Carry(level, "FreeCatchSlash", typeof(UISprite), typeof(TweenFill));

            GameObject panel = Hidden(level, "ContinuousAchievementListGameObject", typeof(MenuAchievementsRepeatable), typeof(TweenScale), typeof(AutoTweenScript));
            OnFinished(panel, panel.GetComponent<MenuAchievementsRepeatable>(), "GrowAnimationComplete");
            RepeatableSlot(panel.GetComponent<MenuAchievementsRepeatable>(), "Achievement1");
            RepeatableSlot(panel.GetComponent<MenuAchievementsRepeatable>(), "Achievement2");
            RepeatableSlot(panel.GetComponent<MenuAchievementsRepeatable>(), "Achievement3");

            DialogPrepare prepare = Hidden(level, "PrepareDialog", typeof(DialogPrepare), typeof(TweenScale), typeof(AutoTweenScript)).GetComponent<DialogPrepare>();
            OnFinished(prepare.gameObject, prepare, "AnimationComplete");
            UILabel coins = Carry(prepare, "CoinBalance", typeof(UILabel)).GetComponent<UILabel>();
            Carry(prepare, "OpponentModifierBomb", typeof(UIToggle));
            Carry(prepare, "OpponentModifierQuake", typeof(UIToggle));
            Carry(prepare, "OpponentModifierWacky", typeof(UIToggle));
            Item(prepare, "SelfModifierBigJacks", "SelfModifierBigJacksToggled", coins);
            Item(prepare, "SelfModifierFreeze", "SelfModifierFreezeToggled", coins);
            Item(prepare, "SelfModifierFreeCatch", "SelfModifierFreeCatchToggled", coins);
            GameObject opponentPanel = new GameObject("OpponentModifiers");
            opponentPanel.transform.parent = prepare.transform;
            Set(prepare, "ItemsToHideInPracticeMode", new[] { opponentPanel });

            DialogAttack attack = Hidden(level, "AttackDialog", typeof(DialogAttack), typeof(TweenScale), typeof(AutoTweenScript)).GetComponent<DialogAttack>();
            OnFinished(attack.gameObject, attack, "AnimationComplete");
            coins = Carry(attack, "CoinBalance", typeof(UILabel)).GetComponent<UILabel>();
            Item(attack, "SelfModifierBomb", "SelfModifierBombToggled", coins);
            Item(attack, "SelfModifierQuake", "SelfModifierQuakeToggled", coins);
            Item(attack, "SelfModifierWacky", "SelfModifierWackyToggled", coins);

            // The toast of an achievement earned in the level.
            Toast();

            // The tutorial's overlays: the info steps pause the game while shown.
            TutorialScript tutorial = Hidden(level, "Tutorial", typeof(TutorialScript)).GetComponent<TutorialScript>();
            foreach (string step in new[] { "a1", "a3", "b1", "b5", "c1" })
            {
                Hidden(tutorial, step, typeof(TutorialStep));
            }
            Hidden(tutorial, "a4", typeof(TutorialStepA4));
            Hidden(tutorial, "b3", typeof(TutorialStepB3));
            Hidden(tutorial, "c1b", typeof(TutorialStepC1B));
            Set(tutorial, "ThrowBarCollider", bar.GetComponent<BoxCollider>());
        }

        /// <summary>
        /// The field's object, hidden until the code shows it.
        /// </summary>
        private static GameObject Hidden(Component owner, string field, params Type[] components)
        {
            GameObject child = Carry(owner, field, components);
            child.SetActive(false);
            return child;
        }

        /// <summary>
        /// A boost or attack slot of a dialog: its toggle is the item's own and runs the dialog's
        /// handler; the price it adds or takes back shows on the dialog's coin label.
        /// </summary>
        private static void Item(DialogPrepareAttack dialog, string field, string handler, UILabel coins)
        {
            GameObject item = Carry(dialog, field, typeof(UIToggle), typeof(DialogPrepareAttackItem));
            UIToggle toggle = item.GetComponent<UIToggle>();
            Set(item.GetComponent<DialogPrepareAttackItem>(), "SelectedToggle", toggle);
            Set(item.GetComponent<DialogPrepareAttackItem>(), "PlayerBalanceLabel", coins);
            toggle.onChange.Add(new EventDelegate(dialog, handler));
        }
    }
}
