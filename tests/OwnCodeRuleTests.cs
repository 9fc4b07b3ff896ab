/*
 * Checks rules of the game's own code by calling it directly rather than through screens: how
 * versions compare, which scenes the scene stack loads, the first-start settings defaults, how URL
 * query values are read, chat order, a turn's time surviving a JSON round trip across cultures,
 * and the spawn data of a throw. Several tests read or reset the static state of EngineHost and
 * SettingsHelper. The assembly attribute turns off xUnit's parallel runs, so no two tests ever
 * share those statics at once.
 */
using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Webservices.Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules of the project's own code that the jobs rest on: versions, the scene stack, settings,
/// deep links, chat order and the spawn data of a throw.
/// </summary>
public class OwnCodeRuleTests
{
    [Fact]
    public void VersionsOrderByTheirDottedNumbersAlsoFromAServerString()
    {
        // Parts are compared as numbers from the left, so 0.1.18 is lower than 1.0.2 even though
        // its last part, 18, is larger than 2.
        Assert.True(TrackedBundleVersion.Version_0_1_18 < TrackedBundleVersion.Version_1_0_2);
        // 1.0.10 ranks above 1.0.6, so the last part is read as the number 10 and not as the text
        // "10", which would sort before "6".
        Assert.True(new TrackedBundleVersionInfo("1.0.10") > TrackedBundleVersion.Version_1_0_6);
        // A fresh TrackedBundleVersion's current equals 1.0.6, as the last assertion shows, so it
        // is not less than a parsed "1.0.6".
        Assert.False(new TrackedBundleVersion().current < new TrackedBundleVersionInfo("1.0.6"));
        // A string with only two parts still compares: 1.1 beats 1.0.6 on its second part, 1
        // against 0.
        Assert.True(new TrackedBundleVersion().current < new TrackedBundleVersionInfo("1.1"));
        Assert.Equal(TrackedBundleVersion.Version_1_0_6.version, new TrackedBundleVersion().current.version);
    }

    [Fact]
    public void SceneStackLoadsTheSceneItGoesToWithOrWithoutTheLoadingScreen()
    {
        // Holds scene indices in the order their build callbacks run, which is the order the host
        // loads them.
        List<int> built = new List<int>();
        EngineHost.Reset();
        // Registers every index from 0 to FAMILY_ROOM under its enum name; the callback for the
        // loading-screen scene also creates a LoadingScreen component.
        for (int i = 0; i <= (int)Constants.SceneIdentifier.FAMILY_ROOM; i++)
        {
            // A C# for loop shares one variable across iterations, so each callback needs its own
            // copy or every callback would record the final value.
            int index = i;
            EngineHost.RegisterScene(index, ((Constants.SceneIdentifier)index).ToString(), () =>
            {
                built.Add(index);
                if (index == (int)Constants.SceneIdentifier.LOADING_SCREEN)
                {
                    new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                }
            });
        }
        // The scene stack starts from a loaded scene 0 and is emptied, so the pushes below begin
        // from a known bottom.
        EngineHost.LoadScene(0);
        SceneStack.PopAll();
        SceneStack.PushScene(Constants.SceneIdentifier.GAME_LIST, false);
        // The host clock has to advance before the loads show up in built, so every push is
        // followed by RunFor.
        EngineHost.RunFor(0.2f);
        // Pushing GAME_LIST without the loading screen adds no build, so the list still holds only
        // the first load.
        Assert.Equal(new[] { 0 }, built);

        SceneStack.PushScene(Constants.SceneIdentifier.GAME_SUMMARY, true);
        EngineHost.RunFor(0.2f);
        SceneStack.PushScene(13, true, true);
        EngineHost.RunFor(0.3f);
        // The two pushes together add 11, 1 and 13, in that order.
        Assert.Equal(new[] { 0, 11, 1, 13 }, built);

        SceneStack.PopScene();
        EngineHost.RunFor(0.2f);
        // Popping back from 13 builds again, and the newest build is 11.
        Assert.Equal(11, built[built.Count - 1]);

        SceneStack.PushScene(Constants.SceneIdentifier.STORE);
        EngineHost.RunFor(0.2f);
        SceneStack.PopToFirst(false);
        SceneStack.PushScene(Constants.SceneIdentifier.HELP, true, false);
        EngineHost.RunFor(0.2f);
        // Between the previous check and this one, the STORE push, PopToFirst(false) and the HELP
        // push add exactly 10 and then 3.
        Assert.Equal(new[] { 0, 11, 1, 13, 11, 10, 3 }, built);

        SceneStack.PopToFirst();
        EngineHost.RunFor(0.2f);
        // PopToFirst with its default arguments goes back to scene 0 and builds it again.
        Assert.Equal(0, built[built.Count - 1]);
        int loads = built.Count;
        SceneStack.PopScene();
        EngineHost.RunFor(0.2f);
        // PopScene at the bottom of the stack loads nothing, so the count stays the same.
        Assert.Equal(loads, built.Count);
    }

