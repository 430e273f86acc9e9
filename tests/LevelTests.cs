/*
 * Tests for the platformer round flow and the player: the start state and reinitialisation, the
 * fade sequence around a death, touch and keyboard input, jump retry, landing and wall jumps, and
 * each way of dying. Most tests load a level with Play.Level or Play.Game("Scene1") and place the
 * player by setting its transform. They then step the engine and search captured output for
 * "Animator Player:" and "Sound:" lines. The static player and body members point at the current
 * level's player, so tests reassign player after every load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static Transform player;
    /// <summary>
    /// Looked up on every access, so it follows whichever player was assigned last.
    /// </summary>
    static Rigidbody2D body { get { return player.GetComponent<Rigidbody2D>(); } }

    static string Step(float seconds = 0.05f)
    {
        return Play.Output(() => EngineHost.Run(seconds));
    }

    [Fact]
    public void GameStartsInItsStateAfterInitialisingAndReinitialisesOnNone()
    {
        // A Generator with initial size 1 is the only view model the Game initialises, and the
        // start state is InGame.
        Generator gen = null;
        Play.Load(() =>
        {
            gen = Play.Add<Generator>();
            gen.objectToCopy = new GameObject("wall");
            gen.innitialSize = 1;
            Game game = Play.Add<Game>();
            game.startGameState = GameState.Platformer_InGame;
            game.viewModelsToInitialize = new ExtendedMonoBehavior[] { gen };
        });
        List<string> changes = new List<string>();
        // Each transition is logged with the generator's object count at that moment. The InGame
        // to None change still sees 1 object, and the count is 2 afterwards, so reinitialisation
        // runs after the change is announced.
        Messenger.AddListener<GameState, GameState>(Message.OnGameStateJustChangedFromTo, (from, to) => changes.Add(from + ">" + to + ":" + gen.objects.Count));
        EngineHost.Frame();
        Assert.Equal(GameState.Platformer_InGame, Messenger.BroadcastReceiver<GameState>(ReceiveMessage.ReceiveCurrentGameState));
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.None);
        Assert.Equal("Platformer_InGame>None:1", changes[1]);
        Assert.Equal(2, gen.objects.Count);
    }

    [Fact]
    public void RoundFadesInThenADeathFadesOutReinitialisesAndFadesIn()
    {
        Play.Game("Scene1");
        List<GameState> states = new List<GameState>();
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, (gs) => states.Add(gs));
        // Within 0.3 s the round initialises and enters InGame.
        EngineHost.Run(0.3f);
        Assert.Equal(new[] { GameState.Platformer_InitializeRound, GameState.Platformer_InGame }, states);
        // For the first 0.15 s after a kill no new state appears. Within 0.5 s more come InFade, a
        // new InitializeRound and InGame, and the fader ends fully transparent.
        Messenger.Broadcast(Message.OnTryKillPlayer);
        EngineHost.Run(0.15f);
        Assert.Equal(2, states.Count);
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { GameState.Platformer_InitializeRound, GameState.Platformer_InGame, GameState.Platformer_InFade,
            GameState.Platformer_InitializeRound, GameState.Platformer_InGame }, states);
        Assert.Equal(0f, Commands.Find<Image>("fader").color.a);
    }

    [Fact]
    public void TouchControlsMoveAndJumpAndArrowKeysWorkOnWindowsOnly()
    {
        player = Play.Level();
        SpriteRenderer sr = Commands.Find<SpriteRenderer>("Player");
        e_playerV2Controller controller = Commands.Find<e_playerV2Controller>("Player");
        // With the controller disabled, touching both sides produces no jump.
        controller.enabled = false;
        Commands.Run("down right");
        Assert.DoesNotContain("jump", Play.Output(() => Commands.Run("down left")));
        Commands.Run("up left");
        Commands.Run("up right");
        controller.enabled = true;
        // Holding right moves the player right and tints it yellow. Pressing left while right is
        // held starts a jump with upward velocity, and releasing both restores the player colour.
        Commands.Run("down right");
        EngineHost.Run(0.5f);
        Assert.True(player.position.x > 0.05f);
        Assert.Equal(Color.yellow, sr.color);
        string output = Play.Output(() => Commands.Run("down left"));
        Assert.Contains("Animator Player: jump", output);
        EngineHost.Run(0.05f);
        Assert.True(body.velocity.y > 0f);
        Commands.Run("up left");
        Commands.Run("up right");
        Assert.Equal(GameData.playerColor, sr.color);

        // The arrow key moves the player only when Application.platform is WindowsPlayer; on
        // LinuxPlayer it gives no positive x velocity.
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.WindowsPlayer })
        {
            player = Play.Level();
            Application.platform = platform;
            EngineHost.Press(KeyCode.RightArrow);
            EngineHost.Run(0.1f);
            Assert.Equal(platform == RuntimePlatform.WindowsPlayer, body.velocity.x > 0f);
        }
    }

    [Fact]
    public void FailedJumpIsRetriedOnlyWithinItsWindow()
    {
        // At y -1 the player is above the ground at -1.44, so the jump press fails in the air.
        // After inAir seconds the player is put back on the ground, and the next step shows the
        // retried jump for 0.03 s but not for 0.2 s.
        foreach (float inAir in new[] { 0.03f, 0.2f })
        {
            player = Play.Level();
            player.position = new Vector3(0, -1f, 0);
            EngineHost.Run(0.05f);
            Commands.Run("down right");
            Commands.Run("down left");
            EngineHost.Run(inAir);
            player.position = new Vector3(player.position.x, -1.44f, 0);
            Assert.Equal(inAir < 0.1f, Step().Contains("Animator Player: jump"));
        }
    }

    [Fact]
    public void PlayerLandsTouchesWallsSwapsMaterialAndWallJumps()
    {
        Play.Game("Scene1");
        // Landing from the start position plays the land sound within 0.3 s.
        Assert.Contains("Sound: land", Step(0.3f));
        player = Commands.Find<Transform>("Player");
        BoxCollider2D wall = Commands.Find<BoxCollider2D>("wall_right");
        PhysicsMaterial2D wallMaterial = wall.sharedMaterial;
        // The right wall's material is swapped for the floor's, so the following assertion shows
        // that touching the wall sets its own material back.
        wall.sharedMaterial = Commands.Find<BoxCollider2D>("floor_left").sharedMaterial;

        // Touching the right wall lights the left touch hint yellow and leaves the right hint
        // white.
        player.position = new Vector3(7.52f, 0.5f, 0);
        EngineHost.Run(0.05f);
        Assert.Same(wallMaterial, wall.sharedMaterial);
        Assert.Equal(Color.yellow, Commands.Find<Image>("left").color);
        Assert.Equal(Color.white, Commands.Find<Image>("right").color);
        e_playerGuiView leftHint = Commands.Find<e_playerGuiView>("left");
        // A disabled hint view ignores OnChangeGuiSpriteLeft and keeps its colour.
        leftHint.enabled = false;
        Messenger.Broadcast(Message.OnChangeGuiSpriteLeft, false);
        Assert.Equal(Color.yellow, leftHint.img.color);
        leftHint.enabled = true;
        // Pressing left against the right wall wall-jumps away: the jumpWallRight animation, the
        // jump sound, then velocity left and up.
        string output = Play.Output(() => Commands.Run("down left"));
        Assert.Contains("Animator Player: jumpWallRight", output);
        Assert.Contains("Sound: jump", output);
        EngineHost.Run(0.05f);
        Assert.True(body.velocity.x < 0f && body.velocity.y > 0f);
    }

    [Fact]
    public void KillZoneKillsOnceThenTheRoundRespawnsThePlayer()
    {
        player = Play.Level();
        // Walking into the kill zone plays the death animation and explosion sound, makes the body
        // kinematic and disables its collider. A second kill broadcast then yields no death
        // output.
        player.position = new Vector3(-3.2f, -1.44f, 0);
        string output = Step();
        Assert.Contains("Animator Player: death", output);
        Assert.Contains("Sound: explosion", output);
        Assert.True(body.isKinematic);
        Assert.False(Commands.Find<BoxCollider2D>("Player").enabled);
        Assert.DoesNotContain("death", Play.Output(() => Messenger.Broadcast(Message.OnTryKillPlayer)));

        // After 0.6 s the player is reborn at (0, -1.44) with physics restored. Positions are
        // compared as strings, so Vector3's rounded formatting absorbs tiny float drift.
        output = Step(0.6f);
        Assert.Contains("Animator Player: rebirth", output);
        Assert.Equal(new Vector3(0, -1.44f, 0).ToString(), player.position.ToString());
        Assert.False(body.isKinematic);
        Assert.True(Commands.Find<BoxCollider2D>("Player").enabled);

        // The reset still places the player at (0, -1.44) after the Respawner is deactivated and
        // moved, so it does not follow that object's new position.
        Transform respawner = Commands.Find<Transform>("Respawner");
        respawner.gameObject.SetActive(false);
        respawner.position = new Vector3(2, 0, 0);
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
        Assert.Equal(new Vector3(0, -1.44f, 0).ToString(), player.position.ToString());
    }

    [Fact]
    public void OffScreenKillsBelowAndBesideButNotAbove()
    {
        // Leaving the screen below (y -4), left (x -8.4) or right (x 8.4) kills the player; going
        // above (y 4) does not.
        foreach ((float x, float y, bool dies) in new[] { (0f, -4f, true), (-8.4f, 0f, true), (8.4f, 0f, true), (0f, 4f, false) })
        {
            player = Play.Level();
            player.position = new Vector3(x, y, 0);
            Assert.Equal(dies, Step().Contains("Animator Player: death"));
        }
    }

    [Fact]
    public void SquashKillsOnlyWhenTheBodyMovesTowardThePlayer()
    {
        // The player stands against the left wall at x -7.52, with a kinematic ground-layer box
        // just to its right. Only a velocity of -0.5, toward the player, kills; 0.5 and 0 do not.
        foreach ((float vx, bool dies) in new[] { (-0.5f, true), (0.5f, false), (0f, false) })
        {
            player = Play.Level();
            player.position = new Vector3(-7.52f, 0.5f, 0);
            GameObject pusher = new GameObject("pusher");
            pusher.layer = Scenes.GroundLayer;
            pusher.transform.position = new Vector3(-7.2f, 0.5f, 0);
            pusher.AddComponent<BoxCollider2D>().size = new Vector2(0.32f, 0.32f);
            Rigidbody2D rb = pusher.AddComponent<Rigidbody2D>();
            rb.isKinematic = true;
            rb.velocity = new Vector2(vx, 0);
            Assert.Equal(dies, Step().Contains("Animator Player: death"));
        }
    }
}
