/*
 * Shakes the main camera for the length of a throw. PerformOneTimePerThrowEvent saves the camera's
 * pose and starts the quake sound. It then runs ShakeCamera as a coroutine on the caller's
 * MonoBehaviour, because the modifier cannot host one itself. The coroutine jitters the camera
 * around the saved pose until the level leaves the Playing and BallBouncedOnce states. It then
 * restores the camera and stops the sound.
 */
using System.Collections;

using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Logging;
using Storm.Jacks.Modifiers;

using UnityEngine;

public class EarthquakeModifier : Modifier
{
    /// <summary>
    /// Radius of the position jitter and base of the rotation jitter; currentShake is set to it
    /// once and not changed afterwards.
    /// </summary>
    private const float SHAKE_INTENSITY = 0.01f;

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private float currentShake;
    private AudioSource sound;

    public override string Name
    {
        get { return "Earthquake"; }
    }

    public override short Cost
    {
        get { return 60; }
    }

    public override ModifierType ModType
    {
        get { return ModifierType.earthquake; }
    }

    public override void PerformOneTimePerThrowEvent(MonoBehaviour behaviour)
    {
        LoggingUtils.Log("earthquake starting");
        currentShake = SHAKE_INTENSITY;
        // Captured before the coroutine starts because every shake frame offsets from this pose
        // and the end of the coroutine restores it.
        originalPosition = Camera.main.transform.position;
        originalRotation = Camera.main.transform.rotation;
        sound = AudioUtils.PlaySFXSound(AudioUtils.SoundType.MODIFIER_QUAKE);
        behaviour.StartCoroutine(ShakeCamera());
    }

    private IEnumerator ShakeCamera()
    {
        LoggingUtils.Log("Shake camera getting called");
        // If the state has already moved on when the coroutine starts, the loop is skipped and the
        // camera is restored at once.
        while (Level.getInstance().LevelState == Level.GameState.Playing || 
               Level.getInstance().LevelState == Level.GameState.BallBouncedOnce)
        {
            // Compares against FreezeModifier.AdjustedTimeScale (0.01), so the shake pauses while
            // time is frozen.
            if (Time.timeScale == FreezeModifier.AdjustedTimeScale) 
            {
                yield return new WaitForSeconds(Time.fixedDeltaTime * 2);
            }
            else
            {
                Camera.main.transform.position = originalPosition
                    + Random.insideUnitSphere * currentShake;
                // Each quaternion component is nudged by up to 0.01 × 0.01 × 40 = ±0.004, or ±0.02
                // for y, giving a small wobble around the saved rotation.
                Camera.main.transform.rotation =
                    new Quaternion(originalRotation.x
                        + Random.Range(-currentShake,currentShake)
                        * SHAKE_INTENSITY * 40,
                        originalRotation.y + Random.Range(-currentShake,currentShake)
                        * SHAKE_INTENSITY * 200,
                        originalRotation.z + Random.Range(-currentShake,currentShake)
                        * SHAKE_INTENSITY * 40,
                        originalRotation.w + Random.Range(-currentShake,currentShake)
                        * SHAKE_INTENSITY * 40);
                // WaitForSeconds counts scaled time, so a new offset is drawn every two fixed
                // timesteps of game time.
                yield return new WaitForSeconds(Time.fixedDeltaTime * 2);
            }
        }

        Camera.main.transform.position = originalPosition;
        Camera.main.transform.rotation = originalRotation;

        if (sound != null)
        {
            sound.Stop();
        }
    }
}
