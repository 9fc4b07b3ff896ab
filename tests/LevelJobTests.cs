/*
 * Drives whole turns of play through a GameHarness and checks the level, the modifiers and the
 * tutorial by what ends up on screen, in the level's state and on the server. Each test first
 * reaches a starting point through Me, Practice or Normal, which sign players in and walk the
 * menus with scripted presses. Throw then plays one fling, and the asserts read both visible text
 * from Show and private fields read by reflection through Field. Tests that need two players sign
 * in a second harness, whose name is used to invite it and which can read or act on the shared
 * game through As. Several tests also read or change static singletons, such as Level.getInstance,
 * MenuGameList.sSelectedGame, Player.CurrentPlayer and AchievementManagerClient.Instance, and the
 * harness creation order lets those reflect the player signed in last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Host;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Modifiers;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a turn in the level scenes (J29–J37) and the tutorial (J50), on the stand-in engine's
/// frames and physics, and the rules of the level and the modifiers.
/// </summary>
public class LevelJobTests
{
    /// <summary>
    /// Set by Me, which every test that plays calls first, so the helpers below assume it is not
    /// null.
    /// </summary>
    private GameHarness game;

    /// <summary>
    /// Read on each use rather than cached, because the level instance changes whenever a scene is
    /// loaded.
    /// </summary>
    private Level Level
    {
        get { return Level.getInstance(); }
    }

    /// <summary>
    /// Reads a non-public field by name through SceneTable's lookup, so tests can check state that
    /// the level and its dialogs do not expose.
    /// </summary>
    private static object Field(object owner, string name)
    {
        return SceneTable.Field(owner, name).GetValue(owner);
    }

    /// <summary>
    /// Creates a ten-round game on the PIRATE scene as the player `from`, inviting `to` by display
    /// name, and returns the server's status for it.
    /// </summary>
    private WebGameStatus Invite(GameHarness from, string to)
    {
        WebCreateGameRequest request = new WebCreateGameRequest { MaxRounds = 10, SelectedScene = LevelEnum.PIRATE };
        request.InvitedPlayers = new List<WebPlayer> { new WebPlayer { DisplayName = to } };
        // Uses the harness's As to run the callback-style web service call and return its result
        // once it has completed.
        return game.As<WebGameStatus>(from, cb => WebServices.Game.CreateGame(request, cb));
    }

    /// <summary>
    /// This device's player signed in, on the game list with the tutorial offer up.
    /// </summary>
    private void Me()
    {
        // Signed in last, so this player becomes the device's current player, and the tutorial
        // offer shows on the game list.
        game = new GameHarness().SignIn(tutorialOffer: true);
    }

    /// <summary>
    /// Practice from the start-game screen, at the prepare dialog.
    /// </summary>
    private void Practice()
    {
        Me();
        // Each step waits for its screen before the next press, because the presses only work on
        // objects in the scene that has loaded.
        game.Run("press ButtonStartGame/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: START_GAME"));
        game.Run("press MenuStartGame.StartPracticeClicked");
        Assert.True(game.Until(() => game.Active("PrepareDialog")), game.Show());
    }

    /// <summary>
    /// A game of mine against a player who signed in before, opened from its summary; the
    /// repeatable-achievements panel is up.
    /// </summary>
    private GameHarness Normal()
    {
        // The opponent signs in first, so that Me leaves this device signed in as the player who
        // owns the game.
        GameHarness other = new GameHarness().SignIn();
        Me();
        WebGameStatus created = Invite(game, other.Name);
        game.Run("press MenuGameList.LoadGames");
        // The list fills asynchronously after LoadGames, so the test waits until the cell for this
        // game's id exists before pressing it.
        Assert.True(game.Until(() => EngineHost.FindObjectsOfType<CellGameActive>().Any(c => c.GameStatus.GameId == created.GameId)));
        // The press is addressed by the cell's object name, since several active-game cells can be
        // in the scene at once.
        game.Run("press " + EngineHost.FindObjectsOfType<CellGameActive>().First(c => c.GameStatus.GameId == created.GameId).name + "/CellGameActive.OnClick");
        Assert.True(game.UntilShown("scene: GAME_SUMMARY"));
        game.Run("press MenuGameSummary.ButtonPositivePressed");
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
        return other;
    }

    /// <summary>
    /// Throws, picks up that many jacks while the ball flies, and waits for the catch window (or
    /// the failed throw).
    /// </summary>
    private void Throw(int jacks)
    {
        // Each jack tap follows the throw straight away, so every pick-up lands while the ball is
        // still in flight.
        game.Run("press Level.ThrowPowerChosen");
        for (int i = 0; i < jacks; i++)
        {
            game.Run("press JackScript.HandleClick");
        }
        // Either outcome ends the wait: the catch indicator when the throw can go on, the fail
        // text when it cannot (too many jacks, for one).
        Assert.True(game.Until(() => game.Active("BallCatchIndicator") || game.Active("ThrowTransitionTextFail")), game.Show());
    }

    /// <summary>
    /// Valid only while TutorialScript.Instance exists; UntilStep checks that before reading it.
    /// </summary>
    private TutorialScript.TutorialState Step
    {
        get { return TutorialScript.Instance.CurrentTutorialState; }
    }

    private void UntilStep(TutorialScript.TutorialState step)
    {
        // The failure message names the awaited step and includes the screen dump, to show where
        // the tutorial stopped.
        Assert.True(game.Until(() => TutorialScript.Instance != null && Step == step), step + " not reached:\n" + game.Show());
    }

    private Level.FailReason Failed
    {
        // GameFailedReason is not public, so it is read through Field and cast to the level's
        // enum.
        get { return (Level.FailReason)Field(Level, "GameFailedReason"); }
    }

    [Fact]
    public void J29_PrepareDialogChoosesBoostsPaysForThemAndSpawnsTheJacks()
    {
        Normal();
        game.Run("press Level.HideContinuousAchievementDialog");
        // A new player starts with 250 coins; selecting the two boosts lowers the shown balance to
        // 205 before anything is bought.
        Assert.Contains("PrepareDialog/CoinBalance: 250", game.Show());
        game.Run("set SelfModifierBigJacks/DialogPrepareAttackItem.SelectedToggle true", "set SelfModifierFreeze/DialogPrepareAttackItem.SelectedToggle true");
        Assert.Contains("PrepareDialog/CoinBalance: 205", game.Show());

        // The coins are only charged on Play: 250 - 15 - 30 = 205, the same figure the dialog
        // previewed.
        game.Run("press DialogPrepare.PlayPressed");
        Assert.Equal(250 - 15 - 30, Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
        // Ten jacks are spawned into the level's pool once the round starts.
        Assert.Equal(10, Level.LevelSpawnPool.Count(t => t.tag == "Jacks"));
        // The round records the modifiers as their int values, in the order big_jacks then freeze.
        Assert.Equal(new List<int> { (int)ModifierType.big_jacks, (int)ModifierType.freeze }, MenuGameList.sSelectedGame.Turns.Last().Rounds[0].ModifiersInvolved);
        // Round 1 asks for a single jack per throw.
        Assert.Contains("Pick up 1", game.Show());
    }

    [Fact]
    public void J30_ThrowSendsTheBallUpAndItBouncesOnTheFloor()
    {
        Practice();
        // The bar fills from the round's start, half way in half a second.
        game.Run("wait 1", "press DialogPrepare.PlayPressed", "wait 0.5");
        // The ball's highest point is tracked on every frame the harness checks, until it has
        // bounced once.
        Rigidbody ball = Level.ball.rigidbody;
        float start = ball.position.y;
        float top = start;
        game.Run("press Level.ThrowPowerChosen");
        Assert.True(game.Until(() =>
        {
            top = Math.Max(top, ball.position.y);
            return Level.LevelState == Level.GameState.BallBouncedOnce;
        }));
        // The weakest throw rises about 0.43, one at half power about 0.78.
        Assert.True(top > start + 0.6f, "top " + top);
        // Low on the floor while moving up means the ball has just bounced rather than still
        // falling.
        Assert.True(ball.position.y < 0.3f && ball.velocity.y > 0f);
    }

    [Fact]
    public void J31_TappingJacksInFlightCollectsThemAndTooManyFails()
    {
        Practice();
        // A jack tapped before the throw is ignored: all ten are still in the pool.
        game.Run("press DialogPrepare.PlayPressed", "press JackScript.HandleClick");
        Assert.Equal(10, Level.LevelSpawnPool.Count(t => t.tag == "Jacks"));
        game.Run("press Level.ThrowPowerChosen", "press JackScript.HandleClick");
        // Tapping during flight takes that jack out of the pool and counts it on the collected
        // label.
        Assert.Equal(9, Level.LevelSpawnPool.Count(t => t.tag == "Jacks"));
        Assert.Contains("JacksCollectedActualLabel: 1", game.Show());
        // The round asks for one jack, so a second one in the same throw fails at once with
        // TOO_MANY_JACKS_PICKED_UP.
        game.Run("press JackScript.HandleClick");
        Assert.Equal(Level.FailReason.TOO_MANY_JACKS_PICKED_UP, Failed);
        Assert.True(game.UntilShown("ThrowTransitionTextFail"));
    }

    [Fact]
    public void J32_CatchingAfterOneBounceGoesOnAndMissingFails()
    {
        Practice();
        game.Run("press DialogPrepare.PlayPressed");
        Throw(1);
        // The catch window slows time to 0.1, and catching puts it back to 1.
        Assert.Equal(0.1f, Time.timeScale, 3);
        game.Run("press Level.CollectBall");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(game.Until(() => game.Active("ThrowTransitionPrepare")), game.Show());
        // A caught throw brings up the next prepare text, still asking for one jack.
        Assert.Contains("Pick up 1", game.Show());

        Throw(1);
        // A catch attempt that misses fails with CATCH_ATTEMPT_MISS and goes back to the prepare
        // dialog.
        game.Run("press Level.CollectBallFail");
        Assert.Equal(Level.FailReason.CATCH_ATTEMPT_MISS, Failed);
        Assert.True(game.Until(() => game.Active("PrepareDialog")));

        // Not picking up enough fails at the catch; letting the ball bounce again fails too.
        game.Run("press DialogPrepare.PlayPressed");
        // No jack picked up: the fail only comes at the catch, so the test waits for the reason
        // rather than reading it at once.
        Throw(0);
        Assert.True(game.Until(() => Failed == Level.FailReason.NOT_ENOUGH_JACKS_PICKED_UP));
        Assert.True(game.Until(() => game.Active("PrepareDialog")));
        // The short wait lets the returned prepare dialog settle before Play is pressed again.
        game.Run("wait 0.2", "press DialogPrepare.PlayPressed");
        Throw(1);
        // Here nothing presses catch, so the ball bounces a second time and the throw fails with
        // BALL_BOUNCED_TWICE.
        Assert.True(game.Until(() => Failed == Level.FailReason.BALL_BOUNCED_TWICE));
    }

    [Fact]
    public void J33_BoostsAndAttacksActOnThePlay()
    {
        GameHarness other = new GameHarness().SignIn();
        Me();
        // The opponent creates the game and invites this player, so the opponent's turn below is
        // what sends the attacks to us.
        int id = Invite(other, game.Name).GameId;
        // Attacks travel as one bit mask, the OR of the ModifierType flags.
        int attacks = (int)(ModifierType.bomb | ModifierType.earthquake | ModifierType.wacky_ball);
        // A turn with no rounds that only sets NegativeModsPlayed is enough for the server to hand
        // the attacks and the turn to this player.
        game.As<WebPerformTurnResponse>(other, cb => WebServices.Game.PerformTurn(new WebPerformTurnRequest
        {
            GameId = id,
            CurrentRound = 1,
            Turn = new WebTurn { Rounds = new List<WebRound>(), NegativeModsPlayed = attacks }
        }, cb));
        // "Catch the ball 15 times today" done brings "Use 3 modifiers" among the goals.
        for (int i = 0; i < 15; i++)
        {
            // Fifteen catches reported straight to the achievement client complete the daily catch
            // goal before the game is loaded.
            Storm.Jacks.Achievement.AchievementManagerClient.Instance().BallCaught();
        }
        // The game is loaded from a fresh status, so that the attacks received show in the level.
        GameplayLoader.LoadGame(Level.GameModeType.NORMAL, game.As<WebGameStatus>(game, cb => WebServices.Game.GetGameStatus(id, cb)));
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
        game.Run("press Level.HideContinuousAchievementDialog");
        // The opponent's bomb shows as a switched-on toggle in the prepare dialog; the field is
        // read by reflection.
        Assert.True(((GameObject)Field(EngineHost.FindObjectOfType<DialogPrepare>(), "OpponentModifierBomb")).GetComponent<UIToggle>().value);

        // Boosts: bigger jacks and freeze; the opponent's bomb shows, earthquake shakes.
        game.Run("set SelfModifierBigJacks/DialogPrepareAttackItem.SelectedToggle true", "set SelfModifierFreeze/DialogPrepareAttackItem.SelectedToggle true", "press DialogPrepare.PlayPressed", "wait 1");
        // The round start counts the two boosts played, not the attacks received.
        IDictionary groups = (IDictionary)Field(Storm.Jacks.Achievement.AchievementManagerClient.Instance(), "achievementsDictionary");
        // Progress is 2 after the round starts: one for each boost played, with the three attacks
        // received not counted.
        Assert.Equal(2, ((List<WebAchievement>)groups[Storm.Jacks.Common.Achievements.AchievementCategory.AchievementCategoryType.USE_MODIFIER_Y_X_TIMES]).Single().Progress);
        Transform bomb = Level.LevelSpawnPool.First(t => t.name.StartsWith("bomb"));
        Assert.True(bomb.renderer.enabled);
        // With big jacks active, every jack in the pool is scaled to 0.14 on x.
        Assert.All(Level.LevelSpawnPool.Where(t => t.tag == "Jacks"), j => Assert.Equal(0.14f, j.localScale.x, 3));
        Vector3 camera = Camera.main.transform.position;
        bool shook = false;
        bool froze = false;
        // The throw and one jack tap set off the freeze, and the earthquake moves the camera
        // during play.
        game.Run("press Level.ThrowPowerChosen", "press JackScript.HandleClick");
        Assert.True(game.Until(() =>
        {
            shook |= Camera.main.transform.position != camera;
            froze |= Time.timeScale == FreezeModifier.AdjustedTimeScale;
            // Stops only once a frozen time scale has been seen and time is back at 1, so the
            // whole freeze has run.
            return froze && Time.timeScale == 1f;
        }));
        Assert.True(shook);

        // The wacky ball bounces again from the catch circle.
        Assert.True(game.Until(() => game.Active("BallCatchIndicator")));
        // After the catch window opens, the wacky ball bounces back up, past 0.3 upward speed,
        // before the catch.
        Assert.True(game.Until(() => Level.ball.rigidbody.velocity.y > 0.3f));
        game.Run("press Level.CollectBall");
        Assert.True(game.Until(() => Level.LevelState == Level.GameState.WaitingForFling));
        // Tapping the bomb fails the throw with BOMB_COLLECTED and calls Handheld.Vibrate, seen in
        // the engine log.
        game.Run("press Level.ThrowPowerChosen", "press BombScript.HandleClick");
        Assert.Equal(Level.FailReason.BOMB_COLLECTED, Failed);
        Assert.Contains("Handheld.Vibrate", string.Join("\n", EngineHost.Logged));
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")));
        // After the failed round the camera is back where it started, so the shake leaves no
        // offset.
        Assert.Equal(camera, Camera.main.transform.position);

        // Free catch saves one miss, not two.
        FreeCatchModifier freeCatch = new FreeCatchModifier();
        // One FreeCatchModifier saves the first missed catch and then refuses the second.
        Assert.True(freeCatch.ShouldSaveMissedCatch(Level));
        Assert.False(freeCatch.ShouldSaveMissedCatch(Level));
    }

    [Fact]
    public void J34_AttackDialogSendsTheTurnAndTheAttacks()
    {
        GameHarness other = Normal();
        // A throw with no jacks picked up fails at the catch and ends the turn, so the attack
        // dialog follows the achievements panel.
        game.Run("press Level.HideContinuousAchievementDialog", "press DialogPrepare.PlayPressed");
        Throw(0);
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")));
        game.Run("press Level.HideContinuousAchievementDialog");
        Assert.True(game.Until(() => game.Active("AttackDialog")));
        game.Run("set SelfModifierBomb/DialogPrepareAttackItem.SelectedToggle true", "set SelfModifierWacky/DialogPrepareAttackItem.SelectedToggle true");
        game.Run("press DialogAttack.AttackPressed");
        Assert.True(game.UntilShown("scene: GAME_SUMMARY"), game.Show());
        // Read as the opponent, to show what the server stored for the game.
        WebGameStatus sent = game.As<WebGameStatus>(other, cb => WebServices.Game.GetGameStatus(MenuGameList.sSelectedGame.GameId, cb));
        int opponent = sent.Players.First(p => p.DisplayName == other.Name).PlayerId;
        // The turn has passed to the opponent, on the server and in the local selected game alike.
        Assert.Equal(opponent, sent.PlayerTurn);
        // The two attacks chosen are sent as one mask.
        Assert.Equal((int)(ModifierType.bomb | ModifierType.wacky_ball), sent.NegativeModifiers);
        WebTurn turn = sent.Turns.Single();
        Assert.Equal(1, turn.CurrentRound);
        // The single round keeps its fail reason as an int.
        Assert.Equal((int)Level.FailReason.NOT_ENOUGH_JACKS_PICKED_UP, turn.Rounds.Single().FailReason);
        Assert.Equal(opponent, MenuGameList.sSelectedGame.PlayerTurn);
        // The attacks are paid for when sent: 250 - 25 - 20 = 205 coins, read back from the
        // server.
        Assert.Equal(250 - 25 - 20, game.As<WebPlayerStatus>(game, cb => WebServices.Player.GetPlayerStatus(new WebPlayerStatusRequest(), cb)).Balance.CurrencyBalance.CurrencyBalance);
    }

    [Fact]
    public void ATurnThatCannotBeSentOffersRetryAndCancelKeepsItForLater()
    {
        Normal();
        game.Run("press Level.HideContinuousAchievementDialog", "press DialogPrepare.PlayPressed");
        Throw(0);
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")));
        game.Run("press Level.HideContinuousAchievementDialog");
        Assert.True(game.Until(() => game.Active("AttackDialog")));
        // No game has id -5, so sending the turn fails and brings up the error dialog.
        MenuGameList.sSelectedGame.GameId = -5;
        game.Run("press DialogAttack.AttackPressed");
        Assert.True(game.UntilShown("dialog DialogError"), game.Show());
        // Cancel keeps the unsent turn request in the cache for later, still carrying the id -5.
        game.Run("press DialogError.NegativeActionPressed");
        Assert.Equal(-5, CacheManager.GetTurnRequest().GameId);
        Assert.Contains("dialog DialogError", game.Show());
        // Retry then uses the cached request and shows the message for data kept from last time.
        game.Run("press DialogError.PositiveActionPressed");
        Assert.True(game.UntilShown("Trying to send data from last time"), game.Show());
    }

    [Fact]
    public void J35_RepeatablesPanelShowsTheGoalsAndContinuesToTheRound()
    {
        Normal();
        MenuAchievementsRepeatable panel = EngineHost.FindObjectOfType<MenuAchievementsRepeatable>();
        // The cells fill after the panel opens, so the test waits until the third one has an
        // achievement.
        Assert.True(game.Until(() => ((CellAchievementRepeatable)Field(panel, "Achievement3")).Achievement != null));
        Assert.Contains("ContinuousAchievementListGameObject/RoundLabel: Prepare for round 1", game.Show());
        game.Run("press Level.HideContinuousAchievementDialog");
        Assert.False(game.Active("ContinuousAchievementListGameObject"));
        Assert.True(game.Active("PrepareDialog"));

        // A goal completed in play is swapped for the next one before the next round.
        game.Run("press DialogPrepare.PlayPressed");
        // Fourteen catches reported here and one catch in play make fifteen, completing the catch
        // goal during the round.
        for (int i = 0; i < 14; i++)
        {
            Storm.Jacks.Achievement.AchievementManagerClient.Instance().BallCaught();
        }
        Throw(1);
        game.Run("press Level.CollectBall");
        // After the catch the level is waiting for the next fling, so the next throw belongs to
        // the same round.
        Assert.True(game.Until(() => Level.LevelState == Level.GameState.WaitingForFling), game.Show());
        // The chat goal done as well leaves no active goal for its cell, which is left empty.
        for (int i = 0; i < 3; i++)
        {
            Storm.Jacks.Achievement.AchievementManagerClient.Instance().SendChat();
        }
        // A throw with no jacks picked up ends the round, and the panel shows the goals again.
        Throw(0);
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
        // The completed catch goal is replaced by "Use 3 modifiers", and no 15/15 row is left.
        Assert.True(game.UntilShown("Achievement2/TitleLabel: Use 3 modifiers"), game.Show());
        Assert.DoesNotContain("15/15", game.Show());
        // With the chat goal done too and no next goal for it, its cell shows 0/0.
        Assert.True(game.UntilShown("Achievement3/ProgressLabel: 0/0"), game.Show());
    }

    [Fact]
    public void J36_HelpFromThePrepareDialogOpensOverTheLevelAndCloses()
    {
        Practice();
        game.Run("press DialogPrepare.HelpPressed");
        Assert.True(game.Until(() => EngineHost.FindObjectOfType<MenuHelp>() != null));
        // Help hides the level object rather than loading another scene: the loaded level stays
        // TORTUGA.
        Assert.False(Level.gameObject.activeSelf);
        Assert.Equal("TORTUGA", Application.loadedLevelName);
        game.Run("press MenuHelp.BackPressed");
        // Back shows the level again, and the round can then start as usual.
        Assert.True(Level.gameObject.activeSelf);
        game.Run("press DialogPrepare.PlayPressed");
        Assert.Contains("Pick up 1", game.Show());
    }

    [Fact]
    public void J37_AnAchievementCompletedInPlayShowsItsToastAndPays()
    {
        Normal();
        game.Run("press Level.HideContinuousAchievementDialog", "press DialogPrepare.PlayPressed");

        // This player has collected 99 jacks: the next one completes the achievement.
        IDictionary groups = (IDictionary)Field(Storm.Jacks.Achievement.AchievementManagerClient.Instance(), "achievementsDictionary");
        WebAchievement jacks = ((List<WebAchievement>)groups[Storm.Jacks.Common.Achievements.AchievementCategory.AchievementCategoryType.COLLECT_X_JACKS]).Single();
        // One short of the maximum, so a single jack picked up completes it.
        jacks.Progress = jacks.MaxProgress - 1;
        int coins = Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance;
        game.Run("press Level.ThrowPowerChosen", "press JackScript.HandleClick");
        Assert.Contains("InGameAchievement/TitleLabel: Collect 100 jacks", game.Show());
        Assert.Contains("InGameAchievement/RewardLabel: 50", game.Show());
        // The 50-coin reward is added to the local balance straight away, on top of the balance
        // before the throw.
        Assert.Equal(coins + 50, Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
    }

    [Fact]
    public void TutorialOfferedOnTheListGivesARetryAfterAFailedThrowAndExitLeaves()
    {
        Me();
        Assert.Contains("Would you like to view the tutorial?", game.Show());
        game.Run("press DialogConfirm.PositiveActionPressed");
        // Accepting the offer starts the tutorial, which goes on to step A2, where the first throw
        // waits.
        UntilStep(TutorialScript.TutorialState.A2);

        // A catch tried while the ball is still up misses: the retry is offered, which can leave the tutorial.
        game.Run("press Level.ThrowPowerChosen", "press Level.CollectBallFail");
        Assert.True(game.UntilShown("Let's try that again."), game.Show());
        // Failing a step does not mark the tutorial completed; only leaving it does.
        Assert.False(SettingsHelper.TutorialCompleted);
        game.Run("press TutorialStepC1B.ExitTutorial");
        Assert.True(game.UntilShown("Their Turn"));
        // Once completed, the offer is not shown again on the game list.
        Assert.True(SettingsHelper.TutorialCompleted);
        Assert.DoesNotContain("Would you like to view the tutorial?", game.Show());
    }

    [Fact]
    public void ModifierMasksListsAndCostsRoundTrip()
    {
        ModifierType all = ModifierType.big_jacks | ModifierType.bomb | ModifierType.earthquake | ModifierType.free_catch | ModifierType.freeze | ModifierType.wacky_ball;
        // The 64 bit has no ModifierType in the list, so it is dropped, and the result is in flag
        // order: big_jacks before wacky_ball.
        List<ModifierType> list = ModifierHelper.GetModifierListFromInt((int)(ModifierType.wacky_ball | ModifierType.big_jacks) | 64);
        Assert.Equal(new List<ModifierType> { ModifierType.big_jacks, ModifierType.wacky_ball }, list);
        // The list given twice over still makes the same mask, so duplicates merge.
        Assert.Equal(ModifierType.big_jacks | ModifierType.wacky_ball, ModifierHelper.GetIntFromModifierList(list.Concat(list).ToList()));
        Assert.Equal(new[] { typeof(BiggerJacksModifier), typeof(BombModifier), typeof(EarthquakeModifier), typeof(FreeCatchModifier), typeof(FreezeModifier), typeof(WackyBallModifier) },
            Modifier.CreateModifiers(all).Select(m => m.GetType()));
        Assert.Empty(Modifier.CreateModifiers(ModifierType.none));
        // Create takes a single flag and returns null for a combined mask.
        Assert.Null(Modifier.Create(ModifierType.bomb | ModifierType.freeze));

        RoundModifiers round = new RoundModifiers();
        round.AddModifier(ModifierType.freeze);
        // Adding freeze a second time does not add a second entry, so the count stays at two once
        // bomb is toggled on.
        round.AddModifier(ModifierType.freeze);
        Assert.True(round.ToggleModifier(ModifierType.bomb));
        Assert.Equal(2, round.RoundMods.Count);
        // The total cost of freeze and bomb is expected to be 120.
        Assert.Equal(50 + 70, round.GetTotalCost());
        Assert.Equal((int)(ModifierType.freeze | ModifierType.bomb), round.GetCombinedEnum());
        // ContainsModifier matches a new BombModifier instance, so it goes by type rather than by
        // the same object.
        Assert.True(round.ContainsModifier(new BombModifier()));
        // A second toggle removes bomb and returns false, and removing freeze then leaves the
        // round empty.
        Assert.False(round.ToggleModifier(ModifierType.bomb));
        round.RemoveModifier(ModifierType.freeze);
        Assert.Empty(round.RoundMods);

        WebTurn turn = new WebTurn
        {
            NegativeModsPlayed = (int)(ModifierType.bomb | ModifierType.big_jacks),
            Rounds = new List<WebRound>
            {
                new WebRound { ModifiersInvolved = new List<int> { (int)ModifierType.freeze, (int)ModifierType.earthquake } },
                new WebRound { ModifiersInvolved = new List<int> { (int)ModifierType.freeze, (int)ModifierType.big_jacks } },
                new WebRound { RoundNumber = 3 }
            }
        };
        // The expected list pins both the order and the counts: freeze from two rounds counted as
        // 2, big_jacks from round two, then the mask's big_jacks and bomb; round 3, with no
        // modifiers, adds nothing.
        Assert.Equal(new[] { "freeze:2", "big_jacks:1", "big_jacks:1", "bomb:1" }, turn.ModifiersPlayed.Select(m => m.ModType + ":" + m.Balance));
    }

    [Fact]
    public void ThrowSpawnInformationKeepsTheBombLastAndReadsGroupsOfTen()
    {
        // Twenty-two values make two full groups of ten and two left over; the first group is one
        // jack and the last full group is the bomb.
        ThrowSpawnInformation info = new ThrowSpawnInformation(1, 2, 3, 0, 0, 0, 1, 4, 5, 6, 7, 8, 9, 0, 0, 0, 1, 0, 0, 0, 99, 99);
        // Values 0 to 2 of the first group are the jack's position, and values 7 to 9 are its
        // force.
        Assert.Equal(new[] { new Vector3(1, 2, 3) }, info.JackSpawnPositions);
        Assert.Equal(new Vector3(4, 5, 6), info.JackSpawnForces[0]);
        // The second group gives the bomb's position from values 10 to 12 and a zero force from
        // values 17 to 19; the trailing 99, 99 make no entry.
        Assert.Equal(new Vector3(7, 8, 9), info.BombSpawnPosition);
        Assert.Equal(Vector3.zero, info.BombSpawnForce);
        // With no values at all, reading the jack positions throws rather than returning an empty
        // array.
        Assert.Throws<ArgumentOutOfRangeException>(() => new ThrowSpawnInformation().JackSpawnPositions);
    }

    [Fact]
    public void EachThrowTargetsTheRoundCappedByTheJacksLeftAndClearingTheBoardAllowsTheCatch()
    {
        Me();
        game.Run("press ButtonStartGame/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: START_GAME"));
        game.Run("press MenuStartGame.StartPracticeClicked");
        // Setting the progress before the dialog shows makes this practice round ask for four
        // jacks a throw.
        MenuGameList.sSelectedGame.Players[0].PlayerProgress = 4;
        Assert.True(game.Until(() => game.Active("PrepareDialog")), game.Show());
        game.Run("press DialogPrepare.PlayPressed");
        // Ten jacks asked for four a throw: 4, then 4, then only the 2 left, and clearing the
        // board still lets the catch come.
        foreach (int target in new[] { 4, 4, 2 })
        {
            Assert.True(game.UntilShown("Pick up " + target), game.Show());
            Throw(target);
            Assert.True(game.Active("BallCatchIndicator"), game.Show());
            game.Run("press Level.CollectBall");
        }
        // Clearing all ten moves on to round 5.
        Assert.True(game.UntilShown("RoundLabel: Round 5"), game.Show());
    }

    [Fact]
    public void FinishingRoundTenOnTheFirstTurnGivesTheOpponentOneChanceToTieOrLose()
    {
        GameHarness other = new GameHarness().SignIn();
        Me();
        int id = Invite(game, other.Name).GameId;
        WebGameStatus status = game.As<WebGameStatus>(game, cb => WebServices.Game.GetGameStatus(id, cb));
        // Setting this player's progress to 10 in the loaded status makes the first turn play
        // round ten, asking for ten jacks.
        status.Players.First(p => p.PlayerId == game.Id).PlayerProgress = 10;
        GameplayLoader.LoadGame(Level.GameModeType.NORMAL, status);
        Assert.True(game.Until(() => game.Active("ContinuousAchievementListGameObject")), game.Show());
        game.Run("press Level.HideContinuousAchievementDialog", "press DialogPrepare.PlayPressed");
        Assert.Contains("Pick up 10", game.Show());
        Throw(10);
        game.Run("press Level.CollectBall");
        // Finishing the last round on the first turn tells the player the opponent gets one chance
        // to tie.
        Assert.True(game.UntilShown("chance to tie"), game.Show());
        game.Run("press Level.HideContinuousAchievementDialog", "press DialogAttack.AttackPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        // After the turn is sent, the opponent sees this player's progress at 11, past round ten.
        Assert.Equal(11, game.As<WebGameStatus>(other, cb => WebServices.Game.GetGameStatus(id, cb)).Players.First(p => p.PlayerId == game.Id).PlayerProgress);
    }

    [Fact]
    public void J50_TutorialPlaysThroughItsStepsToTheAttackAndIsCompleted()
    {
        Me();
        game.Run("press DialogConfirm.PositiveActionPressed");
        // At A1 a Continue press moves straight to A2.
        UntilStep(TutorialScript.TutorialState.A1);
        game.Run("press a1/TutorialStep.ContinuePressed");
        Assert.Equal(TutorialScript.TutorialState.A2, Step);
        game.Run("press Level.ThrowPowerChosen");
        UntilStep(TutorialScript.TutorialState.A3);
        // The tutorial pauses time at A3 until its text is continued.
        Assert.Equal(0f, Time.timeScale);
        game.Run("press a3/TutorialStep.ContinuePressed");
        for (int i = 0; i < 4; i++)
        {
            game.Run("press JackScript.HandleClick");
        }
        // Four jack taps after continuing put time back to normal before A4, where the catch is
        // made.
        Assert.Equal(1f, Time.timeScale);
        UntilStep(TutorialScript.TutorialState.A4);
        game.Run("press Level.CollectBall");
        UntilStep(TutorialScript.TutorialState.B1);
        game.Run("press b1/TutorialStep.ContinuePressed");
        Assert.Equal(TutorialScript.TutorialState.B2, Step);
        // The free catch, and later the earthquake, that the tutorial gives are not the player's own.
        Assert.All(Player.CurrentPlayer.Balance.ModifierBalance, b => Assert.Equal(0, b.Balance));
        // Choosing the free catch moves the tutorial on to B3 at once.
        game.Run("set SelfModifierFreeCatch/DialogPrepareAttackItem.SelectedToggle true");
        Assert.Equal(TutorialScript.TutorialState.B3, Step);
        game.Run("press DialogPrepare.PlayPressed");
        UntilStep(TutorialScript.TutorialState.B4);
        game.Run("press Level.ThrowPowerChosen");
        UntilStep(TutorialScript.TutorialState.B5);
        game.Run("press b5/TutorialStep.ContinuePressed");
        for (int i = 0; i < 4; i++)
        {
            game.Run("press JackScript.HandleClick");
        }
        // B6 follows the four taps on its own and then goes on to C1 with no press.
        UntilStep(TutorialScript.TutorialState.B6);
        UntilStep(TutorialScript.TutorialState.C1);
        game.Run("press c1/TutorialStep.ContinuePressed");
        Throw(2);
        game.Run("press Level.CollectBall");
        UntilStep(TutorialScript.TutorialState.C2);
        // Choosing the earthquake as an attack moves to C3 at once, and the modifier balances stay
        // at zero, as they were at B2.
        game.Run("set SelfModifierQuake/DialogPrepareAttackItem.SelectedToggle true");
        Assert.Equal(TutorialScript.TutorialState.C3, Step);
        Assert.All(Player.CurrentPlayer.Balance.ModifierBalance, b => Assert.Equal(0, b.Balance));
        game.Run("press DialogAttack.AttackPressed");
        // Sending the attack marks the tutorial completed before the Their Turn screen appears.
        Assert.True(SettingsHelper.TutorialCompleted);
        Assert.True(game.UntilShown("Their Turn"), game.Show());
    }
}
