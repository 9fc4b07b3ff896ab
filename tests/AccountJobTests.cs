using UnityEngine;
using Xunit;

/// <summary>
/// The account jobs, run as the host runs them.
/// </summary>
public class AccountJobTests
{
    [Fact]
    public void J1_SavedLoginSignsInAtLaunchAndNoLoginShowsTheLoginChoice()
    {
        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));

        game.Run("press MenuLoginChoice.SkipPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Contains("scene: GAME_LIST", game.Show());

        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.DoesNotContain("LOGIN_CHOICE", game.Show());
    }
}
