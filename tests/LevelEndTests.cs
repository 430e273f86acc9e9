/*
 * xUnit tests that play levels through the Play, EngineHost and Commands helpers and check what
 * ending, pausing and resuming a level does. Each test starts a level, drives it by moving the
 * player, running engine time or running text commands such as "click btn_next" and "key Escape".
 * It then asserts on printed output, Time.timeScale, loaded level names, button states and
 * PlayerPrefs. The static player field is shared with Finish, so each test sets it before calling
 * Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests
{
    static Transform player;

    static string Finish()
    {
        // Every goal test relies on this spot: the asserts expect 0.6 s of engine time from here
        // to end the level, with "Sound: goal" in the captured output.
        player.position = new Vector3(4.5f, -1.44f, 0);
        return Play.Output(() => EngineHost.Run(0.6f));
    }

    [Fact]
    public void GoalEndsTheLevelSavesItAndNextLoadsTheFollowingOne()
    {
        player = Play.Level(7);
        string output = Finish();
        Assert.Contains("Sound: goal", output);
        Assert.Contains("Ad banner shown", output);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Vector2.zero, ((RectTransform)Commands.Find<Transform>("pnl_end")).anchoredPosition);
        Assert.True(Commands.Find<Button>("btn_next").IsInteractable());
        Assert.False(Commands.Find<Button>("btn_pause").IsInteractable());
        // Level 7 is saved as Scene7State but marked in levelDone at index 6, so level n uses
        // index n - 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Scene7State"));
        Assert.True(e_loadableData.levelDone[6]);
        Assert.Equal(1, PlayerPrefs.GetInt("NumberSquaresCollected"));

        Commands.Run("click btn_next");
        EngineHost.Run(0.2f);
        Assert.Equal("Scene8", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SquareCountsOnceAndNextRetryAndSkipFollowTheUnlockedWorlds()
    {
        player = Play.Level(16, ("Scene16State", 1), ("NumberSquaresCollected", 3));
        Finish();
        // Level 16 starts as already done with three squares; finishing it again must leave the
        // count at 3, not 4.
        Assert.Equal(3, PlayerPrefs.GetInt("NumberSquaresCollected"));
        Commands.Run("click btn_retry");
        EngineHost.Run(0.2f);
        Assert.Equal("Scene16", Application.loadedLevelName);

        // Runs 0.3 s more in the reloaded Scene16 before looking up the new Player, whose
        // transform replaces the one from the first run.
        EngineHost.Run(0.3f);
        player = Commands.Find<Transform>("Player");
        Finish();
        Commands.Run("click btn_next");
        EngineHost.Run(0.2f);
        // After level 16, next is expected to lead to LevelPick instead of Scene17.
        Assert.Equal("LevelPick", Application.loadedLevelName);

        player = Play.Level(2);
        Finish();
        Commands.Run("click btn_skip");
        EngineHost.Run(0.2f);
        Assert.Equal("Scene3", Application.loadedLevelName);
        // The expected count of 1 means this Play.Level call must not carry over the count of 3
        // from the earlier part of the test.
        Assert.Equal(1, PlayerPrefs.GetInt("NumberSquaresCollected"));
    }

    [Fact]
    public void PauseShowsTheBannerOnceAndResumeHidesIt()
    {
        Play.Level();
        string output = Play.Output(() => Commands.Run("click btn_pause"));
        Assert.Contains("Ad banner shown", output);
        Assert.Equal(0f, Time.timeScale);
        // A second PauseGame while already paused must print no banner line at all.
        Assert.DoesNotContain("Ad banner", Play.Output(() => Commands.Find<e_gamePauserViewModel>("Pauser").PauseGame()));
        EngineHost.Run(0.6f);
        output = Play.Output(() => Commands.Run("click btn_resume"));
        Assert.Contains("Ad banner hidden", output);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Commands.Find<Button>("btn_pause").IsInteractable());
    }

    [Fact]
    public void PausePanelHasItsColoursAndItsBackButtonReturnsToTheMenuUnpaused()
    {
        Play.Level();
        Assert.Equal(GameData.buttonColor, Commands.Find<Image>("btn_resume").color);
        Assert.Equal(GameData.buttonColor, Commands.Find<Image>("btn_pausedMenu").color);
        Assert.Equal(GameData.menuBackgroudColor, Commands.Find<Image>("pnl_paused").color);
        e_pnlGamePausedView pausedView = Commands.Find<e_pnlGamePausedView>("pnl_paused");
        // With pnl_paused disabled, the fade-end message for "backToMenuFade" must not start a
        // level load.
        pausedView.enabled = false;
        Messenger.Broadcast(Message.OnEndFadeToOpaque, "backToMenuFade");
        Assert.False(Application.isLoadingLevel);
        pausedView.enabled = true;
        Commands.Run("click btn_pause");
        EngineHost.Run(0.6f);
        Commands.Run("click btn_pausedMenu");
        // Right after the click, the loaded level is still Scene1; MainMenu is expected only after
        // 0.2 s more of engine time.
        Assert.Equal("Scene1", Application.loadedLevelName);
        EngineHost.Run(0.2f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapePausesThenPressesTheBackButton()
    {
        Play.Level();
        Commands.Run("key Escape");
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Run(0.6f);
        Commands.Run("key Escape");
        EngineHost.Run(0.2f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CoinSoundsOnlyWhenThePlayerPassesMovingRight()
    {
        // Each case gives a start x, a horizontal velocity and whether "Sound: coin" must appear
        // within 0.5 s: from 2 moving right it must, from 2.8 moving left it must not.
        foreach ((float x, float vx, bool sounds) in new[] { (2f, 1f, true), (2.8f, -1f, false) })
        {
            player = Play.Level();
            player.position = new Vector3(x, -1.44f, 0);
            Commands.Find<Rigidbody2D>("Player").velocity = new Vector2(vx, 0);
            Assert.Equal(sounds, Play.Output(() => EngineHost.Run(0.5f)).Contains("Sound: coin"));
        }
    }
}
