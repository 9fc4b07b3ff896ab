/*
 * Drives the achievement screens through signed-in GameHarness runs, then tests
 * AchievementManagerClient directly on a player status that Manager builds. Each unit test makes
 * WebAchievement rows with A and resets the engine and game statics through Manager. It then fires
 * manager events and reads the results back with Progress. Game supplies the game status those
 * events inspect, with player 7 as the signed-in player and player 8 as the opponent. Days fills
 * AdditionalInfo with dated counters for the day-window and streak kinds. Manager must run before
 * any event call, because it replaces Player.CurrentPlayer before it fetches the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservice.Currency;
using Storm.Jacks.Common.Entities.Webservices.Currency;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Common.Utilities;
using UnityEngine;
using Xunit;
using static Storm.Jacks.Common.Achievements.AchievementCategory;
using static Storm.Jacks.Common.Achievements.AchievementCategory.Extras;

/// <summary>
/// The achievement jobs (J45, J46), run as the host runs them against the server stand-in's seed
/// achievements; then the rules of AchievementManagerClient by event, on a player status made here
/// (player 7 against player 8, 100 coins), and of WebAchievement and the active repeatables.
/// </summary>
public class AchievementJobTests
{
    /// <summary>
    /// Presses the achievements button, then waits for the scene and for the third repeatable
    /// cell's title, so that callers read the screen only once that cell is filled. It returns the
    /// same harness so calls can chain.
    /// </summary>
    private static GameHarness OpenAchievements(GameHarness game)
    {
        game.Run("press ButtonAchievements/SceneLoader.LoadForward");
        // If either wait fails, the message is the whole current screen text.
        Assert.True(game.UntilShown("scene: ACHIEVEMENTS") && game.UntilShown("AchievementRepeatable3/TitleLabel"), game.Show());
        return game;
    }

    [Fact]
    public void J45_AchievementsShowTheRepeatablesTheCompletedAndTheEasiestGoalPerGroup()
    {
        // A fresh sign-in must list the repeatables by title, show only the first goal of the
        // games-started group, and show nothing of the store-visit group or under any 02_ cell
        // name.
        GameHarness game = OpenAchievements(new GameHarness().SignIn());
        string screen = game.Show();
        Assert.Contains("AchievementRepeatable1/TitleLabel: Throw the ball 20 times today", screen);
        Assert.Contains("AchievementRepeatable3/TitleLabel: Send 3 chat messages", screen);
        // This repeatable is not among the active ones on the first screen; J46 shows it taking
        // the first slot after a skip.
        Assert.DoesNotContain("Use 3 modifiers", screen);
        Assert.Contains("TitleLabel: Start your first game", screen);
        Assert.DoesNotContain("Start 10 games", screen);
        Assert.DoesNotContain("Visit the store 10 times", screen);
        Assert.DoesNotContain("02_", screen);

        // Escape goes back to the game list. The store round trip then previews the first showcase
        // item and backs out twice, which counts as one store visit and one preview.
        game.Run("key escape");
        Assert.True(game.UntilShown("Their Turn"));
        game.Run("press ButtonStore/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("Title: Pile of Coins"));
        game.Run("press ShowcaseScript#1/ShowcaseStoreItem.StartShowcase", "wait 3", "key escape", "wait 3", "key escape");
        Assert.True(game.UntilShown("Their Turn"));
        screen = OpenAchievements(game).Show();
        Assert.Matches(@"02_\d+/TitleLabel: Preview an item", screen);
        // The backreference \1 ties the three lines to the same 01_ cell. One visit of three reads
        // as 1/3 and 33% (33.3 shown whole), and that group now shows its 3-visit goal, which was
        // hidden before.
        Assert.Matches(@"(01_\d+)/Progress: 33%\n.*\1/ProgressLabel: 1/3\n.*\1/TitleLabel: Visit the store 3 times", screen);
    }

    [Fact]
    public void J46_SkippingARepeatableCostsFiftyCoinsAndBringsTheNextOne()
    {
        GameHarness game = OpenAchievements(new GameHarness().SignIn());
        // Keeps the id of the first active repeatable so the test can later check that the skip
        // removed it from PlayerRepeatables.
        int skipped = Player.CurrentPlayer.PlayerActiveRepeatables[0].PlayerAchievementId;
        game.Run("press AchievementRepeatable1/CellAchievementRepeatable.SkipPressed");
        // The skip asks for confirmation with its 50-coin price before any coins move.
        Assert.Contains("dialog DialogConfirm: Can't hack it?  It'll cost you 50 coins to skip.", game.Show());
        game.Run("press DialogConfirm.PositiveActionPressed");
        Assert.True(game.UntilShown("AchievementRepeatable1/TitleLabel: Use 3 modifiers"), game.Show());

        game.Run("key escape");
        Assert.True(game.UntilShown("Their Turn"));
        // The test expects the skipped row to be gone by its id while the last row of
        // PlayerRepeatables carries the throw title.
        Assert.Equal(200, Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
        Assert.DoesNotContain(Player.CurrentPlayer.PlayerRepeatables, a => a.PlayerAchievementId == skipped);
        Assert.Equal("Throw the ball 20 times today", Player.CurrentPlayer.PlayerRepeatables.Last().Name);

        // At 49 coins the player is one short of the 50-coin price, so the skip must open the
        // insufficient-funds dialog and name a shortfall of 50 − 49 = 1 coin.
        Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance = 49;
        OpenAchievements(game).Run("press AchievementRepeatable1/CellAchievementRepeatable.SkipPressed");
        Assert.Contains("dialog DialogInsufficientFunds: ", game.Show());
        Assert.Contains("You need 1 more coins", game.Show());
    }

    /// <summary>
    /// Builds a row whose player and achievement ids are both id, worth 10 coins and named "a" plus
    /// id. extra is the per-kind parameter the tests vary: a one-day window, a round number or an
    /// enum case from AchievementCategory.Extras.
    /// </summary>
    private static WebAchievement A(int id, AchievementCategoryType group, double max, int extra = 0, bool repeatable = false)
    {
        return new WebAchievement { PlayerAchievementId = id, AchievementId = id, GroupId = group, MaxProgress = max, ExtraValue = extra, Repeatable = repeatable, CoinValue = 10, Name = "a" + id };
    }

    /// <summary>
    /// A fresh start of the game's statics with this player status and no scene.
    /// </summary>
    private static AchievementManagerClient Manager(params WebAchievement[] achievements)
    {
        // Both resets come first, so nothing an earlier test left in the engine or game statics
        // carries over into this player.
        EngineHost.Reset();
        GameHarness.ResetStatics();
        // Non-repeatable rows go to PlayerAchievements and repeatable ones to PlayerRepeatables,
        // each in argument order. The 100-coin balance is the base that the reward asserts count
        // up from, for example 100 + 10 = 110.
        Player.CurrentPlayer = new WebPlayerStatus
        {
            CurrentPlayer = new WebPlayer { PlayerId = 7 },
            PlayerAchievements = achievements.Where(a => !a.Repeatable).ToList(),
            PlayerRepeatables = achievements.Where(a => a.Repeatable).ToList(),
            Balance = new WebBalance { CurrencyBalance = new WebCurrencyBalance { CurrencyBalance = 100 } }
        };
        // The client is fetched only after the new player is in place; the repeatables test
        // expects PlayerActiveRepeatables to be filled by the time this returns.
        return AchievementManagerClient.Instance();
    }

    private static WebGameStatus Game(int myRounds, int theirRounds, int myTurns = 1)
    {
        // Game 5 has 10 rounds, with player 7 at myRounds and player 8 at theirRounds. The turn
        // list holds myTurns turns, all by player 7 in round myRounds. The win tests treat a
        // progress of 11, one past MaxRounds, as a finished game.
        return new WebGameStatus
        {
            GameId = 5,
            MaxRounds = 10,
            Players = new List<WebPlayerGameScore> { new WebPlayerGameScore { PlayerId = 7, PlayerProgress = myRounds }, new WebPlayerGameScore { PlayerId = 8, PlayerProgress = theirRounds } },
            Turns = Enumerable.Range(0, myTurns).Select(i => new WebTurn { PlayerId = 7, CurrentRound = (short)myRounds }).ToList()
        };
    }

    /// <summary>
    /// Dated counters as the manager keeps them in AdditionalInfo.
    /// </summary>
    private static string Days(params double[] daysAgo)
    {
        // Each key is the time daysAgo days before now, in invariant-culture text, and each value
        // is the count "5". For example, Days(3) gives one key three days back, outside a one-day
        // window.
        return Newtonsoft.Json.JsonConvert.SerializeObject(new { Keys = daysAgo.Select(d => DateTimeOffset.Now.AddDays(-d).ToString(System.Globalization.CultureInfo.InvariantCulture)), Values = daysAgo.Select(d => "5") });
    }

    private static double[] Progress(params WebAchievement[] achievements)
    {
        // Reads each row's progress in argument order, so one Assert.Equal can compare several
        // rows at once.
        return achievements.Select(a => a.Progress).ToArray();
    }

    [Fact]
    public void ThrowsAndCatchesCountInTheirDayWindowAndThrowDistancesAddUp()
    {
        WebAchievement throws = A(1, AchievementCategoryType.THROW_BALL_X_TIMES_IN_Y_DAYS, 10, 1);
        WebAchievement meters = A(2, AchievementCategoryType.THROW_BALL_X_METERS, 100);
        WebAchievement catches = A(3, AchievementCategoryType.CATCH_BALL_X_TIMES_IN_Y_DAYS, 10, 1);
        // The stored catch counter is three days old, outside the one-day window, so its 5 must be
        // dropped: the first catch reads 1, not 6.
        catches.AdditionalInfo = Days(3);
        AchievementManagerClient manager = Manager(throws, meters, catches);
        // The first event of the day counts at once.
        manager.ThrowComplete(2.5f);
        manager.BallCaught();
        // Meters add each throw's distance, so one throw of 2.5 gives 2.5.
        Assert.Equal(new[] { 1, 2.5, 1 }, Progress(throws, meters, catches));
        for (int i = 1; i < 3; i++)
        {
            manager.ThrowComplete(2.5f);
            manager.BallCaught();
        }
        // After three rounds the throws read 3, the meters 3 × 2.5 = 7.5 and the catches 3.
        Assert.Equal(new[] { 3, 7.5, 3 }, Progress(throws, meters, catches));

        // In practice mode a catch is not counted, so catches stays at 3.
        Level.GameType = Level.GameModeType.PRACTICE;
        manager.BallCaught();
        Assert.Equal(3, catches.Progress);

        int last;
        // The queue holds exactly one change per achievement, not one per event. Each change is
        // marked SetAmount and carries the latest absolute progress, here 7.5 meters.
        List<Storm.Jacks.Common.Entities.Achievements.AchievementProgressChange> queued = CacheManager.GetAchievementUpdatesToSend(out last);
        Assert.Equal(new[] { 1, 2, 3 }, queued.Select(c => c.PlayerAchievementId).OrderBy(i => i));
        Assert.All(queued, c => Assert.True(c.SetAmount));
        Assert.Equal(7.5f, queued.Single(c => c.PlayerAchievementId == 2).Progress);
    }

    [Fact]
    public void RoundsAndTurnsCountByRoundDayWeekdayAndOpponent()
    {
        // extra is the round for COMPLETE_Y_ROUND_X_TIMES and 2 for the through-rounds row, while
        // days, weekday, weekend, inRow, brokenRow and opponents cover the per-day and
        // per-opponent kinds.
        WebAchievement round2 = A(1, AchievementCategoryType.COMPLETE_Y_ROUND_X_TIMES, 5, 2);
        WebAchievement round3 = A(2, AchievementCategoryType.COMPLETE_Y_ROUND_X_TIMES, 5, 3);
        WebAchievement throughRounds = A(3, AchievementCategoryType.COMPLETE_ROUND_1_THROUGH_X_IN_Y_TURNS, 5, 2);
        WebAchievement days = A(4, AchievementCategoryType.PLAY_ON_X_DIFFERENT_DAYS, 5);
        WebAchievement weekday = A(5, AchievementCategoryType.PLAY_X_TIMES_ON_Y_DAY_CASE, 5, (int)PlayXTimesOnYDayCase.WEEKDAY);
        WebAchievement weekend = A(6, AchievementCategoryType.PLAY_X_TIMES_ON_Y_DAY_CASE, 5, (int)PlayXTimesOnYDayCase.WEEKEND);
        WebAchievement inRow = A(7, AchievementCategoryType.PLAY_X_DAYS_IN_ROW, 5);
        inRow.AdditionalInfo = Days(1);
        WebAchievement brokenRow = A(8, AchievementCategoryType.PLAY_X_DAYS_IN_ROW, 5);
        brokenRow.AdditionalInfo = Days(2);
        WebAchievement opponents = A(9, AchievementCategoryType.PLAY_WITH_X_DIFFERENT_OPPONENTS, 5);
        AchievementManagerClient manager = Manager(round2, round3, throughRounds, days, weekday, weekend, inRow, brokenRow, opponents);

        // The second argument is the round just finished, apart from the rounds in the game
        // status. round2 and round3 each count only the call for their own round, while the
        // through-rounds row counts both calls and reaches 2.
        manager.FinishRound(Game(2, 1), 2);
        manager.FinishRound(Game(2, 1, 3), 3);
        Assert.Equal(new double[] { 1, 1, 2 }, Progress(round2, round3, throughRounds));

        // Two turns on the same day against the same opponent are played to compare counting once
        // per day against counting once per turn.
        manager.PlayTurn(Game(2, 1));
        manager.PlayTurn(Game(2, 1));
        bool weekendToday = DateTimeOffset.Now.DayOfWeek == DayOfWeek.Saturday || DateTimeOffset.Now.DayOfWeek == DayOfWeek.Sunday;
        // Distinct days count 1, and whichever of weekday or weekend matches today counts both
        // turns. inRow continues yesterday's entry to reach 2, brokenRow's two-day gap restarts it
        // at 1, and both turns face player 8, so opponents reads 1.
        Assert.Equal(new double[] { 1, weekendToday ? 0 : 2, weekendToday ? 2 : 0, 2, 1, 1 }, Progress(days, weekday, weekend, inRow, brokenRow, opponents));
    }

    [Fact]
    public void WinsLossesAndTiesCountOnlyOnceTheGameIsOver()
    {
        WebAchievement completed = A(1, AchievementCategoryType.COMPLETE_X_GAMES_IN_Y_CASE, 10);
        WebAchievement won = A(2, AchievementCategoryType.WIN_X_GAMES_IN_Y_CASE, 10);
        WebAchievement wonAgainstRound5 = A(3, AchievementCategoryType.WIN_X_GAMES_WHILE_OPPONENT_ON_ROUND_Y, 10, 5);
        WebAchievement wonToday = A(4, AchievementCategoryType.START_AND_WIN_X_GAMES_IN_Y_DAYS, 10, 1);
        AchievementManagerClient manager = Manager(completed, won, wonAgainstRound5, wonToday);

        // At round 10 of 10 neither game is over, so nothing counts.
        manager.WinGame(Game(10, 5));
        manager.LoseGame(Game(5, 10));
        Assert.Equal(new double[] { 0, 0, 0 }, Progress(completed, won, wonAgainstRound5));
        // At 11 the win, the loss and the tie each complete a game, making 3. Only the win counts
        // as won, and since the opponent sits on round 5 it also counts for wonAgainstRound5.
        manager.WinGame(Game(11, 5));
        manager.LoseGame(Game(5, 11));
        manager.TieGame(Game(11, 11));
        Assert.Equal(new double[] { 3, 1, 1 }, Progress(completed, won, wonAgainstRound5));

        // Two games started and won today count as two.
        WebGameStatus startedToday = Game(11, 5);
        // wonToday has a one-day window from its default extra of 1; a creation time of now puts
        // the game inside that window.
        startedToday.GameCreateTimestamp = DateTimeOffset.Now;
        manager.WinGame(startedToday);
        manager.WinGame(startedToday);
        Assert.Equal(2, wonToday.Progress);
    }

    [Fact]
    public void ModifiersCountEachOneAndAllSixOnlyOnceAllWereSeen()
    {
        // With no extra, a row counts every modifier. ALL counts once, after all six types have
        // been seen, and BOMB counts only bombs. The attack row's extra 3 is the opponent round it
        // counts on.
        WebAchievement any = A(1, AchievementCategoryType.USE_MODIFIER_Y_X_TIMES, 20);
        WebAchievement all = A(2, AchievementCategoryType.USE_MODIFIER_Y_X_TIMES, 1, (int)UseModifierYXTimes.ALL);
        WebAchievement bombs = A(3, AchievementCategoryType.USE_MODIFIER_Y_X_TIMES, 20, (int)UseModifierYXTimes.BOMB);
        WebAchievement attacks = A(4, AchievementCategoryType.ATTACK_OPPONENT_ON_ROUND_Y_X_TIMES, 20, 3);
        AchievementManagerClient manager = Manager(any, all, bombs, attacks);

        // The opponent is on round 3, so both modifiers count as attacks: any and attacks go to 2,
        // and bombs to 1.
        manager.ModifiersPlayed(Game(2, 3), (int)(ModifierType.bomb | ModifierType.earthquake));
        Assert.Equal(new double[] { 2, 0, 1, 2 }, Progress(any, all, bombs, attacks));
        // The remaining four types, played with the opponent on round 4, take any to 6 and
        // complete ALL. attacks stays at 2 because the round no longer matches.
        manager.ModifiersPlayed(Game(2, 4), (int)(ModifierType.big_jacks | ModifierType.freeze | ModifierType.free_catch | ModifierType.wacky_ball));
        Assert.Equal(new double[] { 6, 1, 1, 2 }, Progress(any, all, bombs, attacks));
        Assert.True(all.Completed);
    }

    [Fact]
    public void StoreFacebookAndChatEventsCountByTheirKind()
    {
        WebAchievement shop = A(1, AchievementCategoryType.ENTER_SHOP_X_TIMES, 5);
        WebAchievement spend = A(2, AchievementCategoryType.SPEND_X_COINS, 500);
        WebAchievement buyAny = A(3, AchievementCategoryType.BUY_ITEM_TYPE_Y_X_TIMES, 5);
        WebAchievement buyJack = A(4, AchievementCategoryType.BUY_ITEM_TYPE_Y_X_TIMES, 5, (int)BuyItemTypeYXTimes.JACK);
        WebAchievement previewBall = A(5, AchievementCategoryType.PREVIEW_ITEM_TYPE_Y_X_TIMES, 5, (int)PreviewItemTypeYXTimes.BALL);
        WebAchievement change = A(6, AchievementCategoryType.CHANGE_ITEM_TYPE_Y_X_TIMES, 5);
        WebAchievement facebook = A(7, AchievementCategoryType.LOGIN_WITH_FACEBOOK, 1);
        WebAchievement invites = A(8, AchievementCategoryType.INVITE_X_FACEBOOK_FRIENDS, 10);
        WebAchievement chat = A(9, AchievementCategoryType.SEND_X_CHAT_MESSAGES, 5);
        AchievementManagerClient manager = Manager(shop, spend, buyAny, buyJack, previewBall, change, facebook, invites, chat);

        // buyAny has no extra and counts any item type. buyJack, previewBall and the events that
        // do not match them count nothing. spend adds 40 + 60 = 100, and invites add all 3 from
        // one call.
        manager.EnterShop();
        manager.CoinsSpent(40);
        manager.CoinsSpent(60);
        manager.ItemPurchased(BuyItemTypeYXTimes.BALL);
        manager.ItemPreviewed(PreviewItemTypeYXTimes.JACK);
        manager.ItemSelected(ChangeItemTypeYXTimes.BALL);
        manager.InviteFacebookFriends(3);
        manager.SendChat();
        Assert.Equal(new double[] { 1, 100, 1, 0, 0, 1, 0, 3, 1 }, Progress(shop, spend, buyAny, buyJack, previewBall, change, facebook, invites, chat));
        // The Facebook login completes on the first call and stays at 1 on the second.
        manager.LoginWithFacebook();
        manager.LoginWithFacebook();
        Assert.Equal(1, facebook.Progress);
        Assert.True(facebook.Completed);
        // Its 10-coin reward is paid once, taking 100 to 110.
        Assert.Equal(110, Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
    }

    [Fact]
    public void ACompletedRepeatablePaysCountsAndMakesRoomForTheNextActiveOne()
    {
        // All four repeatable rows are passed in descending id order to check how the active ones
        // are chosen.
        WebAchievement chatOnce = A(11, AchievementCategoryType.SEND_X_CHAT_MESSAGES, 1, 0, true);
        WebAchievement catches = A(12, AchievementCategoryType.CATCH_BALL_X_TIMES_IN_Y_DAYS, 5, 1, true);
        WebAchievement throws = A(13, AchievementCategoryType.THROW_BALL_X_TIMES_IN_Y_DAYS, 5, 1, true);
        WebAchievement chatTwice = A(14, AchievementCategoryType.SEND_X_CHAT_MESSAGES, 2, 0, true);
        WebAchievement completions = A(1, AchievementCategoryType.COMPLETE_X_ACHIEVEMENTS, 5);
        AchievementManagerClient manager = Manager(chatTwice, throws, catches, chatOnce, completions);
        // The active repeatables are the three lowest ids, 11, 12 and 13, whatever the argument
        // order.
        Assert.Equal(new[] { 11, 12, 13 }, Player.CurrentPlayer.PlayerActiveRepeatables.Select(a => a.PlayerAchievementId));

        // One chat completes chatOnce; chatTwice, not yet active, stays at 0. The 10-coin reward
        // gives 110, the completion counts toward completions, and id 14 takes the freed slot.
        manager.SendChat();
        Assert.True(chatOnce.Completed);
        Assert.Equal(0, chatTwice.Progress);
        Assert.Equal(110, Player.CurrentPlayer.Balance.CurrencyBalance.CurrencyBalance);
        Assert.Equal(1, completions.Progress);
        Assert.Equal(new[] { chatOnce }, manager.GetRecentlyCompletedRepeatables());
        Assert.Equal(new[] { 12, 13, 14 }, Player.CurrentPlayer.PlayerActiveRepeatables.Select(a => a.PlayerAchievementId));

        // chatTwice is now active and counts the second chat. The queue still holds chatOnce's
        // final progress of 1.
        manager.SendChat();
        Assert.Equal(1, chatTwice.Progress);
        Assert.Equal(1f, CacheManager.GetAchievementUpdatesToSend(out int last).Single(c => c.PlayerAchievementId == 11).Progress);

        // No repeatables at all reads as none active.
        Player.CurrentPlayer.PlayerRepeatables = null;
        // The test passes only if the reset returns without throwing.
        manager.ResetRepeatableAchievements();
    }

    [Fact]
    public void ProgressIsCappedAtTheMaximumAndCompletesOnce()
    {
        WebAchievement achievement = A(3, AchievementCategoryType.COLLECT_X_JACKS, 10);
        // 9.5 of 10 does not complete, while 12 completes and is cut down to 10. A later 4 neither
        // lowers the progress nor completes again, so SetProgress returns true only on the
        // completing call.
        Assert.False(achievement.SetProgress(9.5));
        Assert.True(achievement.SetProgress(12));
        Assert.Equal(10, achievement.Progress);
        Assert.False(achievement.SetProgress(4));
        Assert.Equal(10, achievement.Progress);

        // Group 0 plays no part here: the sorter orders by PlayerAchievementId ascending.
        List<WebAchievement> list = new List<WebAchievement> { A(9, 0, 1), A(2, 0, 1), A(5, 0, 1) };
        list.Sort(new PlayerAchievementIdSorter());
        Assert.Equal(new[] { 2, 5, 9 }, list.Select(a => a.PlayerAchievementId));
    }
}
