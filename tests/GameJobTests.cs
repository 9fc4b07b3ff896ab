/*
 * Drives the game list, invitation, start-a-game, summary and chat screens end to end through
 * GameHarness. Each test signs in devices, has players call WebServices under their own
 * credentials through game.As, presses UI handlers by name with game.Run, and reads the rendered
 * screen text from game.Show. The shared game field is the device whose screens are driven, and
 * the setup helpers reassign it, so they must run before any helper that reads it. The later facts
 * call the list sorter, the player-status helpers, CacheManager, CreateGameHelper and
 * GameplayLoader directly to pin their rules. Some tests swap HttpClient.DefaultProxy or start a
 * separate GameServerApp over a temporary data file to reach states the shared server does not
 * give.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using LanvoDor.Simplex;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.User;
using UnityEngine;
using Xunit;
using Inv = Storm.Jacks.Common.Entities.Invitations.InvitationStatusEnum;
using Scene = Constants.SceneIdentifier;

/// <summary>
/// The game list, invitation, start-a-game, summary and chat jobs (J10–J28), run as the host runs
/// them against the server stand-in, and the rules they rest on. Other players are devices that
/// signed in earlier; what they do is their own calls of WebServices with their credentials.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// The device under test. Every helper routes its calls through it, and As takes the acting
    /// player first, so one harness can make calls with another player's credentials.
    /// </summary>
    private GameHarness game;

    /// <summary>
    /// Two players signed in before this device's player, who is on the game list.
    /// </summary>
    private GameHarness[] Players()
    {
        // game is assigned only after both others have signed in, so every later helper that reads
        // game refers to this third device.
        GameHarness[] others = { new GameHarness().SignIn(), new GameHarness().SignIn() };
        game = new GameHarness().SignIn();
        return others;
    }

    private int Invite(GameHarness from, params GameHarness[] to)
    {
        // The creator is from, so Invite(game, b) makes a game this player started and Invite(b,
        // game) one this player is invited to. Invitees are named by DisplayName, and the game has
        // 10 rounds.
        WebCreateGameRequest request = new WebCreateGameRequest { MaxRounds = 10, InvitedPlayers = to.Select(p => new WebPlayer { DisplayName = p.Name }).ToList() };
        return game.As<WebGameStatus>(from, cb => WebServices.Game.CreateGame(request, cb)).GameId;
    }

    private WebGameStatus Status(int gameId)
    {
        // Always asks as this device's player, whoever created the game.
        return game.As<WebGameStatus>(game, cb => WebServices.Game.GetGameStatus(gameId, cb));
    }

    private void Accept(int gameId)
    {
        // Accepts as this device's player, so it only makes sense for a game in which game was
        // invited.
        game.As<WebGameStatus>(game, cb => WebServices.Game.AcceptInvitation(gameId, cb));
    }

    private void Decline(GameHarness who, int gameId)
    {
        // Declines as who. In a two-player game this ends the game: J10 then finds it under Game
        // Over, and J17 reads WinningPlayerId -2.
        game.As<WebSuccessFailure>(who, cb => WebServices.Game.DeclineInvitation(gameId, cb));
    }

    private void Chat(GameHarness who, int gameId, string message)
    {
        game.As<WebSuccessFailure>(who, cb => WebServices.Game.SendChatMessage(new WebSendChatRequest { GameId = gameId, Message = message }, cb));
    }

    /// <summary>
    /// A new Facebook user for this device, connected to that player's account when one is given.
    /// </summary>
    private string FacebookUser(GameHarness connectTo = null)
    {
        // A fresh GUID on each call keeps Facebook ids from repeating across tests. The access
        // token is built from the user id, so connecting with it links exactly this id.
        FB.StandInUserId = "fb-" + Guid.NewGuid();
        FB.StandInAccessToken = "token-" + FB.StandInUserId;
        if (connectTo != null)
        {
            // With connectTo given, a Facebook invite to this id makes a game at once (J14, J22
            // and J24 read GamesCreated[0]). Without it, the invite waits until the device is
            // launched from the request (J16–J18).
            game.As<int>(connectTo, cb => WebServices.User.ConnectFacebook(new WebUserFacebookConnectRequest { FacebookAccessToken = FB.StandInAccessToken }, cb));
        }
        return FB.StandInUserId;
    }

    private List<int> FacebookInvite(GameHarness from, string requestId, string facebookUser)
    {
        // The server joins requestId and the invited id as "requestId_userId"; J16–J18 look the
        // invite up by that combined id.
        WebFacebookInviteRequest request = new WebFacebookInviteRequest { MaxPlayers = 2, MaxRounds = 10, FacebookRequestId = requestId, InvitedFacebookIds = new List<string> { facebookUser } };
        return game.As<WebFacebookInviteResponse>(from, cb => WebServices.Game.InviteViaFacebook(request, cb)).GamesCreated;
    }

    private WebPlayer Inviter(string requestId)
    {
        // Tests expect null once the invite has been accepted or declined, meaning nothing is left
        // for the device to handle.
        return game.As<WebShouldHandleFacebookInviteResponse>(game, cb => WebServices.Game.CheckNeedToHandleFacebookInvite(requestId, cb)).InvitingPlayer;
    }

    /// <summary>
    /// The list reloaded as its Retry does, and built.
    /// </summary>
    private void Reload()
    {
        // Pressing LoadGames rebuilds the list, so rows from an earlier build are gone and must be
        // read again.
        game.Run("press MenuGameList.LoadGames");
        // Waits for level 0 with no UIUtils overlay and the Their Turn title on screen, which
        // marks a built list. The 0.2 s wait then lets the rows settle before they are read or
        // tapped.
        Assert.True(game.Until(() => !UIUtils.Showing && Application.loadedLevel == 0 && game.Show().Contains("Their Turn")), game.Show());
        game.Run("wait 0.2");
    }

    /// <summary>
    /// A tap on the list's row of that game, which opens that scene.
    /// </summary>
    private void Open(int gameId, Scene scene)
    {
        // Finds the row by the GameId in its GameStatus and presses its OnClick by object name, so
        // this works whatever position the game took in the list.
        game.Run("press " + EngineHost.FindObjectsOfType<CellGameActive>().First(c => c.GameStatus.GameId == gameId).name + "/CellGameActive.OnClick");
        UntilScene(scene);
    }

    /// <summary>
    /// A level chosen in SCENE_SELECTION, which opens the game's summary.
    /// </summary>
    private void Pick(string level)
    {
        // The handler name is "MenuSceneSelection." + level + "Selected", so level must match one
        // such handler, e.g. Pirate, Vegas, Military or GoldRush.
        game.Run("press MenuSceneSelection." + level + "Selected");
        UntilScene(Scene.GAME_SUMMARY);
    }

    private void Shown(string text)
    {
        // On failure the whole screen text becomes the assertion message, showing what was there
        // instead.
        Assert.True(game.UntilShown(text), game.Show());
    }

    private bool[] Active(params string[] names)
    {
        // Returns each object's active flag in argument order, so callers compare against a bool
        // array in the same order.
        return names.Select(game.Active).ToArray();
    }

    private void UntilScene(Scene scene)
    {
        // Waits for the scene index with no overlay, then 0.3 s more so the new scene has built
        // before it is read.
        Assert.True(game.Until(() => Application.loadedLevel == (int)scene && !UIUtils.Showing), game.Show());
        game.Run("wait 0.3");
    }

    private void Contains(params string[] lines)
    {
        // The screen is read once, so every line must be present at the same moment.
        string screen = game.Show();
        Assert.All(lines, line => Assert.Contains(line, screen));
    }

    [Fact]
    public void J10_TheListShowsInvitationsMyTurnTheirTurnAndGameOverNewestFirst()
    {
        GameHarness[] bc = Players();
        GameHarness b = bc[0], c = bc[1];
        // A game with c that c declines and this player marks read, so it shows under Game Over.
        int over = Invite(game, c);
        Decline(c, over);
        game.As<WebSuccessFailure>(game, cb => WebServices.Game.MarkGameOverAsRead(over, cb));
        // b's invitation, which this player accepts; it then waits on b under Their Turn.
        int theirs = Invite(b, game);
        Accept(theirs);
        // This line makes a game this player started (My Turn), and the next an invitation from b.
        // Both are stamped before the pause.
        Invite(game, b);
        Invite(b, game);
        // Waits over a second so the two games made next carry a later time than the ones above.
        // The newest-first order checked below depends on that.
        Thread.Sleep(1100);
        Invite(game, c);
        Invite(c, game);
        Reload();
        // Row names are section index and row index. Even sections are the Invitations, My Turn,
        // Their Turn and Game Over titles, and each odd section holds the games under the title
        // before it. Newest first, c's invitation is 1_0000 and b's 1_0001, and a pending
        // invitation shows its round as "?".
        Contains("0_0000/TitleLabel: Invitations", "1_0000/OpponentNameLabel: " + c.Name, "1_0000/OpponentRound: ?", "1_0001/OpponentNameLabel: " + b.Name,
            "2_0000/TitleLabel: My Turn", "3_0000/OpponentNameLabel: " + c.Name, "3_0001/OpponentNameLabel: " + b.Name,
            "4_0000/TitleLabel: Their Turn", "5_0000/OpponentNameLabel: " + b.Name,
            "6_0000/TitleLabel: Game Over", "7_0000/OpponentNameLabel: " + c.Name, "FameLabel: 0");
        // The exact child order of ListGridGames proves there is no extra row or section.
        Assert.Equal(new[] { "0_0000", "1_0000", "1_0001", "2_0000", "3_0000", "3_0001", "4_0000", "5_0000", "6_0000", "7_0000" },
            EngineHost.SceneObjects.First(g => g.name == "ListGridGames").transform.Cast<Transform>().Select(t => t.gameObject.name));

        // No server: Retry/Exit, and Retry loads the list; a wrong password: the login choice.
        IWebProxy server = HttpClient.DefaultProxy;
        // A proxy at loopback port 1 makes every call fail, so the load shows DialogError. The
        // real proxy is restored before Retry is pressed, so the retry succeeds.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        game.Run("press MenuGameList.LoadGames");
        Shown("dialog DialogError");
        HttpClient.DefaultProxy = server;
        game.Run("press DialogError.PositiveActionPressed");
        Assert.True(game.Until(() => !game.Show().Contains("dialog DialogError") && game.Show().Contains("5_0000")), game.Show());
        // With a wrong stored password, the next load sends the device to LOGIN_CHOICE instead of
        // showing the list.
        WebCredentialsManager.SetCredentials(game.Name, "wrong");
        game.Run("wait 0.2", "press MenuGameList.LoadGames");
        Shown("scene: LOGIN_CHOICE");

        // The fame label climbs to the player's fame (a server of its own, whose data holds it).
        string data = Path.Combine(Path.GetTempPath(), "jacks-fame-" + Guid.NewGuid() + ".json");
        // A new device against its own server, whose data maps this DeviceId to account 7 with a
        // default password. Pressing Skip on the login choice therefore signs in as that account,
        // whose FamePercentile is 640.
        game = new GameHarness();
        File.WriteAllText(data, JsonConvert.SerializeObject(new
        {
            Accounts = new[] { new { PlayerId = 7, DisplayName = "Famous7", Password = EngineHost.DeviceId, DefaultPassword = true, FamePercentile = 640 } },
            Devices = new Dictionary<string, int> { { EngineHost.DeviceId, 7 } }
        }));
        // Port 0 lets the server pick a free port, so its bound address comes from Urls.First().
        // The proxy is pointed there after launch and before the login choice is answered.
        WebApplication famous = GameServer.GameServerApp.Start("http://127.0.0.1:0", data);
        game.Launch();
        HttpClient.DefaultProxy = new WebProxy(famous.Urls.First());
        Shown("scene: LOGIN_CHOICE");
        game.Run("press MenuLoginChoice.SkipPressed");
        // First waits for a three-digit value from 100 to 599. This shows the label counts up
        // through lower values before it settles on 640.
        Assert.True(game.Until(() => Regex.IsMatch(game.Show(), @"FameLabel: [1-5]\d\d\n")), game.Show());
        Shown("FameLabel: 640");
        famous.StopAsync().GetAwaiter().GetResult();
        File.Delete(data);
    }

    private static void SaveTurn(int gameId)
    {
        // A pending turn request for round 2 with one finished round, saved by CacheManager as the
        // turn to send on the next launch.
        WebTurn turn = new WebTurn { CurrentRound = 2, Rounds = new List<WebRound> { new WebRound { RoundNumber = 1, Finished = true, ModifiersInvolved = new List<int>() } } };
        CacheManager.SaveTurnRequest(new WebPerformTurnRequest { GameId = gameId, CurrentRound = 2, AchievementChanges = new AchievementProgressChange[0], Turn = turn });
    }

    [Fact]
    public void J11_ATurnSavedOfflineIsSentBeforeTheListAndKeptUntilItIsTaken()
    {
        GameHarness b = Players()[0];
        int id = Invite(game, b);
        // No game has id int.MaxValue, so sending this turn at launch fails. The "Trying to send
        // data" dialog then holds back the list, and the turn stays saved.
        SaveTurn(int.MaxValue);
        game.Launch();
        Shown("Trying to send data from last time");
        game.Run("wait 0.5");
        Assert.DoesNotContain("My Turn", game.Show());
        Assert.True(CacheManager.HasTurnToSend());

        // Swaps in a turn for the real game before Retry. This time the send succeeds, the list
        // loads, the cache is empty, and the game passes to b with one turn recorded.
        SaveTurn(id);
        game.Run("press DialogError.PositiveActionPressed");
        Shown("5_0000/OpponentNameLabel: " + b.Name);
        Assert.False(CacheManager.HasTurnToSend());
        Assert.Equal(new[] { b.Id, 1 }, new[] { Status(id).PlayerTurn, Status(id).Turns.Count });
    }

    /// <summary>
    /// A new device that signs in to a server stand-in whose data file holds this system status.
    /// </summary>
    private void Gate(WebSystemStatus status, string text, bool listLoads)
    {
        string data = Path.Combine(Path.GetTempPath(), "jacks-status-" + Guid.NewGuid() + ".json");
        // The server's data file holds only this SystemStatus, which it answers when the device
        // signs in.
        File.WriteAllText(data, JsonConvert.SerializeObject(new { SystemStatus = status }));
        WebApplication server = GameServer.GameServerApp.Start("http://127.0.0.1:0", data);
        game = new GameHarness().Launch();
        // The proxy is pointed at this server after launch and before Skip, so the sign-in and
        // status check go there.
        HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
        Shown("scene: LOGIN_CHOICE");
        game.Run("press MenuLoginChoice.SkipPressed");
        Shown(text);
        game.Run("wait 0.5");
        // listLoads says both whether the list builds behind the dialog and whether the dialog's
        // positive button opens the Google Play page.
        Assert.Equal(listLoads, game.Show().Contains("Their Turn"));
        game.Run("press DialogError.PositiveActionPressed");
        Assert.Equal(listLoads, EngineHost.Logged.Any(l => l.Contains("Application.OpenURL https://play.google.com/")));
        server.StopAsync().GetAwaiter().GetResult();
        File.Delete(data);
    }

    [Fact]
    public void J12_MaintenanceAndUpdateGateFollowTheServersSystemStatus()
    {
        // Maintenance mode shows the error text, keeps the list from loading and opens no store
        // page.
        Gate(new WebSystemStatus { MaintenanceMode = true, MinClientVersionNumber = "1.0.0", MaxClientVersionNumber = "1.0.6" }, "Sorry we dropped the ball! Try again.", false);
        // These two ranges give different update texts, but both let the list load and open the
        // store page.
        Gate(new WebSystemStatus { ForceCheckForUpdate = true, MinClientVersionNumber = "1.0.7", MaxClientVersionNumber = "1.0.7" }, "Snag the newest version first!", true);
        Gate(new WebSystemStatus { ForceCheckForUpdate = true, MinClientVersionNumber = "1.0.0", MaxClientVersionNumber = "1.0.7" }, "Score the new version now!", true);
    }

    [Fact]
    public void J13_TheRatePromptIsAskedAtZeroAndItsAnswersSetTheCounter()
    {
        game = new GameHarness().SignIn();
        Assert.DoesNotContain(EngineHost.AndroidCalls, l => l.Contains("showRateDialog"));
        // A counter of 0 makes the next launch ask for a rating through the Android
        // UIHelper.showRateDialog call.
        SettingsHelper.TurnsLeftUntilRateDialog = 0;
        game.Launch();
        Shown("Their Turn");
        Assert.Contains(EngineHost.AndroidCalls, l => l.Contains("UIHelper.showRateDialog"));
        game.Run("press MenuGameList.RateLaterPressed");
        // Later sets the counter to 25 and Never to -1. Now opens Constants.RATE_URL, and the
        // relaunch below does not ask again because the counter is no longer 0.
        Assert.Equal(25, SettingsHelper.TurnsLeftUntilRateDialog);
        game.Run("press MenuGameList.RateNeverPressed");
        Assert.Equal(-1, SettingsHelper.TurnsLeftUntilRateDialog);
        game.Run("press MenuGameList.RateNowPressed");
        Assert.Contains(EngineHost.Logged, l => l.Contains("Application.OpenURL " + Constants.RATE_URL));
        game.Launch();
        Shown("Their Turn");
        Assert.DoesNotContain(EngineHost.AndroidCalls, l => l.Contains("showRateDialog"));
    }

    [Fact]
    public void J14_ARowOpensTheInvitationTheSummaryOrTheLevelChoice()
    {
        GameHarness b = Players()[0];
        string friend = FacebookUser(b);
        Invite(b, game);
        int mine = Invite(game, b);
        // friend is linked to b, so this invite makes a game at once with no level chosen yet.
        int noLevel = FacebookInvite(game, "1", friend)[0];
        Reload();
        // Row 1_0000 is b's invitation, and tapping it opens the invitation dialog with b's name
        // in the message. Escape closes it without answering.
        game.Run("press 1_0000/CellGameActive.OnClick");
        Contains("dialog DialogNewGameScript: " + string.Format(ConstantText.InvitationMessage, b.Name));
        game.Run("key escape");
        Open(mine, Scene.GAME_SUMMARY);
        Contains("OtherPlayerNameLabel: " + b.Name);
        // Escape from the summary returns to the list, which rebuilds, so it is reloaded before
        // the next row is found.
        game.Run("key escape");
        UntilScene(Scene.GAME_LIST);
        Reload();
        // A game with no level opens the level choice with an update request for that game instead
        // of the summary.
        Open(noLevel, Scene.SCENE_SELECTION);
        Assert.Equal(noLevel, MenuSceneSelection.updateLevelRequest.GameId);
    }

    [Fact]
    public void J15_NudgeIsSentOnceAndItsButtonHides()
    {
        GameHarness b = Players()[0];
        int theirs = Invite(b, game);
        Accept(theirs);
        Reload();
        Assert.True(game.Active("NudgeButton"));
        Assert.True(Status(theirs).CanSendNudge);
        // On a Their Turn row the action button sends a nudge. The button then hides, and the
        // server reports that no further nudge may be sent.
        game.Run("press 5_0000/CellGameActive.ActionButtonPressed");
        Assert.True(game.Until(() => !game.Active("NudgeButton")));
        Assert.False(Status(theirs).CanSendNudge);
        // The handler can still be pressed while its button is hidden, and a second nudge brings
        // the error text.
        game.Run("press 5_0000/CellGameActive.ActionButtonPressed");
        Shown("You can't nudge in this game now.");
    }

    /// <summary>
    /// The device's answer to FacebookHandler.getExtras, with these invites' request ids.
    /// </summary>
    private void LaunchedByFacebook(params string[] requestIds)
    {
        // Ids are joined with %2C, an encoded comma, into request_ids. The wait ends when the last
        // invitation row 1_000(n-1) exists, a name that only fits up to ten ids.
        game.Run("press MenuGameList.HandleLaunchedByFacebook https://apps.facebook.com/jacks/?request_ids=" + string.Join("%2C", requestIds) + "&ref=notif");
        Assert.True(game.Until(() => game.Show().Contains("1_000" + (requestIds.Length - 1) + "/OpponentNameLabel")), game.Show());
        game.Run("wait 0.2");
    }

    [Fact]
    public void J16_AcceptingAnInvitationOpensTheGameOrMakesOneWithTheFacebookInviter()
    {
        GameHarness b = Players()[0];
        int theirs = Invite(b, game);
        Reload();
        // Tapping the row and pressing the dialog's positive button accepts b's invitation, which
        // opens its summary.
        game.Run("press 1_0000/CellGameActive.OnClick", "press DialogNewGameScript.PositiveActionPressed");
        UntilScene(Scene.GAME_SUMMARY);
        Contains("OtherPlayerNameLabel: " + b.Name);
        Assert.Equal(Inv.ACCEPTED, Status(theirs).Players.First(p => p.PlayerId == game.Id).InvitationStatus);

        game.Run("key escape");
        UntilScene(Scene.GAME_LIST);
        // This Facebook user is linked to no player, so b's invite stays a pending request. The
        // device handles it when launched from the link.
        string facebookUser = FacebookUser();
        FacebookInvite(b, "16", facebookUser);
        LaunchedByFacebook("16");
        // Accepting a Facebook invite makes a new game with the inviter and goes to the level
        // choice. It also drops the pending invite from the cache.
        game.Run("press 1_0000/CellGameActive.OnClick", "press DialogNewGameScript.PositiveActionPressed");
        UntilScene(Scene.SCENE_SELECTION);
        Assert.False(CacheManager.HasPendingFacebookInvites());
        Pick("Pirate");
        Contains("OtherPlayerNameLabel: " + b.Name);
        // Players list this player first, then the inviter. Afterwards the server has no inviter
        // left for the request.
        Assert.Equal(new[] { game.Id, b.Id }, MenuGameList.sSelectedGame.Players.Select(p => p.PlayerId));
        Assert.Null(Inviter("16_" + facebookUser));
    }

    [Fact]
    public void J17_DecliningAnInvitationTakesItsRowAway()
    {
        GameHarness b = Players()[0];
        int theirs = Invite(b, game);
        Reload();
        // The negative button declines. The game moves under Game Over with WinningPlayerId -2,
        // and the Invitations section disappears.
        game.Run("press 1_0000/CellGameActive.OnClick", "press DialogNewGameScript.NegativeActionPressed");
        Assert.True(game.Until(() => game.Show().Contains("6_0000/TitleLabel: Game Over")), game.Show());
        Assert.DoesNotContain("Invitations", game.Show());
        Assert.Equal(-2, Status(theirs).WinningPlayerId);

        string facebookUser = FacebookUser();
        FacebookInvite(b, "17", facebookUser);
        LaunchedByFacebook("17");
        // Declining a Facebook invite makes no game. It clears both the cached pending invite and
        // the server's record of it.
        game.Run("press 1_0000/CellGameActive.OnClick", "press DialogNewGameScript.NegativeActionPressed", "wait 0.5");
        Assert.False(CacheManager.HasPendingFacebookInvites());
        Assert.Null(Inviter("17_" + facebookUser));
        Assert.DoesNotContain("Invitations", game.Show());
    }

    [Fact]
    public void J18_TheFacebookInvitesOfTheLaunchLinkBecomePendingInvitationRows()
    {
        GameHarness[] bc = Players();
        string facebookUser = FacebookUser();
        FacebookInvite(bc[0], "181", facebookUser);
        FacebookInvite(bc[1], "182", facebookUser);
        // Two invites to the same Facebook user, one from each player, become two invitation rows.
        LaunchedByFacebook("181", "182");
        Contains("0_0000/TitleLabel: Invitations", "OpponentNameLabel: " + bc[0].Name, "OpponentNameLabel: " + bc[1].Name);
        // The grid holds the Invitations title, the two invitation rows, then sections 2 to 5,
        // with no Game Over section.
        Assert.Equal(new[] { "0_0000", "1_0000", "1_0001", "2_0000", "3_0000", "4_0000", "5_0000" },
            EngineHost.SceneObjects.First(g => g.name == "ListGridGames").transform.Cast<Transform>().Select(t => t.gameObject.name));
        // Each cached RequestId is the combined "requestId_userId". They are sorted here because
        // the cache order is not checked.
        Assert.Equal(new[] { "181_" + facebookUser, "182_" + facebookUser }, CacheManager.GetPendingFacebookInvites().Select(i => i.RequestId).OrderBy(r => r));
        // After reading the launch link, the device is also told to clear its Facebook login
        // extras.
        Assert.Contains(EngineHost.AndroidCalls, l => l.Contains("FacebookHandler.clearFacebookLoginExtras"));
    }

    private void StartGameScreen(string button = null, Scene scene = Scene.START_GAME)
    {
        // Opens START_GAME by its button's SceneLoader. If a sub-button is named, it then opens
        // that screen and waits for the given scene.
        game.Run("press ButtonStartGame/SceneLoader.LoadForward");
        UntilScene(Scene.START_GAME);
        if (button != null)
        {
            game.Run("press " + button + "/SceneLoader.LoadForward");
            UntilScene(scene);
        }
    }

    [Fact]
    public void J19_ARandomGameIsJoinedWhenOneWaitsOtherwiseMade()
    {
        GameHarness b = Players()[0];
        // b makes a random game that waits for an opponent.
        int waiting = game.As<WebGameStatus>(b, cb => WebServices.Game.CreateGameRandom(new WebCreateGameRandomRequest { MaxPlayers = 2, MaxRounds = 10 }, cb)).GameId;
        StartGameScreen();
        // A random start joins the waiting game, so the summary shows b's game and its id.
        game.Run("press MenuStartGame.StartRandomGameClicked");
        UntilScene(Scene.GAME_SUMMARY);
        Assert.Equal(waiting, MenuGameList.sSelectedGame.GameId);
        Contains("OtherPlayerNameLabel: " + b.Name);

        game.Run("key escape");
        UntilScene(Scene.GAME_LIST);
        StartGameScreen();
        // The second random start finds no waiting game, since b's was taken. It makes a new one
        // with no opponent yet ("???") and asks for a level first.
        game.Run("press MenuStartGame.StartRandomGameClicked");
        UntilScene(Scene.SCENE_SELECTION);
        Pick("Vegas");
        Contains("OtherPlayerNameLabel: ???");
        Assert.Equal(GameCreateMethod.RANDOM, Status(MenuGameList.sSelectedGame.GameId).CreateMethod);
    }

    [Fact]
    public void J20_AGameByUserNamesChecksTheNamesFirst()
    {
        GameHarness[] bc = Players();
        string unknown = bc[0].Name + ", nobody-" + game.Id;
        StartGameScreen("ButtonUsername", Scene.START_GAME_USERNAME);
        // This player's own name is refused outright.
        game.Run("set MenuStartGameUsername.UsernameInput " + game.Name, "press MenuStartGameUsername.CreateGameClicked");
        Contains("You can't start a game with yourself.");
        // A name the server does not know brings a confirmation naming the whole typed input.
        game.Run("press DialogError.PositiveActionPressed", "set MenuStartGameUsername.UsernameInput " + unknown, "press MenuStartGameUsername.CreateGameClicked");
        Shown("Are you sure? " + unknown + " was not found.");

        game.Run("press DialogError.PositiveActionPressed", "set MenuStartGameUsername.UsernameInput " + bc[0].Name + ", " + bc[1].Name, "press MenuStartGameUsername.CreateGameClicked");
        UntilScene(Scene.SCENE_SELECTION);
        // (J24) A create that fails offers Retry; a level tapped while the retry runs makes no second game.
        IList<WebPlayer> invited = MenuSceneSelection.createGameRequest.InvitedPlayers;
        MenuSceneSelection.createGameRequest.InvitedPlayers = new List<WebPlayer> { new WebPlayer { DisplayName = "nobody-" + game.Id } };
        game.Run("press MenuSceneSelection.MilitarySelected");
        Shown("dialog DialogError");
        MenuSceneSelection.createGameRequest.InvitedPlayers = invited;
        game.Run("press DialogError.PositiveActionPressed");
        Pick("Military");
        game.Run("wait 1");
        // b must hold exactly one active game, so the retry and the pick together made one game.
        Assert.Single(game.As<WebPlayerStatus>(bc[0], cb => WebServices.Player.GetPlayerStatus(new Storm.Jacks.Common.Entities.Webservices.Player.WebPlayerStatusRequest(), cb)).ActiveGames);
        WebGameStatus made = Status(MenuGameList.sSelectedGame.GameId);
        Assert.Equal(new[] { game.Id, bc[0].Id, bc[1].Id }, made.Players.Select(p => p.PlayerId));
        // Players keep the order this player, bc[0], bc[1], and Military gives the game the
        // BARRACKS scene.
        Assert.Equal((int)Scene.BARRACKS, made.SceneId);
    }

    [Fact]
    public void J21_ARecentOpponentsRowStartsARematchOfTheirLastGame()
    {
        GameHarness[] bc = Players();
        int withB = Invite(game, bc[0]);
        Invite(bc[1], game);
        StartGameScreen("ButtonRecent", Scene.START_GAME_RECENT);
        // Recent opponents are listed newest game first: c's later invitation puts c at 1_0000 and
        // b at 1_0001.
        Contains("1_0000/OpponentName: " + bc[1].Name, "1_0001/OpponentName: " + bc[0].Name);
        game.Run("press 1_0001/CellRecent.StartGameWithOpponent");
        UntilScene(Scene.SCENE_SELECTION);
        // Tapping b's row stores a rematch request that names the last game with b.
        Assert.Equal(withB, MenuSceneSelection.createGameRematchRequest.GameId);
        Pick("GoldRush");
        WebGameStatus made = Status(MenuGameList.sSelectedGame.GameId);
        // The rematch keeps the two players of that game and takes the level picked here.
        Assert.Equal(GameCreateMethod.REMATCH, made.CreateMethod);
        Assert.Equal(new[] { game.Id, bc[0].Id }, made.Players.Select(p => p.PlayerId));
        Assert.Equal(LevelEnum.GOLD_RUSH, made.LevelId);
    }

    [Fact]
    public void J22_InvitingFacebookFriendsWaitsForThemOrChoosesTheLevel()
    {
        GameHarness b = Players()[0];
        string friend = FacebookUser(b);
        FacebookUser();
        StartGameScreen();
        // A friend id linked to no player makes the invite wait for acceptance, which shows the
        // waiting text.
        FB.StandInFriends = new[] { "fb-nobody-" + Guid.NewGuid() };
        game.Run("press MenuStartGame.InviteFacebookFriendClicked");
        Shown("Whenever your friend accepts, a game will be started.");
        // The request id of another start (another device) is a new one.
        Func<string> requestId = () => ((WebFacebookInviteRequest)Host.SceneTable.Field(EngineHost.FindObjectOfType<MenuStartGame>(), "webFacebookInvite")
            .GetValue(EngineHost.FindObjectOfType<MenuStartGame>())).FacebookRequestId;
        string request = requestId();
        string[] friends = FB.StandInFriends;
        // A relaunch with a new Facebook user stands for another start. Its invite must carry a
        // request id different from the first.
        game.Launch();
        FacebookUser();
        Shown("Their Turn");
        StartGameScreen();
        FB.StandInFriends = friends;
        game.Run("press MenuStartGame.InviteFacebookFriendClicked");
        Shown("Whenever your friend accepts, a game will be started.");
        Assert.NotEqual(request, requestId());

        // A friend linked to b makes the game at once. It has both players and a null SceneId, so
        // the level choice opens for it.
        FB.StandInFriends = new[] { friend };
        game.Run("press MenuStartGame.InviteFacebookFriendClicked");
        UntilScene(Scene.SCENE_SELECTION);
        WebGameStatus made = Status(MenuSceneSelection.updateLevelRequest.GameId);
        Assert.Equal(new[] { game.Id, b.Id }, made.Players.Select(p => p.PlayerId));
        Assert.Null(made.SceneId);
    }

    [Fact]
    public void J23_RematchFromAFinishedGamesSummary()
    {
        GameHarness b = Players()[0];
        int over = Invite(game, b);
        Decline(b, over);
        Reload();
        Open(over, Scene.GAME_SUMMARY);
        // A finished game's summary shows the rematch mark, and its positive button starts a
        // rematch through the level choice.
        Assert.True(game.Active("RematchSprite"));
        game.Run("press MenuGameSummary.ButtonPositivePressed");
        UntilScene(Scene.SCENE_SELECTION);
        Pick("Pirate");
        // The rematch is a new game, not the finished one.
        Assert.NotEqual(over, MenuGameList.sSelectedGame.GameId);
        Assert.Equal(GameCreateMethod.REMATCH, Status(MenuGameList.sSelectedGame.GameId).CreateMethod);
        Contains("OtherPlayerNameLabel: " + b.Name);
    }

    [Fact]
    public void J24_ChoosingTheLevelOfAGameWithNoneGivesItThatLevelsScene()
    {
        GameHarness b = Players()[0];
        // b's linked Facebook id makes the game at once with no level, so its row opens the level
        // choice.
        int id = FacebookInvite(game, "24", FacebookUser(b))[0];
        Reload();
        Open(id, Scene.SCENE_SELECTION);
        Pick("Vegas");
        WebGameStatus chosen = Status(id);
        Assert.Equal(id, MenuGameList.sSelectedGame.GameId);
        // Picking Vegas updates this same game, setting LevelId VEGAS and SceneId LUCKY_JACKS, and
        // clears the pending update request.
        Assert.Equal(LevelEnum.VEGAS, chosen.LevelId);
        Assert.Equal((int)Scene.LUCKY_JACKS, chosen.SceneId);
        Assert.Null(MenuSceneSelection.updateLevelRequest);
    }

    [Fact]
    public void J25_PracticeOpensTheFirstLevelWithALocalGameAndNoCall()
    {
        game = new GameHarness().SignIn();
        StartGameScreen();
        EngineHost.AndroidCalls.Clear();
        // Practice opens TORTUGA without showing the activity indicator. Its game is local, with
        // GameId 0 and this player on turn.
        game.Run("press MenuStartGame.StartPracticeClicked", "wait 0.5");
        Assert.Equal((int)Scene.TORTUGA, Application.loadedLevel);
        Assert.DoesNotContain(EngineHost.AndroidCalls, l => l.Contains("showActivityIndicator"));
        Assert.Equal(Level.GameModeType.PRACTICE, Level.GameType);
        Assert.Equal(new[] { 0, game.Id }, new[] { MenuGameList.sSelectedGame.GameId, MenuGameList.sSelectedGame.PlayerTurn });
    }

    [Fact]
    public void J26_TheSummaryShowsBothPlayersChatAndPollsForAChange()
    {
        GameHarness b = Players()[0];
        int id = Invite(game, b);
        // b, this player, then b again, with over a second between messages so each has a later
        // time.
        Chat(b, id, "first");
        Thread.Sleep(1100);
        Chat(game, id, "second");
        Thread.Sleep(1100);
        Chat(b, id, "third");
        Reload();
        // The badge counts only b's unread messages, so the two from b give 2.
        Contains("/ChatNumberLabel: 2");
        Open(id, Scene.GAME_SUMMARY);
        // This player has played once and b has not ("?"). The table lists the messages oldest
        // first.
        Contains("MyPlayerNameLabel: " + game.Name, "OtherPlayerNameLabel: " + b.Name, "MyPlayerScore: 1", "OtherPlayerScore: ?", "MyFameLabel: 0",
            "Table/0000/Message: first", "Table/0001/Message: second", "Table/0002/Message: third");
        Assert.Equal(new[] { true, false, false, false }, Active("ContinueSprite", "RematchSprite", "MyWinnerSprite", "OtherWinnerSprite"));
        // Opening the summary marks b's messages read on the server.
        Assert.All(Status(id).ChatMessages.Where(c => c.PlayerId == b.Id), c => Assert.True(c.MessageRead));

        Decline(b, id);
        // Until the summary polls, the server keeps the decline's game-over status unread.
        Assert.False(Status(id).GameOverStatusRead);
        // Reloading the summary picks up the finished game, shows the rematch mark and marks the
        // game-over status read.
        game.Run("press MenuGameSummary.LoadGames");
        Assert.True(game.Until(() => game.Active("RematchSprite")), game.Show());
        Assert.True(game.Until(() => Status(id).GameOverStatusRead));
        Assert.Equal(new[] { true, false }, Active("MyWinnerSprite", "MyRoundContainer"));
        game.Run("key escape");
        UntilScene(Scene.GAME_LIST);
    }

    [Fact]
    public void J27_ContinueOpensTheGamesLevelThroughTheLoadingScreen()
    {
        GameHarness b = Players()[0];
        int id = Invite(game, b);
        Reload();
        Open(id, Scene.GAME_SUMMARY);
        game.Run("press MenuGameSummary.ButtonPositivePressed");
        // Continue loads LOADING_SCREEN at once, which moves on to the game's scene (TORTUGA here)
        // within 0.3 s in normal mode.
        Assert.Equal((int)Scene.LOADING_SCREEN, Application.loadedLevel);
        game.Run("wait 0.3");
        Assert.Equal((int)Scene.TORTUGA, Application.loadedLevel);
        Assert.Equal(id, MenuGameList.sSelectedGame.GameId);
        Assert.Equal(Level.GameModeType.NORMAL, Level.GameType);

        // A game of this player's turn with no level yet: the level is chosen first.
        WebGameStatus noLevel = Status(id);
        // A copy of the status with no scene stands for a game on this player's turn that has no
        // level yet. It is shown through the scene stack.
        noLevel.SceneId = null;
        MenuGameList.sSelectedGame = noLevel;
        SceneStack.PushScene(Scene.GAME_SUMMARY);
        UntilScene(Scene.GAME_SUMMARY);
        game.Run("press MenuGameSummary.ButtonPositivePressed");
        UntilScene(Scene.SCENE_SELECTION);
        // Continue then opens the level choice with an update request for this game, instead of
        // loading a level.
        Assert.Equal(id, MenuSceneSelection.updateLevelRequest.GameId);
    }

    [Fact]
    public void J28_AChatMessageIsSentStrippedAndShownAndAnEmptyOneIsNot()
    {
        GameHarness b = Players()[0];
        int id = Invite(game, b);
        Chat(b, id, "hello");
        Reload();
        Open(id, Scene.GAME_SUMMARY);
        // Waits over a second so the reply is stamped later than "hello" and comes second.
        Thread.Sleep(1100);
        // Bracketed markup such as [b] and [ff0000] is stripped before sending. The input is
        // cleared to just a newline.
        game.Run("set MenuGameSummary.ChatInput [b]hi[/b] [ff0000]there", "press MenuGameSummary.OnChatSubmit");
        Shown("Table/0001/Message: hi there");
        Contains("input MenuGameSummary/ChatInput: " + Environment.NewLine);
        Assert.Equal(new[] { "hello", "hi there" }, Status(id).ChatMessages.Select(c => c.Message));
        // Input made only of markup is empty once stripped, so nothing is sent and the count stays
        // 2.
        game.Run("set MenuGameSummary.ChatInput [b][/b]", "press MenuGameSummary.OnChatSubmit", "wait 0.5");
        Assert.Equal(2, Status(id).ChatMessages.Count);
    }

    private static WebPlayerGameScore Score(int playerId, Inv status, int progress = 1)
    {
        // A player's entry in a game; progress defaults to 1 round.
        return new WebPlayerGameScore { PlayerId = playerId, InvitationStatus = status, PlayerProgress = progress };
    }

    private static WebGameStatus Game(int gameId, params WebPlayerGameScore[] players)
    {
        // A game with these player entries and an empty chat list, so chat-reading code finds no
        // null.
        return new WebGameStatus { GameId = gameId, Players = players.ToList(), ChatMessages = new List<WebChat>() };
    }

    [Fact]
    public void GamesSortNewestFirstAndSplitByTheCurrentPlayersInvitation()
    {
        // Player 1 is the current player for every helper below.
        Player.CurrentPlayer = new WebPlayerStatus { CurrentPlayer = new WebPlayer { PlayerId = 1 } };
        DateTimeOffset now = DateTimeOffset.Now;
        WebGameStatus old = Game(1, Score(2, Inv.INVITOR), Score(1, Inv.ACCEPTED));
        old.LastTurnTime = now.AddHours(-2);
        WebGameStatus created = Game(2, Score(2, Inv.INVITOR), Score(1, Inv.PENDING));
        created.GameCreateTimestamp = now.AddHours(-1);
        WebGameStatus recent = Game(3, Score(1, Inv.INVITOR));
        recent.LastTurnTime = now;
        WebGameStatus without = Game(4, Score(2, Inv.INVITOR));
        List<WebGameStatus> games = new List<WebGameStatus> { old, without, created, recent };
        // Games sort by LastTurnTime, else GameCreateTimestamp, newest first, and a game with
        // neither goes last. recent (now) comes before created (-1 h), then old (-2 h), then
        // without.
        games.Sort(new WebGameStatusSorter());
        Assert.Equal(new[] { 3, 2, 1, 4 }, games.Select(g => g.GameId));

        WebPlayerStatus status = new WebPlayerStatus { ActiveGames = games };
        // Pending invitations include game 2, where player 1 is PENDING, and game 4, where player
        // 1 is absent. Being INVITOR or ACCEPTED counts as accepted, which gives 3 and 1.
        Assert.Equal(new[] { 2, 4 }, status.GetPendingInviteGames().Select(g => g.GameId));
        Assert.Equal(new[] { 3, 1 }, status.GetActiveAcceptedGames().Select(g => g.GameId));
        Assert.Equal(new[] { 2, 1 }, new[] { old.GetOpponentScore().PlayerId, old.GetMyScore().PlayerId });
        // A game with only the current player has no opponent entry, and one without the current
        // player has no own entry.
        Assert.Null(recent.GetOpponentScore());
        Assert.Null(without.GetMyScore());
        // With Turns unset the count is int.MaxValue. With turns set it counts those of the
        // player: two of three here.
        Assert.Equal(int.MaxValue, old.TurnCountForPlayer(1));
        old.Turns = new List<WebTurn> { new WebTurn { PlayerId = 1 }, new WebTurn { PlayerId = 2 }, new WebTurn { PlayerId = 1 } };
        Assert.Equal(2, old.TurnCountForPlayer(1));

        old.ChatMessages = new List<WebChat>
        {
            new WebChat { PlayerId = 2 }, new WebChat { PlayerId = 2, MessageRead = true }, new WebChat { PlayerId = 1 }, new WebChat { PlayerId = 2 }
        };
        // A message is new only if another player sent it and it is unread. The two unread
        // messages from player 2 give the count 2.
        Assert.Equal(new[] { true, false, false, true }, old.ChatMessages.Select(c => c.IsNewMessage()));
        Assert.Equal(2, old.GetNewMessageCount());
    }

    private static void QueueAchievement(int playerAchievementId, bool removePrevious = false)
    {
        CacheManager.AddAchievementUpdate(new AchievementProgressChange { PlayerAchievementId = playerAchievementId, Progress = 1 }, removePrevious);
    }

    private static void QueueInvite(string requestId)
    {
        CacheManager.AddRequest(new WebShouldHandleFacebookInviteResponse { RequestId = requestId, InvitingPlayer = new WebPlayer() });
    }

    [Fact]
    public void CacheManagerKeepsTheTurnTheNumberedAchievementQueueAndEachFacebookInviteOnce()
    {
        game = new GameHarness().Launch();
        // The saved turn for game 7 must survive the relaunch below.
        CacheManager.SaveTurnRequest(new WebPerformTurnRequest { GameId = 7, Turn = new WebTurn { Rounds = new List<WebRound>() } });
        QueueAchievement(10);
        QueueAchievement(11);
        QueueAchievement(10, true);
        int last;
        // After three queued changes, two go out, numbered 1 and 2, and last reports 2 for the
        // clear call.
        Assert.Equal(new[] { 1, 2 }, CacheManager.GetAchievementUpdatesToSend(out last).Select(c => c.AchievementUpdateId));
        Assert.Equal(2, last);
        QueueAchievement(12);
        // Clearing up to 2 leaves the change queued after the read.
        CacheManager.ClearAchievementUpdatesToSend(last);
        QueueInvite("a");
        // The same request id queued twice is kept once.
        QueueInvite("a");
        QueueInvite("b");

        // What a restart reads back; a change queued first is numbered after the saved ones.
        game.Launch();
        // Change 14 is queued right after the relaunch, yet it gets number 4, after the saved
        // change numbered 3.
        QueueAchievement(14);
        Assert.Equal(7, CacheManager.GetTurnRequest().GameId);
        Assert.Equal(new[] { 3, 4 }, CacheManager.GetAchievementUpdatesToSend(out last).Select(c => c.AchievementUpdateId));
        Assert.Equal(new[] { "a", "b" }, CacheManager.GetPendingFacebookInvites().Select(i => i.RequestId));
        CacheManager.ClearAchievementUpdatesToSend(last);
        QueueAchievement(13);
        CacheManager.GetAchievementUpdatesToSend(out last);
        Assert.Equal(0, last);
        // Saving null removes the turn, and RemoveRequest drops each invite. The relaunch confirms
        // nothing of either was kept.
        CacheManager.SaveTurnRequest(null);
        CacheManager.RemoveRequest("a");
        CacheManager.RemoveRequest("b");
        game.Launch();
        Assert.False(CacheManager.HasTurnToSend());
        Assert.False(CacheManager.HasPendingFacebookInvites());
    }

    [Fact]
    public void SceneSelectionSendsTheOneRequestSetLastAndGameplayLoaderGoesOnlineOnlyForNormalGames()
    {
        game = new GameHarness().SignIn();
        CreateGameHelper.SelectLevel(new WebUpdateLevelForGameRequest { GameId = 5 });
        // Setting the rematch request clears the level update set just before it, so only one
        // request is held.
        CreateGameHelper.CreateGame(new WebCreateGameRematchRequest { GameId = int.MaxValue });
        Assert.Null(MenuSceneSelection.updateLevelRequest);
        UntilScene(Scene.SCENE_SELECTION);
        MenuSceneSelection.createGameRandomRequest = new WebCreateGameRandomRequest { MaxPlayers = 2, MaxRounds = 10 };
        // Although createGameRandomRequest is assigned after it, the press sends the rematch. Its
        // unknown game id gives the not-found error, and the rematch request stays set.
        game.Run("press MenuSceneSelection.PirateSelected");
        Shown("This game was not found.");
        Assert.NotNull(MenuSceneSelection.createGameRematchRequest);

        GameplayLoader.LoadGame(Level.GameModeType.NORMAL);
        // A normal load here fails with the error dialog. Dismissing it leaves the level choice in
        // place.
        Contains("dialog DialogError: Sorry we dropped the ball! Try again.");
        game.Run("press DialogError.PositiveActionPressed", "wait 0.3");
        Assert.Equal((int)Scene.SCENE_SELECTION, Application.loadedLevel);

        // Tutorial mode replaces the selected game with a local one whose GameId is 0.
        GameplayLoader.LoadGame(Level.GameModeType.TUTORIAL);
        WebGameStatus local = MenuGameList.sSelectedGame;
        Assert.Equal(new[] { 0, 4, 13 }, new[] { local.GameId, local.Players[0].PlayerProgress, local.SceneId.Value });
        WebGameStatus online = Game(9, Score(game.Id, Inv.INVITOR));
        online.SceneId = (int)Scene.GOLD_RUSH;
        // Given a game, a normal load keeps that same instance as the selected game and loads its
        // SceneId.
        GameplayLoader.LoadGame(Level.GameModeType.NORMAL, online);
        Assert.Same(online, MenuGameList.sSelectedGame);
        Assert.Equal(Level.GameModeType.NORMAL, Level.GameType);
        game.Run("wait 0.3");
        Assert.Equal((int)Scene.GOLD_RUSH, Application.loadedLevel);
    }

    /// <summary>
    /// The summary of a game that this test holds (its result already read).
    /// </summary>
    private void Summary(int winner, params WebPlayerGameScore[] players)
    {
        // The id int.MaxValue and the read flag keep the summary from asking the server about this
        // game.
        WebGameStatus shown = Game(int.MaxValue, players);
        shown.Finished = true;
        shown.GameOverStatusRead = true;
        shown.WinningPlayerId = winner;
        MenuGameList.sSelectedGame = shown;
        SceneStack.PushScene(Scene.GAME_SUMMARY);
        game.Run("wait 0.1");
        UntilScene(Scene.GAME_SUMMARY);
    }

    [Fact]
    public void TheSummaryMarksWinnerTieAndDeclineAndShowsAtMostTenRounds()
    {
        game = new GameHarness().SignIn();
        string[] marks = { "MyWinnerSprite", "OtherWinnerSprite", "MyRoundContainer", "OtherRoundContainer" };
        // Winner -1 is a tie: both winner marks show, no round container shows, and scores 11 and
        // 12 are both shown as 10.
        Summary(-1, Score(game.Id, Inv.INVITOR, 11), Score(2, Inv.ACCEPTED, 12));
        Assert.Equal(new[] { true, true, false, false }, Active(marks));
        Contains("MyPlayerScore: 10", "OtherPlayerScore: 10");
        // Winner -2 with this player declined marks the other player as winner.
        Summary(-2, Score(2, Inv.INVITOR), Score(game.Id, Inv.DECLINED));
        Assert.Equal(new[] { false, true, true, false }, Active(marks));
        // With the other player declined, this player is marked winner.
        Summary(-2, Score(game.Id, Inv.INVITOR), Score(2, Inv.DECLINED));
        Assert.Equal(new[] { true, false, false, true }, Active(marks));
        // An ordinary win by player 2 marks only the other side. A score under ten, 7 here, is
        // shown as it is.
        Summary(2, Score(game.Id, Inv.INVITOR, 7), Score(2, Inv.ACCEPTED, 11));
        Assert.Equal(new[] { false, true, true, false }, Active(marks));
        Contains("MyPlayerScore: 7");
    }
}
