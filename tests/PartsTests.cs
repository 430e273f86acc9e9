/*
 * Tests single game components in scenes built with Play.Load, advances time with EngineHost.Frame
 * or EngineHost.Run, and then checks what each component visibly did. Components are wired by
 * setting their public fields inside the build callback, before the scene loads, and most of them
 * talk through Messenger broadcasts. Messenger and several game classes keep static state. Each
 * scene is therefore loaded fresh, and Play.Fresh resets the prefs file, time scale and platform.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    [Fact]
    public void FadeEndsWithItsTagAfterItsTimeAlsoWhilePaused()
    {
        Image img = null;
        Play.Load(() =>
        {
            img = Play.Add<Image>("fader");
            img.color = new Color(0, 0, 0, 0);
            Play.Add<e_fadeManagerViewModel>().img = img;
        });
        string ended = null;
        // The listener is registered after Load because the MessengerCleaner of an unloading scene
        // clears listeners, as the cleaner test below shows.
        Messenger.AddListener<string>(Message.OnEndFadeToOpaque, (tag) => ended = tag);
        // The fade is expected to advance even while the game is paused.
        Time.timeScale = 0f;

        // The arguments are the duration in seconds and a tag, which comes back in
        // OnEndFadeToOpaque.
        Messenger.Broadcast(Message.OnStartFadeToOpaque, 0.5f, "backToMenuFade");
        EngineHost.Run(0.4f);
        Assert.Null(ended);
        // 0.4 of 0.5 seconds is 80 percent, so alpha should be near 0.8 from its start at 0; the
        // range allows for frame-step slack.
        Assert.InRange(img.color.a, 0.7f, 0.9f);
        EngineHost.Run(0.2f);
        // After 0.6 seconds in total the 0.5-second fade is over: the tag has arrived and alpha
        // sits at exactly 1.
        Assert.Equal("backToMenuFade", ended);
        Assert.Equal(1f, img.color.a);
    }

    [Fact]
    public void DeviceIdIsShownOnAndroidOnly()
    {
        // Android and one other platform, so the test sees the text filled on one and left empty
        // on the other.
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.LinuxPlayer })
        {
            Text text = null;
            Play.Load(() =>
            {
                text = Play.Add<Text>("id");
                Play.Add<e_deviceIdTest>().text = text;
            });
            // Set after Load because Load calls Play.Fresh, which resets the platform to
            // LinuxPlayer; one Frame then lets the component write its text.
            Application.platform = platform;
            EngineHost.Frame();
            Assert.Equal(platform == RuntimePlatform.Android ? SystemInfo.deviceUniqueIdentifier : "", text.text);
        }
        // Guards the check above, since an empty identifier would make both platforms pass
        // trivially.
        Assert.NotEqual("", SystemInfo.deviceUniqueIdentifier);
    }

    [Fact]
    public void GameFillsItsGeneratorsPoolForCreateAndDestroy()
    {
        Generator gen = null;
        GameObject wall = null;
        Play.Load(() =>
        {
            wall = new GameObject("wall");
            // The sprite is 0.32 units wide, and the stretched Create below is worked out from
            // this width.
            wall.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(0.32f, 0.32f, 0)) };
            gen = Play.Add<Generator>("walls");
            gen.transform.position = new Vector3(-10, 0, 0);
            gen.objectToCopy = wall;
            // With a pool of two copies, a third Create finds nothing free and returns null.
            gen.innitialSize = 2;
            Game game = Play.Add<Game>();
            // The pool is filled through Game, which receives the generator in
            // viewModelsToInitialize during the first Frame.
            game.viewModelsToInitialize = new ExtendedMonoBehavior[] { gen };
        });
        EngineHost.Frame();

        GameObject a = gen.Create(1f, 2f);
        // Spans x 0 to 1.28 at y 0: the copy is placed at the midpoint 0.64 and scaled to 1.28 /
        // 0.32 = 4 sprite widths.
        GameObject b = gen.Create(0f, 0f, 1.28f, 0f, false);
        Assert.Null(gen.Create(3f, 3f));
        Assert.NotSame(wall, a);
        // The generator sits at x -10, yet the copy lands at (1, 2), so Create takes world
        // coordinates.
        Assert.Equal("(1.00, 2.00, 0.00)", a.transform.position.ToString());
        Assert.Equal("(0.64, 0.00, 0.00)", b.transform.position.ToString());
        Assert.Equal(4f, b.transform.localScale.x, 3);

        // Destroy returns b to the pool with its x scale back at 1, and the next Create hands out
        // that same object again.
        gen.Destroy(b);
        Assert.Equal(1f, b.transform.localScale.x);
        Assert.Same(b, gen.Create(5f, 5f));
    }
}

public class SmallPartsTests
{
    [Fact]
    public void TutorialGivesItsOwnColours()
    {
        e_tutorialManagerViewModel tutorial = null;
        Play.Load(() =>
        {
            tutorial = Play.Add<e_tutorialManagerViewModel>();
            tutorial.grounds = new[] { Play.Add<SpriteRenderer>("ground") };
            tutorial.backgrounds = new[] { Play.Add<SpriteRenderer>("background") };
            tutorial.player = Play.Add<SpriteRenderer>("player");
        });
        // One Frame lets the tutorial manager recolour the renderers with GameData's tutorial
        // colours.
        EngineHost.Frame();
        Assert.Equal(GameData.tutorialWallColor, tutorial.grounds[0].color);
        Assert.Equal(GameData.tutorialBackgroundColor, tutorial.backgrounds[0].color);
        Assert.Equal(GameData.tutorialPlayerColor, tutorial.player.color);
    }

    /// <summary>
    /// Checks whether any vertex of the light's mesh lies within 0.05 units of (x, y) on both axes;
    /// the points are relative to the light, as the second scene's checks show.
    /// </summary>
    static bool Has(Light2D light, float x, float y)
    {
        foreach (Vector3 v in light.GetComponent<MeshFilter>().mesh.vertices)
        {
            if (Mathf.Abs(v.x - x) < 0.05f && Mathf.Abs(v.y - y) < 0.05f)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void LightFansAroundItsCentreWithShadowsBehindBoxes()
    {
        Light2D dynamicLight = null, staticLight = null;
        BoxCollider2D box = null;
        Play.Load(() =>
        {
            dynamicLight = Play.Add<e_dynamicLyght>();
            staticLight = Play.Add<e_staticLight>();
            foreach (Light2D light in new[] { dynamicLight, staticLight })
            {
                light.lightRadius = 5;
                // Rays hit only layer 8, which is the layer the box is put on.
                light.RaycastLayers = 1 << 8;
            }
            box = Play.Add<BoxCollider2D>("box");
            box.gameObject.layer = 8;
            box.transform.position = new Vector3(2, 0, 0);
        });
        EngineHost.Frame();
        foreach (Light2D light in new[] { dynamicLight, staticLight })
        {
            Mesh mesh = light.GetComponent<MeshFilter>().mesh;
            // Vertex 0 is the centre and there are three indices per rim vertex, so the mesh is a
            // fan of triangles from the centre.
            Assert.Equal(Vector3.zero, mesh.vertices[0]);
            Assert.Equal((mesh.vertices.Length - 1) * 3, mesh.triangles.Length);
            // The 1x1 box spans x 1.5 to 2.5 and y -0.5 to 0.5, so its near corners are vertices;
            // the shadow edges through (1.5, ±0.5) reach radius 5 at 5·(3, ±1)/√10 ≈ (4.74,
            // ±1.58).
            Assert.True(Has(light, 1.5f, 0.5f) && Has(light, 1.5f, -0.5f));
            Assert.True(Has(light, 4.74f, 1.58f) && Has(light, 4.74f, -1.58f));
            // The box's far corner and the point (5, 0) behind it are in shadow, while (0, 5) on
            // the open rim is lit.
            Assert.False(Has(light, 2.5f, 0.5f));
            Assert.False(Has(light, 5f, 0f));
            Assert.True(Has(light, 0f, 5f));
        }

        box.transform.position = new Vector3(0, 20, 0);
        EngineHost.Frame();
        // With the box moved away, the dynamic light reaches (5, 0), while the static light keeps
        // the shadow it built on its first frame.
        Assert.True(Has(dynamicLight, 5f, 0f));
        Assert.False(Has(staticLight, 5f, 0f));

        // Away from the origin: the ray to the far box's corner (2, 1) stops on the near box at
        // (-2, 1), as far from the origin as that corner, so the corner stays in shadow.
        Play.Load(() =>
        {
            dynamicLight = Play.Add<e_dynamicLyght>();
            dynamicLight.transform.position = new Vector3(-6, 1, 0);
            dynamicLight.lightRadius = 10;
            dynamicLight.RaycastLayers = 1 << 8;
            foreach ((float x, float y, float high) in new[] { (-1.5f, 1f, 1.2f), (2.5f, 1.5f, 1f) })
            {
                box = Play.Add<BoxCollider2D>("box");
                box.gameObject.layer = 8;
                box.transform.position = new Vector3(x, y, 0);
                box.size = new Vector2(1, high);
            }
        });
        EngineHost.Frame();
        // (4, 0.6) relative to the light at (-6, 1) is (-2, 1.6), the near box's upper-left
        // corner, and it is lit.
        Assert.True(Has(dynamicLight, 4f, 0.6f));
        // (8, 0) relative to the light is the far box's corner (2, 1), which stays in shadow.
        Assert.False(Has(dynamicLight, 8f, 0f));
    }

    [Fact]
    public void StateDrivenPartsShowAndActivateOnlyInTheirStates()
    {
        ExtendedView view = null;
        ExtendedView2 view2 = null;
        ExtendedTextView textView = null;
        ExtendedController controller = null;
        GUIPageView page = null;
        Play.Load(() =>
        {
            view = Play.Add<SpriteRenderer>("view").gameObject.AddComponent<ExtendedView>();
            view.visibleGameStates = new[] { GameState.Platformer_InGame };
            // ExtendedView2 sits on a MeshRenderer and the others on a SpriteRenderer; the checks
            // read each one through the Renderer base class.
            view2 = Play.Add<MeshRenderer>("view2").gameObject.AddComponent<ExtendedView2>();
            view2.visibleGameStates = new[] { GameState.Platformer_InFade };
            textView = Play.Add<SpriteRenderer>("text").gameObject.AddComponent<ExtendedTextView>();
            textView.visibleGameStates = new[] { GameState.Platformer_InGame, GameState.Platformer_InFade };
            controller = Play.Add<ExtendedController>();
            controller.activeGameStates = new[] { GameState.Platformer_InGame };
            page = Play.Add<GUIPageView>();
            page.GUIElements = new[] { new GameObject("element") };
        });
        // The two broadcasts in a row mean the checks below see a real change from InGame to
        // InFade.
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InGame);
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InFade);
        // In InFade only view2 and textView list the state as visible, and the controller is
        // active only in InGame.
        Assert.Equal((false, true, true, false), (view.GetComponent<Renderer>().enabled, view2.GetComponent<Renderer>().enabled,
            textView.GetComponent<Renderer>().enabled, controller.isActive));
        Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InGame);
        Assert.Equal((true, false, true, true), (view.GetComponent<Renderer>().enabled, view2.GetComponent<Renderer>().enabled,
            textView.GetComponent<Renderer>().enabled, controller.isActive));
        view.ChangeColor(Color.red);
        Assert.Equal(Color.red, view.GetComponent<SpriteRenderer>().color);

        // Deactivating the page hides its GUI elements, and activating it shows them again.
        page.OnDeactivate();
        Assert.False(page.GUIElements[0].activeSelf);
        page.OnActivate();
        Assert.True(page.GUIElements[0].activeSelf);
    }

    /// <summary>
    /// Puts the player on a wide floor whose top is at y -0.2, with the ground checker starting at
    /// y -0.19, just above it; the wall checkers are unparented and 5 units up, away from any
    /// collider. The 0.05 seconds of running lets the scene start before the caller presses
    /// buttons.
    /// </summary>
    static e_playerController FirstScheme()
    {
        e_playerController controller = null;
        Play.Load(() =>
        {
            BoxCollider2D floor = Play.Add<BoxCollider2D>("floor");
            floor.size = new Vector2(100, 1);
            floor.transform.position = new Vector3(0, -0.7f, 0);
            e_playerViewModel vm = Play.Add<e_playerViewModel>("player");
            vm.rb2D = vm.gameObject.AddComponent<Rigidbody2D>();
            vm.View = vm.gameObject.AddComponent<e_playerView>();
            vm.View.sr = vm.gameObject.AddComponent<SpriteRenderer>();
            vm.groundChecker = new GameObject("ground");
            vm.groundChecker.transform.parent = vm.transform;
            vm.groundChecker.transform.localPosition = new Vector3(0, -0.19f, 0);
            vm.wallLeftChecker = new GameObject("left");
            vm.wallRightChecker = new GameObject("right");
            vm.wallLeftChecker.transform.position = vm.wallRightChecker.transform.position = new Vector3(0, 5, 0);
            controller = vm.gameObject.AddComponent<e_playerController>();
            controller.ViewModel = vm;
        });
        EngineHost.Run(0.05f);
        return controller;
    }

    [Fact]
    public void FirstSchemeMovesWithCappedSpeedShowsTheJumpColourAndJumps()
    {
        e_playerController controller = FirstScheme();
        Rigidbody2D body = controller.GetComponent<Rigidbody2D>();
        controller.ButtonRightDown();
        EngineHost.Run(3f);
        // After 3 seconds of holding right, the horizontal speed is expected to level off at about
        // 2.
        Assert.InRange(body.velocity.x, 2f, 2.05f);
        Assert.Equal(Color.yellow, controller.GetComponent<SpriteRenderer>().color);
        controller.ButtonRightUp();
        // Releasing right and at once pressing left is the jump gesture, seen as upward velocity.
        controller.ButtonLeftDown();
        EngineHost.Run(0.05f);
        Assert.True(body.velocity.y > 0f);
        EngineHost.Run(0.3f);
        Assert.Equal(Color.blue, controller.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void FirstSchemeJumpsOnlyForQuickGesturesBetweenTheButtons()
    {
        // Each row gives the gesture, the seconds between its halves, and whether it should jump:
        // release-then-press jumps at 0.05 but not at 0.3, and hold-both-then-release jumps at 0.1
        // but not at 0.3.
        foreach ((bool pressAfterRelease, float gap, bool jumps) in new[] { (true, 0.05f, true), (true, 0.3f, false), (false, 0.1f, true), (false, 0.3f, false) })
        {
            e_playerController controller = FirstScheme();
            if (pressAfterRelease)
            {
                controller.ButtonRightDown();
                controller.ButtonRightUp();
                EngineHost.Run(gap);
                controller.ButtonLeftDown();
            }
            else
            {
                controller.ButtonLeftDown();
                controller.ButtonRightDown();
                EngineHost.Run(gap);
                controller.ButtonLeftUp();
            }
            EngineHost.Run(0.05f);
            Assert.Equal(jumps, controller.GetComponent<Rigidbody2D>().velocity.y > 0f);
        }
    }

    [Fact]
    public void CleanerClearsTheMessengerWhenItsSceneUnloads()
    {
        int heard = 0;
        Play.Load(() => { });
        // The second Load unloads the first scene, whose MessengerCleaner clears this listener, so
        // the broadcast reaches nobody.
        Messenger.AddListener(Message.OnGameEnded, () => heard++);
        Play.Load(() => { });
        Messenger.Broadcast(Message.OnGameEnded);
        Assert.Equal(0, heard);
    }

    [Fact]
    public void RotateSpinsWhilePausedAndTestBodyRisesAfterItsStay()
    {
        Rotate rotate = null;
        Rigidbody2D body = null;
        Play.Load(() =>
        {
            rotate = Play.Add<Rotate>();
            body = Play.Add<e_test>().gameObject.AddComponent<Rigidbody2D>();
        });
        Time.timeScale = 0f;
        EngineHost.Run(1f);
        Vector3 turned = rotate.transform.rotation * Vector3.right;
        // The angle of the rotated right vector is -50 degrees after one second at time scale 0,
        // so Rotate keeps turning while paused.
        Assert.Equal(-50f, Mathf.Atan2(turned.y, turned.x) * 180f / Mathf.PI, 0);

        Time.timeScale = 1f;
        // currentTime is set directly and the velocity is zeroed each row; after 0.05 seconds the
        // body rises at 3.2 only at time 2.5, and not at 1 or 3.5.
        foreach ((float time, float vy) in new[] { (1f, 0f), (2.5f, 3.2f), (3.5f, 0f) })
        {
            e_timeManagerViewModel.currentTime = time;
            body.velocity = Vector2.zero;
            EngineHost.Run(0.05f);
            Assert.Equal(vy, body.velocity.y, 3);
        }
    }

    [Fact]
    public void MathHelperRoundsHalvesDownAndTellsTheLeftSide()
    {
        // 2.5 rounds down to 2, while 2.6 and 2.4 go to the nearer integer and -2.6 gives -3.
        Assert.Equal(2, MathHelper.ClosestInt(2.5f));
        Assert.Equal(3, MathHelper.ClosestInt(2.6f));
        Assert.Equal(2, MathHelper.ClosestInt(2.4f));
        Assert.Equal(-3, MathHelper.ClosestInt(-2.6f));
        // Takes the line from the first point to the second: on the line along +x, (0.5, 1) is on
        // the left and (0.5, -1) is not, and on the line along +y, (-1, 0) is on the left.
        Assert.True(MathHelper.PointOnLeft(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 1)));
        Assert.False(MathHelper.PointOnLeft(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, -1)));
        Assert.True(MathHelper.PointOnLeft(new Vector2(0, 0), new Vector2(0, 1), new Vector2(-1, 0)));
    }
}
