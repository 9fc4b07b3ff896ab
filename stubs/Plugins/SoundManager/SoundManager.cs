// Stand-in for SoundManagerPro's SoundManager (audio plug-in): a small replacement written for this
// project, not the real library. There is no audio device: playing logs the clip name, its volume and
// whether effects are muted ("SoundManager: button_press volume 1", "... muted") and hands back an
// AudioSource on a child object named after the clip (one per clip, reused) with the volume asked for;
// nothing sounds. MuteSFX mutes the effects.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    private static bool sMutedSFX;

    private static GameObject sHolder;
    private static readonly Dictionary<string, AudioSource> sSources = new Dictionary<string, AudioSource>();

    public static AudioSource PlaySFX(string clipName, bool looping, float delay, float volume)
    {
        return PlaySFX(clipName, looping, delay, volume, 1f, Vector3.zero, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
    }

    public static AudioSource PlaySFX(string clipName, bool looping, float delay, float volume, float pitch, Vector3 location,
        Action<AudioSource> runOnEndFunction, SoundDuckingSetting duckingSetting, float duckVolume, float unduckTime)
    {
        AudioSource source = SourceFor(clipName);
        source.volume = volume;
        source.mute = sMutedSFX;
        Debug.Log("SoundManager: " + clipName + " volume " + volume + (sMutedSFX ? " muted" : ""));
        return source;
    }

    /// <summary>Mutes (true) or unmutes every effect, those playing and those to come.</summary>
    public static void MuteSFX(bool toggle)
    {
        sMutedSFX = toggle;
        foreach (AudioSource source in sSources.Values)
        {
            if (source != null) source.mute = toggle;
        }
    }

    /// <summary>Stops every effect's AudioSource.</summary>
    public static void StopSFX()
    {
        foreach (AudioSource source in sSources.Values)
        {
            if (source != null) source.Stop();
        }
    }

    private static AudioSource SourceFor(string clipName)
    {
        if (sHolder == null)
        {
            sHolder = new GameObject("SoundManager");
            UnityEngine.Object.DontDestroyOnLoad(sHolder);
            sSources.Clear();
        }
        AudioSource source;
        if (sSources.TryGetValue(clipName, out source) && source != null) return source;
        GameObject go = new GameObject(clipName);
        go.transform.parent = sHolder.transform;
        source = go.AddComponent<AudioSource>();
        sSources[clipName] = source;
        return source;
    }
}
