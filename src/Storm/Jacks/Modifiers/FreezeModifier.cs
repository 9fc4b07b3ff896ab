using UnityEngine;

using System.Collections;

using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Logging;
using Storm.Jacks.Modifiers;

namespace Storm.Jacks.Modifiers
{
    /// <summary>
    /// Modifier for freezeing time in the airspace. Only actually does anything on the starting throw,
    /// as the sprite is tied to the throwing jack and can only pop up once.
    /// </summary>
    public class FreezeModifier : Modifier
    {
        private const float timeToDelayInSeconds = 1.5f;
        /// <summary>
        /// EarthquakeModifier detects a freeze by comparing Time.timeScale with this same value, so
        /// the two must match.
        /// </summary>
        public const float AdjustedTimeScale = 0.01f;

        private float TimeScaleBeforeFreeze;

        public override string Name
        {
            get { return "Freeze"; }
        }
        public override short Cost
        {
            get { return 50; }
        }
        public override ModifierType ModType
        {
            get { return ModifierType.freeze; }
        }

        public override void PerformTopOfThrowEvent(MonoBehaviour behaviour, GameObject freezeSprite)
        {
            LoggingUtils.Log("Top of throw in freeze");
            behaviour.StartCoroutine(FreezeTime(behaviour, freezeSprite));
        }

        private IEnumerator FreezeTime(MonoBehaviour behaviour, GameObject freezeSprite)
        {
            // Store original state
            TimeScaleBeforeFreeze = Time.timeScale;

            // Start the fade-in 
            TimeUtils.AdjustTimeScale(AdjustedTimeScale, true);
            freezeSprite.SetActive(true);
            freezeSprite.GetComponent<TweenAlpha>().PlayForward();
            // The tween is reset after being told to play, so the fade starts from its first
            // frame.
            freezeSprite.GetComponent<TweenAlpha>().ResetToBeginning();

           AudioUtils.PlaySFXSound(AudioUtils.SoundType.MODIFIER_FREEZE);

            // Hold back the system
            float start = Time.realtimeSinceStartup;
            // Counts in real time, because scaled time barely advances at a 0.01 time scale; 1.5
            // real seconds is about 0.015 seconds of game time.
            while (Time.realtimeSinceStartup < start + timeToDelayInSeconds)
            {
                yield return null;
            }

            // Undo!
            TimeUtils.AdjustTimeScale(TimeScaleBeforeFreeze, true);
            freezeSprite.GetComponent<TweenAlpha>().PlayReverse();
        }
    }
}
