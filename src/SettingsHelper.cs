using Common.Entities;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs so they survive a restart.
/// </summary>
public static class SettingsHelper
{
    private const string PREFS_KEY_DEFAULTS_SET = "settings_defaults_set";
    private const string PREFS_KEY_BACKGROUND_MUSIC = "settings_background_music";
    private const string PREFS_KEY_SFX_SOUNDS = "settings_sfx_sounds";
    private const string PREFS_KEY_NOTIFICATIONS_GAMEPLAY = "settings_notifications_gameplay";
    private const string PREFS_KEY_NOTIFICATIONS_ADS = "settings_notifications_ads";
    private const string PREFS_KEY_TUTORIAL_COMPLETED = "settings_tutorial_completed";
    private const string PREFS_KEY_TURNS_UNTIL_RATE = "settings_turns_until_rate_dialog";

    /// <summary>
    /// Turns played before the rate dialog is offered again.
    /// </summary>
    private const int TURNS_UNTIL_RATE_DIALOG = 25;

    /// <summary>
    /// Sets every setting to its default the first time the game runs; later calls keep what the
    /// player chose.
    /// </summary>
    public static void SetDefaultsIfNeccessary()
    {
        if (PlayerPrefs.GetInt(PREFS_KEY_DEFAULTS_SET, 0) == 1)
        {
            // The sound manager does not keep the effects' mute across runs.
            SoundManager.MuteSFX(!SFXSounds);
            return;
        }
        BackgroundMusic = true;
        SFXSounds = true;
        NotificationsGameplay = true;
        NotificationsAds = true;
        TutorialCompleted = false;
        TurnsLeftUntilRateDialog = TURNS_UNTIL_RATE_DIALOG;
        SetBool(PREFS_KEY_DEFAULTS_SET, true);
    }

    public static bool BackgroundMusic
    {
        get { return GetBool(PREFS_KEY_BACKGROUND_MUSIC); }
        set { SetBool(PREFS_KEY_BACKGROUND_MUSIC, value); }
    }

    /// <summary>
    /// Also mutes or unmutes the sound effects.
    /// </summary>
    public static bool SFXSounds
    {
        get { return GetBool(PREFS_KEY_SFX_SOUNDS); }
        set
        {
            SetBool(PREFS_KEY_SFX_SOUNDS, value);
            SoundManager.MuteSFX(!value);
        }
    }

    /// <summary>
    /// Also subscribes or unsubscribes this device to the gameplay push tag.
    /// </summary>
    public static bool NotificationsGameplay
    {
        get { return GetBool(PREFS_KEY_NOTIFICATIONS_GAMEPLAY); }
        set
        {
            SetBool(PREFS_KEY_NOTIFICATIONS_GAMEPLAY, value);
            PushHelper.SetTagSubscribed(CommonConstants.PUSH_TAG_NOTIFICATIONS_GAMEPLAY, value);
        }
    }

    /// <summary>
    /// Also subscribes or unsubscribes this device to the ads push tag.
    /// </summary>
    public static bool NotificationsAds
    {
        get { return GetBool(PREFS_KEY_NOTIFICATIONS_ADS); }
        set
        {
            SetBool(PREFS_KEY_NOTIFICATIONS_ADS, value);
            PushHelper.SetTagSubscribed(CommonConstants.PUSH_TAG_NOTIFICATIONS_ADS, value);
        }
    }

    public static bool TutorialCompleted
    {
        get { return GetBool(PREFS_KEY_TUTORIAL_COMPLETED); }
        set { SetBool(PREFS_KEY_TUTORIAL_COMPLETED, value); }
    }

    /// <summary>
    /// -1 never asks again, 0 shows the rate dialog now, more counts turns down to it.
    /// </summary>
    public static int TurnsLeftUntilRateDialog
    {
        get { return PlayerPrefs.GetInt(PREFS_KEY_TURNS_UNTIL_RATE, TURNS_UNTIL_RATE_DIALOG); }
        set
        {
            PlayerPrefs.SetInt(PREFS_KEY_TURNS_UNTIL_RATE, value);
            PlayerPrefs.Save();
        }
    }

    private static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
