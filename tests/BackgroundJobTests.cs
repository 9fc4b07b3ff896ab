/*
 * Runs the host's background work end to end through GameHarness and checks the results. It covers
 * the analytics and push calls recorded by EngineHost, purchase logs sent to a local game server,
 * the activity spinner, and texture loading. It also covers the achievement queue saved in
 * PlayerPrefs, button sounds and the interstitial ad after a turn. Most tests sign in one player
 * only to get an opponent name, sign in a second player, and reach GAME_SUMMARY through
 * NewGameAgainst. Two tests route HttpClient.DefaultProxy to a listener of their own, and one
 * checks number and relative-time text directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ChartboostSDK;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The background services (J52–J59) and the public calls with no caller, run as the host runs
/// them against the server, device, Facebook and ads stand-ins, and the rules they rest on: the
/// texture cache, number and time texts.
/// </summary>
public class BackgroundJobTests
{
    /// <summary>
    /// This is the analytics helper's class prefix as it appears in the recorded calls; each check
    /// appends the method name and its boxed Java arguments.
    /// </summary>
    private const string ANALYTICS = ".analytics.AnalyticsHelper.";

    private static void UntilScene(GameHarness game, string scene)
    {
        // The trailing newline stops a scene name from matching a longer one that starts with it,
        // such as START_GAME inside START_GAME_USERNAME.
        Assert.True(game.UntilShown("scene: " + scene + "\n"), game.Show());
    }

    /// <summary>
    /// A new game against that player, made through the start screens, shown in GAME_SUMMARY.
    /// </summary>
    private static void NewGameAgainst(GameHarness game, string opponent)
    {
        game.Run("press ButtonStartGame/SceneLoader.LoadForward");
        UntilScene(game, "START_GAME");
        game.Run("press ButtonUsername/SceneLoader.LoadForward");
        UntilScene(game, "START_GAME_USERNAME");
        // The opponent is found by username, and the Vegas scene is picked before the summary
        // opens.
        game.Run("set MenuStartGameUsername.UsernameInput " + opponent, "press MenuStartGameUsername.CreateGameClicked");
        UntilScene(game, "SCENE_SELECTION");
        game.Run("press MenuSceneSelection.VegasSelected");
        UntilScene(game, "GAME_SUMMARY");
    }

    private static GameObject Named(string name)
    {
        // Returns the first scene object with exactly that name, and throws if there is none.
        return EngineHost.SceneObjects.First(g => g.name == name);
    }

    private static bool Called(string call)
    {
        // The list is read under a lock on itself, so the scan does not run while other code
        // holding the same lock changes it.
        lock (EngineHost.AndroidCalls)
        {
            return EngineHost.AndroidCalls.Any(l => l.Contains(call));
        }
    }

    [Fact]
    public void J53_ScenesListCountsAndTaggedButtonsReachTheAnalyticsHelper()
    {
        // Sign-in alone must have recorded the login and game-list scene loads and the
        // active-games status event.
        GameHarness game = new GameHarness().SignIn();
        Assert.True(Called(ANALYTICS + "RegisterSceneLoad(java.lang.String(\"LOGIN_CHOICE\")"));
        Assert.True(Called(ANALYTICS + "RegisterSceneLoad(java.lang.String(\"GAME_LIST\")"));
        Assert.True(Called(ANALYTICS + "RegisterEvent(java.lang.String(\"USER_STATUS_INFO\"), java.lang.String(\"ACTIVE_GAMES\"), java.lang.String(\"ActiveMyTurn\"), java.lang.Long(0)"));

        // A tagged button reports its scene and object name, joined by " - ", as the event label.
        game.Run("press ButtonStore/EventTriggerAnalytics.OnClick");
        Assert.True(Called(ANALYTICS + "RegisterEvent(java.lang.String(\"UI_ACTION\"), java.lang.String(\"BUTTON_PRESS\"), java.lang.String(\"GAME_LIST - ButtonStore\"), java.lang.Long(0)"));
    }

    [Fact]
    public void J54_PurchaseStatesAreLoggedToTheServerWhichKeepsThem()
    {
        // A state file unique to this run; the server writes its logs there and the test reads
        // them back.
        string data = Path.Combine(Path.GetTempPath(), "jacks-server-" + Guid.NewGuid() + ".json");
        // Port 0 lets the system choose a free port, which is read back through server.Urls.
        WebApplication server = GameServer.GameServerApp.Start("http://127.0.0.1:0", data);
        try
        {
            GameHarness game = new GameHarness().Launch();
            // This device talks to a server of its own, whose state file the test reads.
            HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
            Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
            game.Run("press MenuLoginChoice.SkipPressed");
            Assert.True(game.UntilShown("Their Turn"), game.Show());
            game.Run("press ButtonSettings/SceneLoader.LoadForward");
            UntilScene(game, "SETTINGS");

            // Removing ads starts a purchase that fails here, and the two expected log entries
            // come from its start and its failure.
            game.Run("press MenuSettings.RemoveAdsPressed");
            Func<List<GameServer.LogEntry>> logs = () => JsonConvert.DeserializeObject<GameServer.ServerState>(File.ReadAllText(data)).Logs;
            // The state file is read afresh on every poll until it holds two entries.
            Assert.True(game.Until(() => logs().Count == 2), game.Show());
            Assert.All(logs(), l => Assert.Equal("InApp", l.Entry.Category));
            Assert.All(logs(), l => Assert.Equal(EngineHost.DeviceId, l.Entry.DeviceInfo.DeviceId));
            Assert.All(logs(), l => Assert.Equal(Player.CurrentPlayer.CurrentPlayer.PlayerId, l.PlayerId));
            // "file:method:line" of the logging call, then the message; both are sent at once, so in either order.
            List<string> messages = logs().ConvertAll(l => l.Entry.LogMessage);
            // The \d+ stands for the source line. Regex.Escape keeps the purchase key literal
            // inside the pattern.
            Assert.Contains(messages, m => Regex.IsMatch(m, @"^InAppUtils\.cs:PurchaseItem:\d+\nInitialized\. Attempting to start purchase for " + Regex.Escape(Constants.PURCHASE_KEY_ADS) + "$"));
            Assert.Contains(messages, m => Regex.IsMatch(m, @"^InAppUtils\.cs:UnibillPurchaseFailed:\d+\nPurchase failed! " + Regex.Escape(Constants.PURCHASE_KEY_ADS) + "$"));
        }
        finally
        {
            ((IDisposable)server).Dispose();
        }
    }

    [Fact]
    public void J55_TheSpinnerShowsWhileARequestRunsAndHidesInTheBackground()
    {
        // A server that takes the request and never answers, until the test drops it.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        // The listener is bound to loopback port 0; its chosen port goes into the proxy below.
        silent.Start();
        try
        {
            GameHarness game = new GameHarness().Launch();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
            Assert.DoesNotContain("spinner", game.Show());

            // Half a second in, the request is still open, so the spinner is on screen and the
            // native indicator has been started.
            game.Run("press MenuLoginChoice.SkipPressed", "wait 0.5");
            Assert.Contains("spinner", game.Show());
            Assert.True(Called(".ui.UIHelper.showActivityIndicator(com.unity3d.player.UnityPlayer.currentActivity)"));

            // Clearing the recorded calls lets the next checks see only what the background switch
            // triggers.
            EngineHost.AndroidCalls.Clear();
            UIUtils.AppInBackground = true;
            Assert.DoesNotContain("spinner", game.Show());
            Assert.True(Called("UIHelper.stopActivityIndicator"));
            UIUtils.AppInBackground = false;
            Assert.Contains("spinner", game.Show());
            Assert.True(Called("UIHelper.showActivityIndicator"));

            // Pending shows the device's connection has been waiting to be accepted. Accepting it
            // and closing it at once ends the request with an error, which must bring up the error
            // dialog and remove the spinner.
            Assert.True(silent.Pending());
            silent.AcceptTcpClient().Close();
            Assert.True(game.UntilShown("dialog DialogError"), game.Show());
            Assert.DoesNotContain("spinner", game.Show());
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public void J56_SkinsLoadFromStreamingAssetsIntoTheSummaryIcons()
    {
        // The first sign-in only supplies an account name to play against.
        string opponent = new GameHarness().SignIn().Name;
        GameHarness game = new GameHarness().SignIn();
        NewGameAgainst(game, opponent);

        Renderer mine = Named("MyPlayerIcon").renderer;
        Renderer theirs = Named("OtherPlayerIcon").renderer;
        // The skin arrives asynchronously, so the test waits until the player's material has a
        // texture before checking either renderer.
        Assert.True(game.Until(() => mine.sharedMaterial != null && mine.sharedMaterial.mainTexture != null), game.Show());
        Assert.True(mine.enabled && theirs.enabled);
        // Both players show the classic jacks: one material for the one path.
        Assert.Same(mine.sharedMaterial, theirs.sharedMaterial);
        // The selected jack texture path is the one both icons share.
        Assert.Equal("jacks/classic", Player.CurrentPlayer.CurrentPlayer.SelectedJackTexture);
    }

    [Fact]
    public void J57_TheAchievementQueueSurvivesARestartAndIsCountedOnce()
    {
        string opponent = new GameHarness().SignIn().Name;
        GameHarness game = new GameHarness().SignIn();
        NewGameAgainst(game, opponent);
        // Creating the game must have queued an achievement change, saved as JSON under this
        // PlayerPrefs key.
        Assert.Contains("\"AchievementId\"", PlayerPrefs.GetString("prefs_key_cache_achievement_progresses"));

        // Started again before the list sent the queue: the restarted game sends it.
        game.Launch();
        Assert.True(game.UntilShown("OpponentNameLabel: " + opponent), game.Show());
        Func<int, WebAchievement> achievement = id => Player.CurrentPlayer.PlayerAchievements.First(a => a.AchievementId == id);
        // Once the restart has sent the saved queue, achievement 1 is completed and achievement 2
        // reads 1.
        Assert.True(achievement(1).Completed);
        Assert.Equal(1, achievement(2).Progress);

        // A second restart must not send the queue again, so achievement 2 stays at 1 and does not
        // reach 2.
        game.Launch();
        Assert.True(game.UntilShown("OpponentNameLabel: " + opponent), game.Show());
        Assert.Equal(1, achievement(2).Progress);
    }

    [Fact]
    public void J58_EachSignInSubscribesThePlayersOwnPushChannel()
    {
        // Each player's push channel is "p" followed by the player id. The test checks it after a
        // password sign-in, a fresh registration and a Facebook sign-in.
        const string PUSH = ".push.PushHelper.subscribe(java.lang.String(\"p";
        new GameHarness().SignIn();
        Assert.True(Called(PUSH + Player.CurrentPlayer.CurrentPlayer.PlayerId + "\")"));

        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press ButtonRegister/SceneLoader.LoadForward");
        UntilScene(game, "LOGIN_REGISTRATION");
        // The name comes from the clock's ticks, so each run registers a player that does not
        // exist yet.
        string name = "push" + (DateTime.UtcNow.Ticks % 1000000000);
        game.Run("set MenuLoginRegistration.DisplayNameInput " + name, "set MenuLoginRegistration.PasswordInput pw-" + name,
            "set MenuLoginRegistration.ConfirmPasswordInput pw-" + name, "press MenuLoginRegistration.RegisterClick");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Equal(name, Player.CurrentPlayer.CurrentPlayer.DisplayName);
        Assert.True(Called(PUSH + Player.CurrentPlayer.CurrentPlayer.PlayerId + "\")"));

        game = new GameHarness().Launch();
        // A new Facebook user id and a matching token are set for each run before the login button
        // is pressed.
        FB.StandInUserId = "5" + (DateTime.UtcNow.Ticks % 1000000000);
        FB.StandInAccessToken = "stand-in-token-" + FB.StandInUserId;
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.FacebookLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.True(Called(PUSH + Player.CurrentPlayer.CurrentPlayer.PlayerId + "\")"));
    }

    [Fact]
    public void J59_AButtonClicksAtItsVolumeAndStaysSilentWhileEffectsAreOffAlsoAfterARestart()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonStore/UISoundTrigger.OnClick");
        // The sound log shows the effect name and volume, with " muted" appended when effects are
        // off.
        Assert.Equal("SoundManager: button_press volume 1", Sounds().Last());

        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        UntilScene(game, "SETTINGS");
        // After the toggle is set off and pressed, the back button's click is logged at volume 1
        // but muted. Only the first click in this run was audible.
        game.Run("set MenuSettings.Vibrations false", "press MenuSettings.VibrationsToggle", "press ButtonBack/UISoundTrigger.OnClick");
        Assert.Equal("SoundManager: button_press volume 1 muted", Sounds().Last());
        Assert.Single(Sounds(), s => !s.EndsWith(" muted"));

        // After a restart the setting still holds: a new click and every logged sound must end in
        // " muted".
        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        game.Run("press ButtonStore/UISoundTrigger.OnClick");
        Assert.Equal("SoundManager: button_press volume 1 muted", Sounds().Last());
        Assert.All(Sounds(), s => Assert.EndsWith(" muted", s));
    }

    /// <summary>
    /// The effects played, as the sound stand-in logs them.
    /// </summary>
    private static string[] Sounds()
    {
        return EngineHost.Logged.Where(l => l.StartsWith("SoundManager: ")).ToArray();
    }

    [Fact]
    public void TextureLoaderKeepsOneMaterialPerPathUntilCleanupAndHidesAMissingImage()
    {
        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        // The coroutines run on the scene's texture load manager, found once here.
        MonoBehaviour runner = TextureLoadManager.FindTextureLoadManager();
        Renderer[] skins = new Renderer[5];
        // The five renderers are built inside EngineHost.Build and start disabled, so a renderer
        // being enabled marks a finished load.
        EngineHost.Build(() =>
        {
            for (int i = 0; i < skins.Length; i++)
            {
                skins[i] = new GameObject("Skin" + i).AddComponent<MeshRenderer>();
                skins[i].enabled = false;
            }
        });
        // Each call starts one coroutine on the runner to load a path into one skin object.
        Action<int, string> load = (i, path) => runner.StartCoroutine(TextureLoader.LoadTextureIntoObject(runner, path, skins[i].gameObject, i % 2 == 0));
        load(0, "jacks/gold");
        load(1, "jacks/gold");
        load(2, "balls/red");
        load(3, "jacks/none");
        // The test waits for skins 0 and 2, then a little longer so that skin 1, on the same path
        // as skin 0, can finish too.
        Assert.True(game.Until(() => skins[0].enabled && skins[2].enabled));
        game.Run("wait 0.2");
        // The same path gives the very same material. A path with no image leaves its renderer
        // disabled and without a texture.
        Assert.Same(skins[0].sharedMaterial, skins[1].sharedMaterial);
        Assert.True(skins[1].enabled);
        Assert.NotSame(skins[0].sharedMaterial, skins[2].sharedMaterial);
        Assert.NotNull(skins[2].sharedMaterial.mainTexture);
        Assert.False(skins[3].enabled);
        Assert.Null(skins[3].sharedMaterial.mainTexture);

        // After Cleanup the same path loads into a new material instead of reusing the old one.
        TextureLoader.Cleanup();
        load(4, "jacks/gold");
        Assert.True(game.Until(() => skins[4].enabled && skins[4].sharedMaterial.mainTexture != null));
        Assert.NotSame(skins[0].sharedMaterial, skins[4].sharedMaterial);
    }

    [Fact]
    public void CoinsReadWithGroupedDigitsAndTimesAsTheLargestRoundedUnitAgo()
    {
        // Digit grouping depends on the current culture, so the test sets en-US and restores the
        // previous culture in finally.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try
        {
            Assert.Equal("999", 999.ToCommaString());
            Assert.Equal("1,234,567", 1234567.ToCommaString());
            // int.MinValue keeps its minus sign, and long.MaxValue's 19 digits are grouped in
            // threes as well.
            Assert.Equal("-2,147,483,648", int.MinValue.ToCommaString());
            Assert.Equal("9,223,372,036,854,775,807", long.MaxValue.ToCommaString());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        DateTimeOffset now = DateTimeOffset.Now;
        // Times round to the nearest whole unit. 29 seconds, and any future time, read as just
        // now. 40 seconds rounds up to a minute, 31 minutes to an hour and 13 hours to a day. 364
        // days stay in days, and 800 days is 2 years.
        Assert.Equal("Just now", now.AddSeconds(-29).TimeRelativeToNow());
        Assert.Equal("Just now", now.AddMinutes(5).TimeRelativeToNow());
        Assert.Equal("1 minute ago", now.AddSeconds(-40).TimeRelativeToNow());
        Assert.Equal("29 minutes ago", now.AddMinutes(-29).TimeRelativeToNow());
        Assert.Equal("1 hour ago", now.AddMinutes(-31).TimeRelativeToNow());
        Assert.Equal("11 hours ago", now.AddHours(-11).TimeRelativeToNow());
        Assert.Equal("1 day ago", now.AddHours(-13).TimeRelativeToNow());
        Assert.Equal("364 days ago", now.AddDays(-364).TimeRelativeToNow());
        Assert.Equal("1 year ago", now.AddDays(-365).TimeRelativeToNow());
        Assert.Equal("2 years ago", now.AddDays(-800).TimeRelativeToNow());
    }

    [Fact]
    public void PublicCallsWithNoCallerAnswerThroughTheStandIns()
    {
        string opponent = new GameHarness().SignIn().Name;
        GameHarness game = new GameHarness().SignIn();
        NewGameAgainst(game, opponent);
        // The game just created is the selected one, and its id goes into the report.
        int gameId = MenuGameList.sSelectedGame.GameId;

        // game.Call waits for the callback and wraps its result; a successful report has no error
        // and Success set to true.
        WebWrapper<WebSuccessFailure> report = game.Call<WebSuccessFailure>(cb => WebServices.Player.ReportPlayer(new WebReportPlayerRequest { GameId = gameId, Details = "rude chat" }, cb));
        Assert.True(report.Error == null && report.ResponseObject.Success);

        // Each Facebook call hands the SDK's result to its caller.
        FBResult posted = null;
        // Each callback keeps the result it is handed, so the test can check that a result
        // arrived.
        FBResult link = null;
        // The wall post answers later, so the test waits for it. The deep link is checked with no
        // wait at all.
        FacebookUtil.PostToWall(r => posted = r);
        Assert.True(game.Until(() => posted != null));
        FacebookUtil.GetDeepLink(r => link = r);
        Assert.NotNull(link);
    }

    [Fact]
    public void J52_AfterANormalTurnTheSummaryShowsTheCachedAdWithTimePaused()
    {
        string opponent = new GameHarness().SignIn().Name;
        GameHarness game = new GameHarness().SignIn();
        // Before the game starts, the ad manager exists and an interstitial is already cached at
        // the default location.
        Assert.NotNull(AdManager.Instance);
        Assert.True(Chartboost.hasInterstitial(CBLocation.Default));
        List<float> shown = new List<float>();
        // Records the time scale at the moment an interstitial displays, which shows whether time
        // was paused while the ad was on.
        Action<CBLocation> display = location => shown.Add(Time.timeScale);
        Chartboost.didDisplayInterstitial += display;
        try
        {
            NewGameAgainst(game, opponent);
            // Two achievement dialogs and one throw lead to the attack dialog, and no ad may
            // appear during the turn itself.
            game.Run("press MenuGameSummary.ButtonPositivePressed");
            Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
            game.Run("press Level.HideContinuousAchievementDialog", "press DialogPrepare.PlayPressed", "press Level.ThrowPowerChosen");
            Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
            game.Run("press Level.HideContinuousAchievementDialog");
            Assert.True(game.Until(() => game.Active("AttackDialog")), game.Show());
            Assert.Empty(shown);
            // (J53) The round reached the analytics helper: its dimensions, then the event.
            Assert.True(Called(ANALYTICS + "SetCustomDimension(java.lang.Integer(5), java.lang.String(\"NOT_ENOUGH_JACKS_PICKED_UP\")"));
            Assert.True(Called(ANALYTICS + "RegisterEvent(java.lang.String(\"GAME_ACTION\"), java.lang.String(\"ROUND_FINISHED\"), java.lang.String(\"1\")"));
            game.Run("press DialogAttack.AttackPressed");
            UntilScene(game, "GAME_SUMMARY");
            Assert.True(game.Until(() => shown.Count == 1));
            // The ad showed once with a time scale of 0. Time runs at 1 again afterwards, and a
            // new interstitial is cached.
            Assert.Equal(0f, shown[0]);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Chartboost.hasInterstitial(CBLocation.Default));

            // A player who has no ads: nothing shows and time runs on.
            Player.CurrentPlayer.AdsEnabled = false;
            // With ads disabled, the flag is cleared without showing anything.
            MenuGameSummary.ShouldShowAd = true;
            game.Run("wait 0.2");
            Assert.False(MenuGameSummary.ShouldShowAd);
            Assert.Single(shown);
            Assert.Equal(1f, Time.timeScale);

            // With no player loaded the cached ad shows, as one is loaded for no player, and time runs on after.
            Player.CurrentPlayer = null;
            // The flag is raised again with no player loaded, and a second display is expected.
            MenuGameSummary.ShouldShowAd = true;
            game.Run("wait 0.2");
            Assert.Equal(2, shown.Count);
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            // The handler is removed in finally so that later tests do not add to this list.
            Chartboost.didDisplayInterstitial -= display;
        }
    }
}
