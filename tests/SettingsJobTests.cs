/*
 * Drives the settings, help and game-list navigation jobs through GameHarness as scripted presses,
 * keys and waits. Each test checks the shown text and what the host records: Android calls, logged
 * lines and quit requests. Each job signs in fresh and opens a screen by pressing its button's
 * SceneLoader, then waits for the scene text before it acts. The last two tests check the order in
 * which the back key closes dialogs before the menu's own handling or a stack pop, and which clip
 * names AudioUtils logs for each sound type.
 */
using System.Linq;
using Common.Entities;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings, help and navigation jobs, run as the host runs them, and the rules they rest on:
/// the back key's order and the clips AudioUtils chooses.
/// </summary>
public class SettingsJobTests
{
    private static bool Toggle(string field)
    {
        // First throws when no scene object has that name, so a renamed toggle fails the test here
        // and not at the assertion.
        return EngineHost.SceneObjects.First(g => g.name == field).GetComponent<UIToggle>().value;
    }

    [Fact]
    public void J47_SoundAndNotificationTogglesAreKeptForTheNextStart()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // After a fresh sign-in all four toggles start on, in line with the settings defaults.
        Assert.True(Toggle("Sounds") && Toggle("Vibrations") && Toggle("NotificationsGameplay") && Toggle("NotificationsAds"));
        // Each toggle's value is set off and then its handler is pressed, one toggle at a time.
        game.Run("set MenuSettings.Sounds false", "press MenuSettings.SoundsToggle",
            "set MenuSettings.Vibrations false", "press MenuSettings.VibrationsToggle",
            "set MenuSettings.NotificationsGameplay false", "press MenuSettings.NotificationGameplayToggle",
            "set MenuSettings.NotificationsAds false", "press MenuSettings.NotificaitonsAdsToggle");
        // Both kinds of notification being turned off must reach Android as unsubscribes for their
        // push tags.
        Assert.Contains(EngineHost.AndroidCalls, c => c.Contains("unsubscribe") && c.Contains(CommonConstants.PUSH_TAG_NOTIFICATIONS_GAMEPLAY));
        Assert.Contains(EngineHost.AndroidCalls, c => c.Contains("unsubscribe") && c.Contains(CommonConstants.PUSH_TAG_NOTIFICATIONS_ADS));

        // After Launch restarts the game, the toggles open off again, so the choices outlive the
        // menu that made them.
        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        Assert.False(Toggle("Sounds") || Toggle("Vibrations") || Toggle("NotificationsGameplay") || Toggle("NotificationsAds"));
    }

    [Fact]
    public void J48_TermsOfServiceOpenTheCodesAddress()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        game.Run("press MenuSettings.LaunchTermsOfService");
        // The link is checked through the OpenURL line the host logs.
        Assert.Contains("Application.OpenURL http://terms.example/", EngineHost.Logged);
    }

    [Fact]
    public void J49_HelpOpensFromTheGameListAndItsBackButtonReturns()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonHelp/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: HELP"));
        // The help screen opened from the game list shows an active TutorialButton.
        Assert.Contains(EngineHost.SceneObjects, g => g.name == "TutorialButton" && g.activeInHierarchy);
        game.Run("press MenuHelp.BackPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
    }

    [Fact]
    public void J51_GameListButtonsOpenTheirScreensAndBackReturns()
    {
        GameHarness game = new GameHarness().SignIn();
        foreach (string scene in new[] { "START_GAME", "STORE", "ACHIEVEMENTS", "SETTINGS", "HELP" })
        {
            // The button name is built from the scene name, word by word: START_GAME gives
            // ButtonStartGame and HELP gives ButtonHelp.
            string button = "Button" + string.Concat(scene.Split('_').Select(w => w[0] + w.Substring(1).ToLowerInvariant()));
            game.Run("press " + button + "/SceneLoader.LoadForward");
            Assert.True(game.UntilShown("scene: " + scene), game.Show());
            // Escape from each screen has to bring back the game list, which is recognised by its
            // "Their Turn" text.
            game.Run("key escape");
            Assert.True(game.UntilShown("Their Turn"), scene + ": " + game.Show());
        }

        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // The Back button's LoadPrevious returns from settings just as escape does.
        game.Run("press ButtonBack/SceneLoader.LoadPrevious");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
    }

    [Fact]
    public void BackKeyClosesTheDialogsInOrderThenTheMenusOwnCaseThenPops()
    {
        // Signing in with the tutorial offer leaves a DialogConfirm showing, and two more dialogs
        // are then shown on top of it.
        GameHarness game = new GameHarness().SignIn(tutorialOffer: true);
        Assert.True(DialogConfirm.Instance.Showing);
        DialogError.Instance.ShowMessageWithOK("first");
        DialogNewGameScript.Instance.ShowInvite("second");
        // Each escape closes only the dialog shown most recently: first the error, then the
        // invite, then the confirm.
        game.Run("key escape");
        Assert.False(DialogError.Instance.Showing);
        Assert.True(DialogNewGameScript.Instance.Showing && DialogConfirm.Instance.Showing);
        game.Run("key escape");
        Assert.False(DialogNewGameScript.Instance.Showing);
        Assert.True(DialogConfirm.Instance.Showing);
        Assert.False(SettingsHelper.TutorialCompleted);
        game.Run("key escape");
        Assert.False(DialogConfirm.Instance.Showing);
        // Dismissing the tutorial offer with escape still marks the tutorial as completed.
        Assert.True(SettingsHelper.TutorialCompleted);

        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // With no dialog open, escape in settings leads back to GAME_LIST.
        game.Run("key escape");
        Assert.True(game.UntilShown("scene: GAME_LIST"));

        SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_CHOICE);
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        // On LOGIN_CHOICE, escape asks the host to quit instead of popping, and the scene stays on
        // screen.
        game.Run("key escape");
        Assert.True(EngineHost.QuitRequested);
        Assert.Contains("scene: LOGIN_CHOICE", game.Show());
    }

    [Fact]
    public void SoundEffectsPlayTheTypesClipOrARandomWinOrLoseOne()
    {
        EngineHost.Reset();
        GameHarness.ResetStatics();
        SettingsHelper.SetDefaultsIfNeccessary();
        // A fixed sound type plays one clip, named after the type in lower case.
        AudioUtils.PlaySFXSound(AudioUtils.SoundType.JACK_COLLECT);
        AudioUtils.PlaySFXSound(AudioUtils.SoundType.BUTTON_PRESS);
        for (int i = 0; i < 20; i++)
        {
            AudioUtils.PlaySFXSound(AudioUtils.SoundType.WIN);
            AudioUtils.PlaySFXSound(AudioUtils.SoundType.LOSE);
        }
        // The clip name is the second space-separated word of each SoundManager log line.
        string[] played = EngineHost.Logged.Where(l => l.StartsWith("SoundManager: ")).Select(l => l.Split(' ')[1]).ToArray();
        Assert.Equal(new[] { "jack_collect", "button_press" }, played.Take(2));
        string[] random = played.Skip(2).ToArray();
        // After the first two clips, WIN and LOSE alternate: even positions must be win clips and
        // odd positions lose clips, each numbered 01 to 14.
        Assert.All(random.Where((c, i) => i % 2 == 0), c => Assert.Matches("^win_(0[1-9]|1[0-4])$", c));
        Assert.All(random.Where((c, i) => i % 2 == 1), c => Assert.Matches("^lose_(0[1-9]|1[0-4])$", c));
        // More than four distinct names among the 40 picks shows the clip is drawn at random and
        // not fixed.
        Assert.True(random.Distinct().Count() > 4);
    }
}