    [Fact]
    public void SettingsStartWithDefaultsOnceAndKeepThePlayersChoice()
    {
        EngineHost.Reset();
        // Reset runs first, so this call sees a first start and writes the defaults.
        SettingsHelper.SetDefaultsIfNeccessary();
        Assert.True(SettingsHelper.BackgroundMusic && SettingsHelper.SFXSounds);
        Assert.True(SettingsHelper.NotificationsGameplay && SettingsHelper.NotificationsAds);
        Assert.False(SettingsHelper.TutorialCompleted);
        // The defaults turn on sound and both kinds of notification, leave the tutorial not done,
        // and give 25 turns before the rate dialog.
        Assert.Equal(25, SettingsHelper.TurnsLeftUntilRateDialog);

        SettingsHelper.BackgroundMusic = false;
        SettingsHelper.NotificationsAds = false;
        SettingsHelper.TurnsLeftUntilRateDialog = -1;
        // A second call keeps every value the player changed, even a count of -1, so defaults are
        // written only when none exist.
        SettingsHelper.SetDefaultsIfNeccessary();
        Assert.False(SettingsHelper.BackgroundMusic);
        Assert.False(SettingsHelper.NotificationsAds);
        Assert.Equal(-1, SettingsHelper.TurnsLeftUntilRateDialog);
        // Turning ads notifications off is also sent out as an unsubscribe for the ads push tag,
        // and that call shows up in the log.
        Assert.Contains(EngineHost.Logged, line => line.Contains("unsubscribe") && line.Contains(Common.Entities.CommonConstants.PUSH_TAG_NOTIFICATIONS_ADS));
    }

    [Fact]
    public void DeepLinkParametersAreReadAsTheyStandInTheUrl()
    {
        // Values come back still percent-encoded, as they are in the URL, and the fragment after #
        // is not added to the last value.
        var parameters = ParsingUtils.GetParamsFromUrl("https://apps.example/jacks/?fb_source=notification&request_ids=11%2C22&target_url=https%3A%2F%2Fx%3Fa%3D1#_=_");
        Assert.Equal("11%2C22", parameters.Get("request_ids"));
        Assert.Equal("https%3A%2F%2Fx%3Fa%3D1", parameters.Get("target_url"));
        Assert.Equal("notification", parameters.Get("fb_source"));
        // A key that is not in the query gives null.
        Assert.Null(parameters.Get("missing"));
    }

    [Fact]
    public void ChatIsSortedOldestFirst()
    {
        DateTimeOffset now = DateTimeOffset.Now;
        var chat = new List<WebChat>
        {
            new WebChat { Message = "third", Timestamp = now },
            new WebChat { Message = "first", Timestamp = now.AddMinutes(-10) },
            new WebChat { Message = "second", Timestamp = now.AddMinutes(-5) },
        };
        // ChatSorter orders by Timestamp, oldest first, so the entry from ten minutes ago comes
        // first whatever the list order.
        chat.Sort(new ChatSorter());
        Assert.Equal(new[] { "first", "second", "third" }, chat.ConvertAll(c => c.Message));
    }

    [Fact]
    public void ATurnsPlayTimeReadsTheSameUnderAnotherCulture()
    {
        WebTurn turn = new WebTurn { TimePlayed = new DateTimeOffset(2026, 3, 4, 10, 0, 0, TimeSpan.Zero) };
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // The turn is written under de-DE and read back under en-US; the time only comes back
            // equal if the JSON form does not follow CurrentCulture.
            string sent = Newtonsoft.Json.JsonConvert.SerializeObject(turn);
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Assert.Equal(turn.TimePlayed, Newtonsoft.Json.JsonConvert.DeserializeObject<WebTurn>(sent).TimePlayed);
        }
        finally
        {
            // The original culture is restored even when an assertion throws, so later tests do
            // not run under en-US.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AThrowHasOneEntryPerJackAndTheBombLast()
    {
        Vector3 spawn = new Vector3(1, 2, 3);
        // Ten jacks thrown from (1, 2, 3) give one position and one force for each jack and the
        // bomb exactly at the spawn point; each jack lands somewhere other than the point but at
        // the same height, y = 2.
        ThrowSpawnInformation spawnInfo = SpawnOptions.GetRandomSpawnLocation(true, 10, spawn, 1);
        Assert.Equal(10, spawnInfo.JackSpawnPositions.Count);
        Assert.Equal(10, spawnInfo.JackSpawnForces.Count);
        Assert.Equal(spawn, spawnInfo.BombSpawnPosition);
        foreach (Vector3 position in spawnInfo.JackSpawnPositions)
        {
            Assert.NotEqual(spawn, position);
            Assert.Equal(spawn.y, position.y);
        }
    }
}
