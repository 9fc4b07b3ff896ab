/*
 * Plays sound effects by name through SoundManager. PlaySFXSound maps each SoundType either to a
 * randomly chosen win or lose clip name or to its lower-cased enum name. It then applies a
 * per-clip volume scale when one is listed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The representation of all AudioSources that need to play clips.
/// </summary>
public static class AudioUtils
{
    #region SharedGlobalAudioSources
    private static readonly string[] SOUNDS_LOSE = new string[] { "lose_01", "lose_02", "lose_03", "lose_04", "lose_05", "lose_06", "lose_07", "lose_08", "lose_09", "lose_10", "lose_11", "lose_12", "lose_13", "lose_14" };
    private static readonly string[] SOUNDS_WIN = new string[] { "win_01", "win_02", "win_03", "win_04", "win_05", "win_06", "win_07", "win_08", "win_09", "win_10", "win_11", "win_12", "win_13", "win_14" };

    /// <summary>
    /// Each key must equal the lower-cased SoundType name, since that is the string looked up. Each
    /// value replaces the default scale of 1.
    /// </summary>
    private static readonly Dictionary<string, float> AudioVolumeAdjustments = new Dictionary<string, float>
    {
        // these have multiple sound source clips
        {"achievement_completion", 0.6f },

        // these came into the build with too low of volume
        {"jack_collect", 5.0f },
        {"jack_throw", 1.5f },
    };

    private static string GetRandomFile(string[] soundList)
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Length - 1 can
        // be picked; with 14 names that is 0 to 13.
        return soundList[UnityEngine.Random.Range(0, soundList.Length)];
    }
    #endregion //StaticsAudioSources

    #region SoundTypes_AudiSructures
    /// <summary>
    /// The types of audio that can be played, mapping to various sound resources and AudioSources.
    /// </summary>
    public enum SoundType
    {
        ACHIEVEMENT_COMPLETION,
        BALL_BOUNCE,
        BALL_CATCH,
        BALL_CATCH_MISS,
        BALL_THROW,
        BUTTON_PRESS,
        FAME_FILL,
        JACK_COLLECT,
        JACK_THROW,
        LOSE,
        MODIFIER_BOMB,
        MODIFIER_FREEZE,
        MODIFIER_QUAKE,
        MODIFIER_WACKY_BALL,
        NOTIFICATION,
        SLOW_MOTION,
        TOGGLE_PRESS,
        WIN,
        ROUND_COMPLETED,
        ROUND_FAILED
    }
    #endregion //SoundTypes_AudiSructures

    /// <summary>
    /// Plays the sfx sound.
    /// </summary>
    /// <returns>The sfx sound.</returns>
    /// <param name="soundtype">Soundtype.</param>
    public static AudioSource PlaySFXSound(SoundType soundtype)
    {
        // these are a special way--we want to play a random choice among a group of sounds in the audioclip folder
        switch (soundtype)
        {
            case SoundType.WIN:
                return PlayWinLossSFXSound(GetRandomFile(SOUNDS_WIN));

            case SoundType.LOSE:
                return PlayWinLossSFXSound(GetRandomFile(SOUNDS_LOSE));
        }

        // most of the sfx are just straight up enum name naming conventions (with lower case)
        return PlaySFXSound(soundtype.ToString().ToLower());
    }

    private static AudioSource PlaySFXSound(string soundName)
    {
        // some clips are too loud/not loud enough (see list above); the default scale is 1.0
        float volumeScale = 1f;
        // TryGetValue sets the out value to 0 on a miss, so it must be reset to 1, or unlisted
        // clips would play at zero scale.
        if (!AudioVolumeAdjustments.TryGetValue(soundName, out volumeScale))
        {
            volumeScale = 1f;
        }

        return SoundManager.PlaySFX(soundName, false, 0f, volumeScale);
    }

    private static AudioSource PlayWinLossSFXSound(string soundName)
    {
        // Win and lose clips skip the volume table and play at scale 1 with the OnlyDuckMusic
        // ducking setting.
        return SoundManager.PlaySFX(soundName, false, 0.0f, 1f, 1f, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
    }
}
