/*
 * Tests for the level-picker scene. They cover which world opens first, how level buttons are
 * labelled, coloured, outlined and enabled from saved progress, paging by sliding world panels,
 * the unlock rules, the message panel, and leaving the scene. Each test starts the scene with
 * Play.Game, passing PlayerPrefs values as key and value pairs, and runs one frame so the panels
 * initialise. It then clicks or presses keys through Commands.Run and runs past the 0.6 s slides
 * before checking. Panels with suffix a and b take turns: the visible one sits at anchoredPosition
 * zero and the other is parked at y -800.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelPickTests
{
    static Vector2 At(string name)
    {
        // The cast requires the named object to have a RectTransform, as UI panels do.
        return ((RectTransform)Commands.Find<Transform>(name)).anchoredPosition;
    }

    [Fact]
    public void PickerOpensOnTheLastUnlockedWorldWithItsSuggestedLevel()
    {
        // Worked case with two unlocked worlds, levels 17 and 18 done, and 4 squares. World 2
        // shows levels 17 to 32, so button aN is level 16 + N. lvl_a2 (level 18) has the completed
        // colour, and the outline marks lvl_a3 (level 19), the first level not done after the last
        // done one. The unlock button is hidden because the world is open, and its label shows a
        // price of 15.
        Play.Game("LevelPick", ("NumberUnlockedWordls", 2), ("Scene17State", 1), ("Scene18State", 1), ("NumberSquaresCollected", 4));
        EngineHost.Frame();
        Assert.Equal("World 2", Commands.Find<Text>("txt_world_a").text);
        Assert.Equal("17", Commands.Find<Text>("lvl_a1_label").text);
        Assert.Equal("32", Commands.Find<Text>("lvl_a16_label").text);
        Assert.Equal(GameData.completedLevelColor, Commands.Find<Image>("lvl_a2").color);
        Assert.Equal(GameData.buttonColor, Commands.Find<Image>("lvl_a3").color);
        Assert.True(Commands.Find<Outline>("lvl_a3").enabled);
        Assert.False(Commands.Find<Outline>("lvl_a1").enabled);
        Assert.Equal(0f, Commands.Find<CanvasGroup>("btn_unlock_a").alpha);
        Assert.Equal("UNLOCK - 15x", Commands.Find<Text>("btn_unlock_a_label").text);
        Assert.Equal("4x", Commands.Find<Text>("txt_squares").text);
        Assert.True(Commands.Find<Button>("btn_left").IsInteractable());
        Assert.True(Commands.Find<Button>("btn_load").IsInteractable());
    }

    [Fact]
    public void LockedWorldPanelAndSuggestedLevelRules()
    {
        Play.Game("LevelPick", ("Scene16State", 1));
        EngineHost.Frame();
        e_worldGuiViewModel world = Commands.Find<e_worldGuiViewModel>("pnl_world_a");
        // World 1's suggestion is its last level, already done, so the locked world 2 opens.
        Assert.Equal("World 2", Commands.Find<Text>("txt_world_a").text);
        // World 2 is still locked: its level buttons are not interactable, no level is outlined,
        // the unlock button is visible and active, and Load is disabled.
        Assert.False(Commands.Find<Button>("lvl_a1").IsInteractable());
        Assert.Equal(GameData.completedLevelColor, Commands.Find<Image>("lvl_a5").color);
        Assert.Equal(1f, Commands.Find<CanvasGroup>("btn_unlock_a").alpha);
        Assert.True(Commands.Find<Button>("btn_unlock_a").IsInteractable());
        Assert.False(Commands.Find<Outline>("lvl_a1").enabled);
        Assert.False(Commands.Find<Button>("btn_load").IsInteractable());

        // Initialize(1) switches the panel to world 1, whose buttons are interactable. levelDone
        // is zero-based, so index 15 is level 16. With only level 16 done the suggestion is 16;
        // with nothing done it is 1; with levels 1 and 3 done the last done is 3, so the
        // suggestion is 4.
        world.Initialize(1);
        Assert.True(Commands.Find<Button>("lvl_a1").IsInteractable());
        Assert.Equal(16, world.GetFirstIncompleteAfterLastComplete().levelNr);
        e_loadableData.levelDone[15] = false;
        Assert.Equal(1, world.GetFirstIncompleteAfterLastComplete().levelNr);
        e_loadableData.levelDone[0] = true;
        e_loadableData.levelDone[2] = true;
        Assert.Equal(4, world.GetFirstIncompleteAfterLastComplete().levelNr);
    }

    [Fact]
    public void PagingSwapsTheWorldPanelsWithSlidesAndLocksDuringThem()
    {
        Play.Game("LevelPick");
        EngineHost.Frame();
        // While the slide runs, both arrows are disabled. Afterwards panel b shows world 2, with
        // no outline and Load disabled because that world is locked.
        Commands.Run("click btn_right");
        Assert.False(Commands.Find<Button>("btn_left").IsInteractable());
        Assert.False(Commands.Find<Button>("btn_right").IsInteractable());
        EngineHost.Run(0.6f);
        Assert.Equal(Vector2.zero, At("pnl_world_b"));
        Assert.Equal(new Vector2(0, -800), At("pnl_world_a"));
        Assert.Equal("World 2", Commands.Find<Text>("txt_world_b").text);
        Assert.Equal("17", Commands.Find<Text>("lvl_b1_label").text);
        Assert.False(Commands.Find<Outline>("lvl_a1").enabled);
        Assert.False(Commands.Find<Button>("btn_load").IsInteractable());
        Assert.True(Commands.Find<Button>("btn_left").IsInteractable());

        Commands.Run("click btn_right");
        EngineHost.Run(0.6f);
        Assert.Equal("World 3", Commands.Find<Text>("txt_world_a").text);
        // Right is disabled on world 3, the last page.
        Assert.False(Commands.Find<Button>("btn_right").IsInteractable());

        // The second left click arrives during the slide, while the arrows are not interactable,
        // so only one page moves. The third click then reaches world 1, where an unlocked first
        // level is outlined again.
        Commands.Run("click btn_left");
        Commands.Run("click btn_left");
        EngineHost.Run(0.6f);
        Commands.Run("click btn_left");
        EngineHost.Run(0.6f);
        Assert.Equal("World 1", Commands.Find<Text>("txt_world_a").text);
        Assert.True(Commands.Find<Outline>("lvl_a1").enabled);
        Assert.True(Commands.Find<Button>("btn_load").IsInteractable());
        Assert.False(Commands.Find<Button>("btn_left").IsInteractable());
    }

    [Fact]
    public void ClickingALevelMovesTheOutline()
    {
        Play.Game("LevelPick");
        EngineHost.Frame();
        Commands.Run("click lvl_a5");
        Assert.True(Commands.Find<Outline>("lvl_a5").enabled);
        Assert.False(Commands.Find<Outline>("lvl_a1").enabled);
    }

    [Fact]
    public void UnlockIsRefusedForAnEarlierLockedWorldOrTooFewSquaresElseSpendsAndSaves()
    {
        // The player has 14 squares and one unlocked world. On world 3 the unlock is refused
        // because world 2 is still locked.
        Play.Game("LevelPick", ("NumberSquaresCollected", 14));
        EngineHost.Frame();
        Commands.Run("click btn_right");
        EngineHost.Run(0.6f);
        Commands.Run("click btn_right");
        EngineHost.Run(0.6f);
        string output = Play.Output(() => Commands.Run("click btn_unlock_a"));
        Assert.Contains("Sound: unlock_fail", output);
        Assert.Equal("World 2 needs to be unlocked first", Commands.Find<Text>("txt_message").text);

        EngineHost.Run(0.6f);
        Commands.Run("click btn_left");
        EngineHost.Run(0.6f);
        // Back on world 2, 14 squares are below the price of 15, and nothing is written to
        // PlayerPrefs.
        output = Play.Output(() => Commands.Run("click btn_unlock_b"));
        Assert.Contains("Sound: unlock_fail", output);
        Assert.Equal("Collect more squares", Commands.Find<Text>("txt_message").text);
        Assert.Equal(1, PlayerPrefs.GetInt("NumberUnlockedWordls"));

        e_loadableData.numSquaresCollected = 20;
        // With 20 squares the unlock spends 15, leaving 5. It saves both counts, hides the button,
        // enables world 2's levels, outlines its first level and enables Load.
        output = Play.Output(() => Commands.Run("click btn_unlock_b"));
        Assert.Contains("Sound: unlock_success", output);
        Assert.Equal(5, PlayerPrefs.GetInt("NumberSquaresCollected"));
        Assert.Equal(2, PlayerPrefs.GetInt("NumberUnlockedWordls"));
        Assert.Equal("5x", Commands.Find<Text>("txt_squares").text);
        Assert.Equal(0f, Commands.Find<CanvasGroup>("btn_unlock_b").alpha);
        Assert.True(Commands.Find<Button>("lvl_b1").IsInteractable());
        Assert.True(Commands.Find<Outline>("lvl_b1").enabled);
        Assert.True(Commands.Find<Button>("btn_load").IsInteractable());
    }

    [Fact]
    public void MessagePanelSlidesInForItsTimeThenOut()
    {
        Play.Game("LevelPick");
        EngineHost.Frame();
        // The message is shown for 1 s. It slides in within 0.6 s and, after a further 1.1 s, has
        // slid back to y -800.
        Messenger.Broadcast(Message.OnDisplayMessage, "Collect more squares", 1f);
        EngineHost.Run(0.6f);
        Assert.Equal(Vector2.zero, At("pnl_message"));
        Assert.Equal("Collect more squares", Commands.Find<Text>("txt_message").text);
        EngineHost.Run(1.1f);
        Assert.Equal(new Vector2(0, -800), At("pnl_message"));
    }

    [Fact]
    public void LoadPlaysTheSelectedLevelAndBackOrEscapeReturnsToTheMenu()
    {
        Play.Game("LevelPick");
        EngineHost.Frame();
        Commands.Run("click lvl_a2");
        // Here lvl_a2 on world 1 loads Scene2 after a short delay.
        Commands.Run("click btn_load");
        EngineHost.Run(0.2f);
        Assert.Equal("Scene2", Application.loadedLevelName);

        Play.Game("LevelPick");
        EngineHost.Frame();
        // Escape acts as the back button and is ignored while that button is not interactable.
        Commands.Find<Button>("btn_back").interactable = false;
        Commands.Run("key Escape");
        EngineHost.Run(0.2f);
        Assert.Equal("LevelPick", Application.loadedLevelName);
        Commands.Find<Button>("btn_back").interactable = true;
        Commands.Run("key Escape");
        EngineHost.Run(0.2f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
