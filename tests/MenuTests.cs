/*
 * Tests for the loader and the main menu. They cover reading saved progress or writing defaults to
 * PlayerPrefs, the single music object that persists across scenes, start and quit, the options
 * panel and when it saves, the credits link, menu colours, and the MenuTransitioner's slides.
 * Scenes are loaded with Play.Game or EngineHost.LoadScene and driven with Commands.Run. Results
 * are read from e_loadableData's static fields and from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LoaderReadsSavedProgressOrWritesDefaultsThenOpensTheMenu()
    {
        // A fresh start with three saved keys. The loader shows its slider at 0.25 and then opens
        // MainMenu within 0.1 s.
        Play.Fresh();
        PlayerPrefs.SetInt("Scene3State", 1);
        PlayerPrefs.SetInt("NumberSquaresCollected", 7);
        PlayerPrefs.SetInt("Music", 0);
        Scenes.Register();
        EngineHost.LoadScene("GameLoader");
        EngineHost.Frame();

        Assert.Equal(0.25f, Commands.Find<Slider>("sl_loading").value);
        Assert.Equal(GameData.menuBackgroudColor, Camera.main.backgroundColor);
        EngineHost.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Progress covers 48 levels, and key SceneN maps to index N - 1, so Scene3State sets
        // levelDone[2]. A saved Music value of 0 reads as off.
        Assert.Equal(48, e_loadableData.levelDone.Length);
        Assert.True(e_loadableData.levelDone[2]);
        Assert.False(e_loadableData.levelDone[47]);
        Assert.Equal(7, e_loadableData.numSquaresCollected);
        Assert.False(e_loadableData.music);
        Assert.True(e_loadableData.sounds);
        Assert.Equal(1, e_loadableData.unlockedWorlds);
        // Missing keys are written with defaults: Scene48State 0, one unlocked world, and sounds
        // on.
        Assert.Equal(0, PlayerPrefs.GetInt("Scene48State"));
        Assert.True(PlayerPrefs.HasKey("Scene48State"));
        Assert.Equal(1, PlayerPrefs.GetInt("NumberUnlockedWordls"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sounds"));
    }

    [Fact]
    public void MusicKeepsOneInstanceAcrossScenesAndStopsInTheLoader()
    {
        Play.Game("MainMenu");
        // Exactly one music manager exists. StopMusic stops it, and PlayMusic does nothing while
        // music is switched off.
        e_musicManagerViewModel[] music = (e_musicManagerViewModel[])Object.FindObjectsOfType(typeof(e_musicManagerViewModel));
        Assert.Single(music);
        Assert.True(music[0].audioSource.isPlaying);
        e_musicManagerViewModel.StopMusic();
        Assert.False(music[0].audioSource.isPlaying);
        e_loadableData.music = false;
        e_musicManagerViewModel.PlayMusic();
        Assert.False(music[0].audioSource.isPlaying);
        e_loadableData.music = true;
        e_musicManagerViewModel.PlayMusic();

        EngineHost.LoadScene("GameLoader");
        EngineHost.Frame();
        // Loading the loader keeps the same instance and stops its playback.
        Assert.Equal(music, (e_musicManagerViewModel[])Object.FindObjectsOfType(typeof(e_musicManagerViewModel)));
        Assert.False(music[0].audioSource.isPlaying);
    }

    [Fact]
    public void StartFadesToOpaqueThenLoadsTheLevelPicker()
    {
        Play.Game("MainMenu");
        Commands.Run("click btn_start");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Clicking start begins a fade and stays on the menu; the picker loads only after the
        // fade.
        Assert.True(Commands.Find<Image>("fader").color.a > 0f);
        EngineHost.Run(0.2f);
        Assert.Equal("LevelPick", Application.loadedLevelName);
    }

    [Fact]
    public void EscapeOnTheMenuQuits()
    {
        Play.Game("MainMenu");
        Assert.False(EngineHost.HasQuit);
        Commands.Run("key Escape");
        Assert.True(EngineHost.HasQuit);
    }

    [Fact]
    public void OptionsChangeAtOnceAndAreSavedOnlyAfterAChange()
    {
        Play.Game("MainMenu");
        EngineHost.Frame();
        AudioSource music = ((e_musicManagerViewModel[])Object.FindObjectsOfType(typeof(e_musicManagerViewModel)))[0].audioSource;
        Commands.Run("click btn_options");
        EngineHost.Run(0.6f);
        Assert.Equal(Vector2.zero, ((RectTransform)Commands.Find<CanvasGroup>("pnl_options").transform).anchoredPosition);

        // The toggles change e_loadableData and the music source at once, but PlayerPrefs still
        // holds the old Music value of 1 until the panel is closed.
        Commands.Run("click tgl_music");
        Commands.Run("click tgl_sounds");
        Commands.Run("click tgl_record");
        Assert.False(e_loadableData.music);
        Assert.False(music.isPlaying);
        Assert.False(e_loadableData.sounds);
        Assert.False(e_loadableData.record);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));

        Commands.Run("click btn_closeOptions");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sounds"));
        // A second close with no change in between leaves the value 5 untouched, so settings are
        // written only after a change.
        PlayerPrefs.SetInt("Music", 5);
        Commands.Run("click btn_closeOptions");
        Assert.Equal(5, PlayerPrefs.GetInt("Music"));
        Commands.Run("click tgl_music");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void CreditsLinkOpensTheAddress()
    {
        Play.Game("MainMenu");
        string output = Play.Output(() => Commands.Run("click btn_link"));
        Assert.Contains("Open URL: http://twitter.com/SampleGameDev", output);
    }

    [Fact]
    public void MenuCameraAndButtonsTakeTheGameColours()
    {
        Play.Game("MainMenu");
        EngineHost.Frame();
        // The menu camera takes regularWallColor, while the loader used menuBackgroudColor.
        Assert.Equal(GameData.regularWallColor, Camera.main.backgroundColor);
        Assert.Equal(GameData.buttonColor, Commands.Find<Image>("btn_start").color);
        Assert.Equal(GameData.buttonColor, Commands.Find<Image>("btn_closeCredits").color);
    }

    [Fact]
    public void TransitionerSlidesInFourDirectionsInUnscaledTimeAndReportsEachSetOnce()
    {
        MenuTransitioner mt = null;
        RectTransform[] panels = new RectTransform[4];
        Play.Load(() =>
        {
            mt = Play.Add<MenuTransitioner>();
            // No images and four panels. Setting the time scale to zero shows that the slides run
            // on unscaled time.
            mt.images = new Image[0];
            for (int i = 0; i < 4; i++)
            {
                panels[i] = (RectTransform)Play.Add<Image>("panel" + i).transform;
            }
        });
        int started = 0, ended = 0;
        Messenger.AddListener(Message.OnGuiTransitionSetStarted, () => started++);
        Messenger.AddListener(Message.OnGuiTransitionSetEnded, () => ended++);
        EngineHost.Frame();
        Time.timeScale = 0f;

        mt.MovePanelLTRIn(panels[0]);
        mt.MovePanelRTLIn(panels[1]);
        mt.MovePanelDTUIn(panels[2]);
        mt.MovePanelUTDOut(panels[3]);
        // At 0.25 s each panel is partway along: LTR comes in from negative x, RTL from positive
        // x, DTU from below, and the UTD-out panel is heading down. All four moves count as one
        // set start.
        EngineHost.Run(0.25f);
        Assert.InRange(panels[0].anchoredPosition.x, -800f, -600f);
        Assert.InRange(panels[1].anchoredPosition.x, 600f, 800f);
        Assert.InRange(panels[2].anchoredPosition.y, -450f, -350f);
        Assert.InRange(panels[3].anchoredPosition.y, -450f, -350f);
        Assert.Equal((1, 0), (started, ended));

        // After 0.55 s the in-panels rest at zero, the out-panel rests at y -800, and the set has
        // ended once.
        EngineHost.Run(0.3f);
        Assert.Equal(Vector2.zero, panels[0].anchoredPosition);
        Assert.Equal(Vector2.zero, panels[2].anchoredPosition);
        Assert.Equal(-800f, panels[3].anchoredPosition.y);
        Assert.Equal((1, 1), (started, ended));
        // ShowPanel puts a panel at zero at once, without a slide.
        mt.ShowPanel(panels[3]);
        Assert.Equal(Vector2.zero, panels[3].anchoredPosition);
    }
}
