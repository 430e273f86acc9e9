/*
 * Tests for level pieces that run on a shared round clock: spike triggers, up-down platforms, a
 * platform that drops when touched, the camera's sizing and follow limits, and the colouring of
 * walls and spikes. Tests build objects through Play.Load or load a level through Play.Level. They
 * set e_timeManagerViewModel.currentTime directly or let EngineHost advance it, then assert
 * positions, velocities, enabled flags or captured output. Broadcasting
 * GameState.Platformer_InitializeRound through Messenger is the way round state is reset between
 * checks.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelPartsTests
{
    /// <summary>
    /// Holds the transform returned by Play.Level; it is static, so each test that uses it assigns
    /// it after loading.
    /// </summary>
    static Transform player;

    /// <summary>Sets the round clock and runs a few fixed steps at that time.</summary>
    static string At(float time)
    {
        // The clock is written, not advanced, so each call starts its run from the given time
        // whatever earlier calls left. The returned string is the output captured during the run,
        // which callers search for sound lines.
        e_timeManagerViewModel.currentTime = time;
        return Play.Output(() => EngineHost.Run(0.05f));
    }

    [Fact]
    public void SpikesCycleOnTheRoundClockWithOffsetAndStartDown()
    {
        // Two triggers, each driving one spike: trigger 0 is offset by half a second and trigger 1
        // starts down, so the table compares one cycle shifted in time and in phase.
        e_spikeTriggerViewModel[] triggers = new e_spikeTriggerViewModel[2];
        CircleCollider2D[] spikes = new CircleCollider2D[2];
        Play.Load(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                triggers[i] = Play.Add<e_spikeTriggerViewModel>();
                spikes[i] = Play.Add<CircleCollider2D>("spike" + i);
                // Each spike gets its own holder as parent, so the asserted localPosition.y is
                // relative to that holder and not to world space.
                spikes[i].transform.parent = new GameObject("holder" + i).transform;
                triggers[i].spikes = new[] { spikes[i] };
            }
            triggers[0].offset = 0.5f;
            triggers[1].startDown = true;
        });
        // After one frame the start-down spike already sits at its lowered height of -0.32.
        EngineHost.Frame();
        Assert.Equal(-0.32f, spikes[1].transform.localPosition.y, 3);
        // Each row is a clock time and the expected y and collider state of both spikes, with y
        // between 0 (up) and -0.32 (down). The collider is on only near the top: spike 0 is still
        // enabled at -0.107 (1.6 s) but off at -0.256 (1.74 s), and spike 1 is off at -0.213 (2.1
        // s) but on at -0.107 (2.2 s).
        foreach ((float time, float y0, bool on0, float y1, bool on1) in new[]
        {
            (1f, 0f, true, -0.32f, false),
            (1.6f, -0.107f, true, -0.32f, false),
            (1.74f, -0.256f, false, -0.32f, false),
            (2.1f, -0.32f, false, -0.213f, false),
            (2.2f, -0.32f, false, -0.107f, true),
            (4.2f, 0f, true, 0f, true),
        })
        {
            At(time);
            Assert.Equal(y0, spikes[0].transform.localPosition.y, 2);
            Assert.Equal(on0, spikes[0].enabled);
            Assert.Equal(y1, spikes[1].transform.localPosition.y, 2);
            Assert.Equal(on1, spikes[1].enabled);
        }
        // While its trigger is disabled, the reset broadcast leaves spike 1 at the up position it
        // reached at 4.2 s. Once the trigger is enabled again, the same broadcast returns the
        // spike to its start-down height.
        triggers[1].enabled = false;
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
        Assert.Equal(0f, spikes[1].transform.localPosition.y, 3);
        triggers[1].enabled = true;
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
        Assert.Equal(-0.32f, spikes[1].transform.localPosition.y, 3);
    }

    [Fact]
    public void UpDownPlatformsRunOneCycleOnTheRoundClockFromTheirOffset()
    {
        // Three platforms, each with its own trigger: platform 0 uses defaults, platform 1 is
        // offset by 2.5 s and platform 2 starts down.
        e_movingUpDownPlatformViewModel[] platforms = new e_movingUpDownPlatformViewModel[3];
        e_platformTriggerViewModel[] triggers = new e_platformTriggerViewModel[3];
        Play.Load(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                e_platformTriggerViewModel trigger = triggers[i] = Play.Add<e_platformTriggerViewModel>();
                trigger.View = trigger.gameObject.AddComponent<e_platformTriggerView>();
                trigger.View.audioSource = trigger.gameObject.AddComponent<AudioSource>();
                // The clip name is what shows up in captured output as a "Sound:" line, which a
                // later assertion looks for.
                trigger.View.audioSource.clip = new AudioClip { name = "platform" + i };
                platforms[i] = Play.Add<e_movingUpDownPlatformViewModel>();
                // The checks below tie nrSquares 2 to a path y scale of 2 and a lowest position of
                // -0.64.
                platforms[i].nrSquares = 2;
                BoxCollider2D box = Play.Add<BoxCollider2D>("platform" + i);
                box.transform.parent = platforms[i].transform;
                platforms[i].platform = box;
                platforms[i].rb2D = box.gameObject.AddComponent<Rigidbody2D>();
                // Kinematic, so gravity does not move it; the test reads the velocity the platform
                // logic sets.
                platforms[i].rb2D.isKinematic = true;
                platforms[i].pathObject = Play.Add<SpriteRenderer>("path" + i);
                trigger.platforms = new[] { platforms[i] };
            }
            triggers[1].offset = 2.5f;
            triggers[2].startDown = true;
        });
        // The clock is zeroed before the first frame so that each offset is measured from the
        // start of the round.
        e_timeManagerViewModel.currentTime = 0f;
        EngineHost.Frame();
        Transform p0 = platforms[0].platform.transform;
        // At time 0, platform 1 is already partway through its cycle because of its 2.5 s offset:
        // it is near -0.32 and moving down at -0.64 per second. Platform 2 starts at the bottom.
        Assert.Equal(-0.32f, platforms[1].platform.transform.localPosition.y, 1);
        Assert.Equal(-0.64f, platforms[1].rb2D.velocity.y, 3);
        Assert.Equal(-0.64f, platforms[2].platform.transform.localPosition.y, 3);
        Assert.Equal(2f, platforms[0].pathObject.transform.localScale.y);
        Assert.Equal(GameData.platformPathColor, platforms[0].pathObject.color);

        // Trace of platform 0: it is still up at 1 s and moves down at 0.64 per second from 2.5 s.
        // At 3.5 s it has covered 0.64, stopped and played its clip, and at 5.5 s it rises at 0.64
        // per second.
        At(1f);
        Assert.Equal(0f, p0.localPosition.y, 3);
        At(2.5f);
        Assert.Equal(-0.64f, platforms[0].rb2D.velocity.y, 3);
        Assert.Contains("Sound: platform0", At(3.5f));
        Assert.Equal(-0.64f, p0.localPosition.y, 3);
        Assert.Equal(0f, platforms[0].rb2D.velocity.y);
        At(5.5f);
        Assert.Equal(0.64f, platforms[0].rb2D.velocity.y, 3);
    }

    [Fact]
    public void TouchedPlatformWaitsDropsAndPulsesUntilTheNextRound()
    {
        player = Play.Level();
        Transform platform = Commands.Find<Transform>("drop_platform");
        SpriteRenderer art = Commands.Find<SpriteRenderer>("drop_platform");
        Color before = art.color;
        // Before any touch, the platform's sprite colour changes over time while its height stays
        // at -1.76.
        EngineHost.Run(0.3f);
        Assert.NotEqual(before, art.color);
        Assert.Equal(-1.76f, platform.position.y, 3);

        // Standing the player on the platform starts the drop. The platform holds its height for
        // 0.4 s, and after a further 1.3 s it sits 0.96 lower at -2.72. The round reset puts it
        // back at -1.76.
        player.position = new Vector3(1.6f, -1.44f, 0);
        EngineHost.Run(0.4f);
        Assert.Equal(-1.76f, platform.position.y, 3);
        EngineHost.Run(1.3f);
        Assert.Equal(-2.72f, platform.position.y, 3);
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
        Assert.Equal(-1.76f, platform.position.y, 3);
    }

    [Fact]
    public void RoundClockRestartsWithEachRound()
    {
        Play.Level();
        EngineHost.Run(1f);
        // The clock counts running time from round start and is set back to exactly zero by the
        // reset broadcast.
        Assert.InRange(e_timeManagerViewModel.currentTime, 1.2f, 1.4f);
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
        Assert.Equal(0f, e_timeManagerViewModel.currentTime);
    }

    [Fact]
    public void CameraSizesFromTargetWidthAndFollowsThePlayerInsideItsLimits()
    {
        player = Play.Level();
        Camera cam = Camera.main;
        // The checks show orthographic size 3.6, left limit -8 and top and bottom at ±3.6.
        Assert.Equal(3.6f, cam.orthographicSize, 3);
        Assert.Equal(GameData.backgroudColor, cam.backgroundColor);
        Assert.Equal(-8f, Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Left));
        Assert.Equal(3.6f, Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Top), 3);
        Assert.Equal(-3.6f, Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Bottom), 3);
        // The camera follows x inside a clamp: player x 1 gives camera x 1, while 3 and -7 are
        // held at 1.6 and -1.6. Camera y stays 0.
        foreach ((float x, float camX) in new[] { (1f, 1f), (3f, 1.6f), (-7f, -1.6f) })
        {
            player.position = new Vector3(x, 0.5f, 0);
            EngineHost.Run(0.05f);
            Assert.Equal(camX, cam.transform.position.x, 3);
            Assert.Equal(0f, cam.transform.position.y);
        }
    }

    [Fact]
    public void CameraWidensAMovingAxisAndFixesTheOther()
    {
        // A hand-built camera with vertical movement on and limits of ±2. After one step the
        // vertical range is widened to ±3.6 and the horizontal limits are set to ±6.4. The camera
        // stays at the origin although the target is at (5, 10).
        e_cameraManagerViewModel vm = null;
        GameObject target = null;
        Play.Load(() =>
        {
            Camera cam = Play.Add<Camera>();
            vm = cam.gameObject.AddComponent<e_cameraManagerViewModel>();
            vm.sceneCamera = cam;
            vm.View = cam.gameObject.AddComponent<e_cameraManagerView>();
            vm.canMoveVertically = true;
            vm.topLimit = 2;
            vm.bottomLimit = -2;
            target = new GameObject("target");
        });
        // The camera gets its follow target through the ReceivePlayerGameObject receiver, so the
        // test answers it with a plain object.
        Messenger.AddReceiverListener<GameObject>(ReceiveMessage.ReceivePlayerGameObject, () => target);
        target.transform.position = new Vector3(5, 10, 0);
        EngineHost.Run(0.05f);
        Assert.Equal((3.6f, -3.6f, -6.4f, 6.4f), (vm.topLimit, vm.bottomLimit, vm.leftLimit, vm.rightLimit));
        Assert.Equal(0f, vm.transform.position.x);
        Assert.Equal(0f, vm.transform.position.y, 3);
    }

    [Fact]
    public void WorldManagerColoursWallsAndSpikes()
    {
        Play.Level();
        Assert.Equal(GameData.regularWallColor, Commands.Find<SpriteRenderer>("floor_left").color);
        Assert.Equal(GameData.regularWallColor, Commands.Find<SpriteRenderer>("wall_right").color);
        Assert.Equal(GameData.spikeColor, Commands.Find<SpriteRenderer>("spike3").color);
    }
}
