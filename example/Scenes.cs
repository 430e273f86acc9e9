/*
 * Builds every scene of the game in code. Register maps each scene name to a builder method, and
 * each builder creates GameObjects, adds the game's components and sets their fields and button
 * listeners directly. Small helpers build on one another: Obj places an object, UI adds one
 * component to a new object, and Label, Btn, Tgl, Panel, Block and Trigger produce the common
 * shapes with blank sprites and clips. Within a builder, objects are linked through locals and
 * lambdas, so a listener can reach objects that were created in the same builder. Every numbered
 * level scene uses the same Level builder, so all levels share one layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code from the game's real classes with their fields set, as the scene file
/// would hold them. The art is blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Blocks are put on this layer. The player's collisionLayers and the light's RaycastLayers are
    /// both built as 1 &lt;&lt; GroundLayer, so changing this value moves all three together.
    /// </summary>
    public const int GroundLayer = 8;
    public const int PlayerLayer = 9;
    static readonly Sprite blank = new Sprite { name = "blank" };
    /// <summary>
    /// This sprite is a separate object from blank, so a touch control's released sprite can be
    /// told apart from its normal one.
    /// </summary>
    static readonly Sprite blankUp = new Sprite { name = "blank up" };

    public static void Register()
    {
        EngineHost.RegisterScene("GameLoader", GameLoader);
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("LevelPick", LevelPick);
        // Registers one name per level, from Scene1 up to totalWorlds times levelsInWorld. For
        // instance, 3 worlds of 12 levels would give Scene1 to Scene36, all built by Level.
        for (int i = 1; i <= GameData.totalWorlds * GameData.levelsInWorld; i++)
        {
            EngineHost.RegisterScene("Scene" + i, Level);
        }
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x and y are measured from the parent, or from
        // the world origin when parent is null.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T UI<T>(string name, Transform parent, float x, float y) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, float x, float y, string text)
    {
        Text t = UI<Text>(name, parent, x, y);
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, float x, float y, string label, UnityAction onClick)
    {
        Image img = UI<Image>(name, parent, x, y);
        img.sprite = blank;
        Button b = img.gameObject.AddComponent<Button>();
        // Setting b.image makes the same Image the Button's target graphic for its colour
        // transitions.
        b.image = img;
        // A null label adds no child text. The world level and unlock buttons use this and add
        // their own label later.
        if (label != null)
        {
            Label(name + "_label", b.transform, 0, 0, label);
        }
        b.onClick.AddListener(onClick);
        return b;
    }

    static Toggle Tgl(string name, Transform parent, float y, string label, UnityAction onChange)
    {
        Image img = UI<Image>(name, parent, 0, y);
        Toggle t = img.gameObject.AddComponent<Toggle>();
        t.image = img;
        // isOn is set before the listener is added, so this first value does not call onChange.
        // Only later flips call it.
        t.isOn = true;
        // The label sits 150 to the left of the toggle, as a child of it.
        Label(name + "_label", t.transform, -150, 0, label);
        // The lambda drops the new bool, so onChange reads the state from the toggle itself if it
        // needs it.
        t.onValueChanged.AddListener((on) => onChange());
        return t;
    }

    /// <summary>A panel; a hidden one waits one screen height below the view.</summary>
    static CanvasGroup Panel(string name, Transform parent, bool hidden)
    {
        Image bg = UI<Image>(name, parent, 0, hidden ? -800 : 0);
        bg.color = GameData.menuBackgroudColor;
        // The CanvasGroup is returned so callers can set interactable on the whole panel.
        return bg.gameObject.AddComponent<CanvasGroup>();
    }

    static Camera MainCamera(bool menuColours)
    {
        GameObject go = Obj("Main Camera");
        // The camera sits at z -10, looking toward the objects at z 0. The MainCamera tag is what
        // Camera.main finds.
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        if (menuColours)
        {
            // Only the menu scenes get this view model and view pair on the camera.
            go.AddComponent<e_menuCameraManagerViewModel>().View = go.AddComponent<e_menuCameraManagerView>();
        }
        return cam;
    }

    static void Fader(Transform canvas, float alpha)
    {
        Image img = UI<Image>("fader", canvas, 0, 0);
        // The fader covers the canvas in black. Menus start it clear, at alpha 0, and levels start
        // it opaque, at alpha 1.
        img.color = new Color(0, 0, 0, alpha);
        img.gameObject.AddComponent<e_fadeManagerViewModel>().img = img;
    }

    static AudioClip Clip(string name)
    {
        // Clips carry only a name and no sound data.
        return new AudioClip { name = name };
    }

    static AudioSource Sound(GameObject go, string clip)
    {
        AudioSource a = go.AddComponent<AudioSource>();
        a.clip = Clip(clip);
        return a;
    }

    static SpriteRenderer Art(GameObject go)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = blank;
        return sr;
    }

    /// <summary>A wall or floor of whole squares: a one-square box scaled by the transform.</summary>
    static SpriteRenderer Block(string name, Transform parent, float x, float y, float wide, float high, PhysicsMaterial2D material)
    {
        GameObject go = Obj(name, parent, x, y);
        go.layer = GroundLayer;
        // The box is one square, and the scale stretches it. For example, wide 29 and high 1 give
        // a floor 29 squares long and one square tall.
        go.transform.localScale = new Vector3(wide, high, 1);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(GameData.squareWidth, GameData.squareWidth);
        box.sharedMaterial = material;
        return Art(go);
    }

    static CircleCollider2D Trigger(GameObject go)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        // A radius of half a square gives a trigger one square across.
        c.radius = GameData.squareWidth / 2;
        // The sprite makes the trigger appear in Show's listing.
        Art(go);
        return c;
    }

    static void GameLoader()
    {
        MainCamera(false);
        e_gameLoaderViewModel loader = Obj("GameLoader").AddComponent<e_gameLoaderViewModel>();
        loader.sl = UI<Slider>("sl_loading", Obj("Canvas").transform, 0, 0);
        loader.nrRuns = 4;
        GameObject music = Obj("MusicManager");
        e_musicManagerViewModel musicVM = music.AddComponent<e_musicManagerViewModel>();
        musicVM.audioSource = Sound(music, "music");
        // The music source loops.
        musicVM.audioSource.loop = true;
        Obj("AdsManager").AddComponent<e_adsManagerViewModel>().adUnitId = "banner-ad-unit";
    }

    static void MainMenu()
    {
        MainCamera(true);
        Obj("MessengerCleaner").AddComponent<MessengerCleaner>();
        Obj("EscManager").AddComponent<e_mainMenuEscManagerViewModel>();
        Transform canvas = Obj("Canvas").transform;
        MenuTransitioner mt = Obj("MenuTransitioner").AddComponent<MenuTransitioner>();

        CanvasGroup main = Panel("pnl_main", canvas, false);
        CanvasGroup options = Panel("pnl_options", canvas, true);
        CanvasGroup credits = Panel("pnl_credits", canvas, true);
        // These rects are captured by the button lambdas below, so the main panel's buttons can
        // move the hidden panels in and out.
        RectTransform optionsRect = (RectTransform)options.transform;
        RectTransform creditsRect = (RectTransform)credits.transform;

        e_mainMenuPanelManagerViewModel mainVM = main.gameObject.AddComponent<e_mainMenuPanelManagerViewModel>();
        Label("txt_title", main.transform, 0, 250, "SQUARE");
        Button start = Btn("btn_start", main.transform, 0, 50, "START", mainVM.OnStartButtonPressed);
        Button openOptions = Btn("btn_options", main.transform, 0, -100, "OPTIONS", () => mt.MovePanelDTUIn(optionsRect));
        Button openCredits = Btn("btn_credits", main.transform, 0, -250, "CREDITS", () => mt.MovePanelDTUIn(creditsRect));

        e_optionsPanelManagerViewModel optionsVM = options.gameObject.AddComponent<e_optionsPanelManagerViewModel>();
        optionsVM.tgl_music = Tgl("tgl_music", options.transform, 150, "MUSIC", optionsVM.OnMusicValueChanged);
        optionsVM.tgl_sounds = Tgl("tgl_sounds", options.transform, 50, "SOUNDS", optionsVM.OnSoundValueChanged);
        optionsVM.tgl_record = Tgl("tgl_record", options.transform, -50, "RECORD", optionsVM.OnRecordValueChanged);
        // On BACK, the options are checked for saving before the panel is moved out.
        Button closeOptions = Btn("btn_closeOptions", options.transform, 0, -250, "BACK", () =>
        {
            optionsVM.OnCheckSaveNewOptions();
            mt.MovePanelUTDOut(optionsRect);
        });

        e_creditsPanelManagerViewModel creditsVM = credits.gameObject.AddComponent<e_creditsPanelManagerViewModel>();
        Label("txt_credits", credits.transform, 0, 150, "CREDITS");
        Button link = Btn("btn_link", credits.transform, 0, 0, "@SampleGameDev", creditsVM.OnLinkPressed);
        Button closeCredits = Btn("btn_closeCredits", credits.transform, 0, -250, "BACK", () => mt.MovePanelUTDOut(creditsRect));

        // mt.images collects the images of the buttons on all three panels, including the panels
        // that start hidden.
        mt.images = new[] { start.image, openOptions.image, openCredits.image, closeOptions.image, link.image, closeCredits.image };
        Fader(canvas, 0f);
    }

    static void LevelPick()
    {
        MainCamera(true);
        Obj("MessengerCleaner").AddComponent<MessengerCleaner>();
        Transform canvas = Obj("Canvas").transform;
        MenuTransitioner mt = Obj("MenuTransitioner").AddComponent<MenuTransitioner>();

        GameObject pickerObj = Obj("LevelPicker");
        e_levelPickerGuiViewModel picker = pickerObj.AddComponent<e_levelPickerGuiViewModel>();
        picker.mt = mt;
        picker.View = pickerObj.AddComponent<e_levelPickerGuiView>();
        picker.View.audioSource = pickerObj.AddComponent<AudioSource>();
        picker.View.unlockFailSound = Clip("unlock_fail");
        picker.View.unlockSuccededSound = Clip("unlock_success");
        // World "a" starts in view and world "b" starts below it. The picker holds them as its
        // active and inactive world.
        picker.activeWorld = World("a", canvas, picker, false);
        picker.inactiveWorld = World("b", canvas, picker, true);
        picker.btn_left = Btn("btn_left", canvas, -620, 0, "<", picker.OnGoLeft);
        picker.btn_right = Btn("btn_right", canvas, 620, 0, ">", picker.OnGoRight);
        picker.btn_loadLevel = Btn("btn_load", canvas, 0, -340, "PLAY", picker.OnLoadLevel);
        picker.btn_backToMainMenu = Btn("btn_back", canvas, -620, 340, "BACK", picker.OnBackToMain);

        // The square counter sits at the top right, with its text 50 to the right of the square
        // image.
        GameObject squares = Obj("squares", canvas, 560, 340);
        picker.squareVM = squares.AddComponent<e_squareGuiViewModel>();
        picker.squareVM.squareRectTransform = (RectTransform)UI<Image>("square", squares.transform, 0, 0).transform;
        picker.squareVM.text = Label("txt_squares", squares.transform, 50, 0, "");

        // The message panel starts below the view, like a hidden panel, but it is a plain Image
        // with no CanvasGroup.
        Image message = UI<Image>("pnl_message", canvas, 0, -800);
        e_messagePanelManagerViewModel messageVM = message.gameObject.AddComponent<e_messagePanelManagerViewModel>();
        messageVM.mt = mt;
        messageVM.text = Label("txt_message", message.transform, 0, 0, "");

        // The escape manager is given the picker's BACK button.
        Obj("EscManager").AddComponent<e_levelPickerEscManagerViewModel>().backToMenuBtn = picker.btn_backToMainMenu;
        mt.images = new[] { picker.btn_left.image, picker.btn_right.image, picker.btn_loadLevel.image, picker.btn_backToMainMenu.image };
        Fader(canvas, 0f);
    }

    /// <summary>
    /// A world panel: its level buttons sit in their own group, which the panel turns off while the
    /// world is locked, so the unlock button beside them stays clickable.
    /// </summary>
    static e_worldGuiViewModel World(string id, Transform canvas, e_levelPickerGuiViewModel picker, bool hidden)
    {
        GameObject panel = Panel("pnl_world_" + id, canvas, hidden).gameObject;
        e_worldGuiViewModel world = panel.AddComponent<e_worldGuiViewModel>();
        world.text = Label("txt_world_" + id, panel.transform, 0, 250, "");
        world.cg = UI<CanvasGroup>("levels_" + id, panel.transform, 0, 0);
        world.buttons = new e_worldLevelGuiViewModel[GameData.levelsInWorld];
        for (int i = 0; i < world.buttons.Length; i++)
        {
            e_worldLevelGuiViewModel level = null;
            string name = "lvl_" + id + (i + 1);
            // level is declared inside the loop, so each button's lambda captures its own
            // variable. The lambda reads that variable only when clicked, by which time it holds
            // this button's view model. The grid has 4 columns: i 5 gives column 1 and row 1, at x
            // -80 and y 50.
            Button b = Btn(name, world.cg.transform, -240 + 160 * (i % 4), 150 - 100 * (i / 4), null, () => picker.OnSelectLevel(level));
            level = b.gameObject.AddComponent<e_worldLevelGuiViewModel>();
            level.img = b.image;
            level.text = Label(name + "_label", b.transform, 0, 0, "");
            level.ol = b.gameObject.AddComponent<Outline>();
            // Every level outline starts turned off.
            level.ol.enabled = false;
            world.buttons[i] = level;
        }
        Button unlock = Btn("btn_unlock_" + id, panel.transform, 0, -250, null, picker.OnTryUnlock);
        world.btn_unlock = unlock.gameObject.AddComponent<e_unlockBtnViewModel>();
        world.btn_unlock.btn = unlock.image;
        // The unlock button gets a CanvasGroup of its own, separate from the levels group.
        world.btn_unlock.cg = unlock.gameObject.AddComponent<CanvasGroup>();
        world.btn_unlock.text = Label("btn_unlock_" + id + "_label", unlock.transform, 0, 0, "");
        return world;
    }

    /// <summary>
    /// One layout for every level: from the start, holding right reaches the coin, the dropping
    /// platform and the goal; holding left reaches the spikes.
    /// </summary>
    static void Level()
    {
        float s = GameData.squareWidth;
        // Materials are created anew on each build. The world manager receives the same objects
        // that the blocks use.
        PhysicsMaterial2D ground = new PhysicsMaterial2D { name = "ground" };
        PhysicsMaterial2D wall = new PhysicsMaterial2D { name = "wall" };
        Obj("MessengerCleaner").AddComponent<MessengerCleaner>();
        Obj("TimeManager").AddComponent<e_timeManagerViewModel>();
        Obj("RoundManager").AddComponent<e_gameRoundManagerViewModel>();
        e_gamePauserViewModel pauser = Obj("Pauser").AddComponent<e_gamePauserViewModel>();
        Obj("AdsManager").AddComponent<e_adsManagerViewModel>().adUnitId = "banner-ad-unit";

        Camera cam = MainCamera(false);
        e_cameraManagerViewModel camVM = cam.gameObject.AddComponent<e_cameraManagerViewModel>();
        camVM.sceneCamera = cam;
        camVM.View = cam.gameObject.AddComponent<e_cameraManagerView>();
        camVM.canMoveHorizontally = true;
        // The camera may move horizontally between -8 and 8.
        camVM.leftLimit = -8;
        camVM.rightLimit = 8;

        e_worldManagerViewModel worldVM = Obj("WorldManager").AddComponent<e_worldManagerViewModel>();
        worldVM.groundMaterial = ground;
        worldVM.wallMaterial = wall;
        List<SpriteRenderer> walls = new List<SpriteRenderer>();
        walls.Add(Block("floor_left", null, -3.36f, -1.76f, 29, 1, ground));
        walls.Add(Block("floor_right", null, 4.96f, -1.76f, 19, 1, ground));
        walls.Add(Block("wall_left", null, -7.84f, 0f, 1, 10, wall));
        walls.Add(Block("wall_right", null, 7.84f, 0f, 1, 10, wall));

        GameObject dropObj = Obj("DropPlatform", null, 1.6f, -1.76f);
        e_movingOnCollisionPlatformViewModel drop = dropObj.AddComponent<e_movingOnCollisionPlatformViewModel>();
        drop.platform = Block("drop_platform", dropObj.transform, 0, 0, 2, 1, ground);
        drop.rb2d = drop.platform.gameObject.AddComponent<Rigidbody2D>();
        // A kinematic body ignores gravity and forces, so only script moves it.
        drop.rb2d.isKinematic = true;
        drop.nrSquares = 3;
        drop.deltaMove = 1f;
        drop.deltaWaitActive = 0.5f;
        // The controller goes on the platform child, which holds the collider, and is linked back
        // to the view model on the parent.
        drop.platform.gameObject.AddComponent<e_movingOnCollisionPlatformController>().ViewModel = drop;

        GameObject triggerObj = Obj("PlatformTrigger", null, 3.2f, 0.64f);
        e_platformTriggerViewModel trigger = triggerObj.AddComponent<e_platformTriggerViewModel>();
        trigger.View = triggerObj.AddComponent<e_platformTriggerView>();
        trigger.View.audioSource = Sound(triggerObj, "platform_end");
        // The up-down platform is a child of the trigger object, so it is placed relative to the
        // trigger at 3.2, 0.64.
        GameObject upDownObj = Obj("UpDownPlatform", triggerObj.transform);
        e_movingUpDownPlatformViewModel upDown = upDownObj.AddComponent<e_movingUpDownPlatformViewModel>();
        upDown.nrSquares = 3;
        SpriteRenderer upDownArt = Block("updown_platform", upDownObj.transform, 0, 0, 3, 1, ground);
        // It joins the walls list, so the world manager gets it along with the fixed blocks.
        walls.Add(upDownArt);
        upDown.platform = upDownArt.GetComponent<BoxCollider2D>();
        upDown.rb2D = upDownArt.gameObject.AddComponent<Rigidbody2D>();
        upDown.rb2D.isKinematic = true;
        upDown.pathObject = Art(Obj("updown_path", upDownObj.transform));
        trigger.platforms = new[] { upDown };

        GameObject spikesObj = Obj("SpikeTrigger");
        e_spikeTriggerViewModel spikes = spikesObj.AddComponent<e_spikeTriggerViewModel>();
        spikes.waitUp = 3;
        spikes.waitDown = 1;
        spikes.spikes = new CircleCollider2D[4];
        List<SpriteRenderer> spikeArt = new List<SpriteRenderer>();
        for (int i = 0; i < spikes.spikes.Length; i++)
        {
            // Each spike sits under a holder of its own, since the trigger moves them by local position.
            GameObject spike = Obj("spike" + (i + 1), Obj("spike_holder" + (i + 1), spikesObj.transform, -3.2f - s * i, -1.44f).transform);
            spikes.spikes[i] = Trigger(spike);
            // Each spike carries a game resetter beside its trigger collider.
            spike.AddComponent<e_gameResetterViewModel>();
            spikeArt.Add(spike.GetComponent<SpriteRenderer>());
        }
        // These arrays are filled only after the up-down platform and every spike have been added.
        worldVM.regularWalls = walls.ToArray();
        worldVM.spikes = spikeArt.ToArray();

        GameObject coinSound = Obj("CoinSound");
        e_coinSoundManagerViewModel coinVM = coinSound.AddComponent<e_coinSoundManagerViewModel>();
        coinVM.audioSource = Sound(coinSound, "coin");
        GameObject coin = Obj("Coin", null, 2.4f, -1.44f);
        Trigger(coin);
        // The coin has no view model of its own. Its controller points at the shared CoinSound
        // view model, and Rotate is added alongside.
        coin.AddComponent<e_coinSoundManagerController>().ViewModel = coinVM;
        coin.AddComponent<Rotate>();

        GameObject goal = Obj("Goal", null, 4.8f, -1.44f);
        Trigger(goal);
        goal.AddComponent<e_gameEndViewModel>().audioSource = Sound(goal, "goal");

        GameObject player = Obj("Player", null, 0, -1.44f);
        player.tag = "Player";
        player.layer = PlayerLayer;
        // The player's box is one square, the same size as a block before scaling.
        player.AddComponent<BoxCollider2D>().size = new Vector2(s, s);
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        body.mass = 20;
        e_playerV2View view = player.AddComponent<e_playerV2View>();
        view.sr = Art(player);
        // sr2 is an empty array, not null.
        view.sr2 = new SpriteRenderer[0];
        view.audioSource = player.AddComponent<AudioSource>();
        view.deathAudioSource = Sound(player, "explosion");
        view.jumpSound = Clip("jump");
        view.landSound = Clip("land");
        // The explosion sound is the same clip object as the death source's clip.
        view.explosionSound = view.deathAudioSource.clip;
        e_playerV2ViewModel playerVM = player.AddComponent<e_playerV2ViewModel>();
        playerVM.View = view;
        playerVM.rb2D = body;
        playerVM.anim = player.AddComponent<Animator>();
        // The mask holds only GroundLayer, so only blocks count as collision layers for the
        // player.
        playerVM.collisionLayers = 1 << GroundLayer;
        playerVM.accelerationHorizontal = 40;
        player.AddComponent<e_playerV2Controller>().ViewModel = playerVM;
        Obj("Respawner").AddComponent<e_playerRespawnerViewModel>();

        e_dynamicLyght light = Obj("Light", null, 0, 1.6f).AddComponent<e_dynamicLyght>();
        light.lightRadius = 10;
        light.RaycastLayers = 1 << GroundLayer;
        light.lightMaterial = new Material { name = "light" };

        Transform canvas = Obj("Canvas").transform;
        MenuTransitioner mt = Obj("MenuTransitioner").AddComponent<MenuTransitioner>();
        e_guiManagerViewModel gui = Obj("GuiManager").AddComponent<e_guiManagerViewModel>();
        e_characterControllerGuiManagerViewModel controls = Obj("ControllerGui").AddComponent<e_characterControllerGuiManagerViewModel>();
        CanvasGroup controllers = UI<CanvasGroup>("pnl_controllers", canvas, 0, 0);
        // The left and right touch areas sit at x -500 and 500. Their down and up events call the
        // controller GUI's handlers.
        Touch("left", controllers.transform, -500, ButtonType.Left, controls.ButtonLeftDown, controls.ButtonLeftUp);
        Touch("right", controllers.transform, 500, ButtonType.Right, controls.ButtonRightDown, controls.ButtonRightUp);

        CanvasGroup paused = Panel("pnl_paused", canvas, true);
        // The pause panel starts non-interactable, so Click refuses its buttons until pause turns
        // the group on.
        paused.interactable = false;
        RectTransform pausedRect = (RectTransform)paused.transform;
        e_pnlGamePausedView pausedView = paused.gameObject.AddComponent<e_pnlGamePausedView>();
        pausedView.background = paused.GetComponent<Image>();
        pausedView.gamePauser = pauser;
        // Pausing switches interactable between the two groups, so only the paused panel's buttons
        // can be clicked. RESUME reverses both switches.
        Button pause = Btn("btn_pause", controllers.transform, 620, 340, "II", () =>
        {
            pauser.PauseGame();
            mt.MovePanelUTDIn(pausedRect);
            paused.interactable = true;
            controllers.interactable = false;
        });
        pausedView.btn_resume = Btn("btn_resume", paused.transform, 0, 150, "RESUME", () =>
        {
            pauser.UnpauseGame();
            mt.MovePanelDTUOut(pausedRect);
            paused.interactable = false;
            controllers.interactable = true;
        });
        pausedView.btn_retry = Btn("btn_pausedRetry", paused.transform, 0, 0, "RETRY", gui.OnRetry);
        pausedView.btn_backToMenu = Btn("btn_pausedMenu", paused.transform, 0, -150, "MENU", pausedView.OnBackToMain);

        CanvasGroup end = Panel("pnl_end", canvas, true);
        // The end panel starts non-interactable, and nothing in this builder turns it on. The gui
        // receives it as pnl_endCG below.
        end.interactable = false;
        Label("txt_end", end.transform, 0, 250, "LEVEL COMPLETE");
        Btn("btn_next", end.transform, 0, 100, "NEXT", gui.TryNextLevel);
        Btn("btn_retry", end.transform, 0, -25, "RETRY", gui.OnRetry);
        Btn("btn_skip", end.transform, 0, -150, "SKIP", gui.OnSkipToNextLevel);
        // The end panel's MENU button is kept so the escape manager can use it as its second
        // back-to-menu button.
        Button endMenu = Btn("btn_endMenu", end.transform, 0, -275, "MENU", pausedView.OnBackToMain);

        gui.mt = mt;
        gui.pnl_endCG = end;
        gui.pnl_controllersCG = controllers;
        gui.pauser = pauser;
        e_backButtonInGameManagerViewModel esc = Obj("EscManager").AddComponent<e_backButtonInGameManagerViewModel>();
        esc.btn_pause = pause;
        esc.btn_backToMenu1 = pausedView.btn_backToMenu;
        esc.btn_backToMenu2 = endMenu;
        // In levels, mt.images is empty, not null.
        mt.images = new Image[0];
        // Levels start with the fader opaque, unlike the menus, which start it clear.
        Fader(canvas, 1f);

        // Last, so the player, respawner and platforms have started before the first round begins.
        Game game = Obj("Game").AddComponent<Game>();
        game.startGameState = GameState.Platformer_InitializeRound;
        // The list of view models to initialize is empty, not null.
        game.viewModelsToInitialize = new ExtendedMonoBehavior[0];
    }

    static void Touch(string name, Transform parent, float x, ButtonType type, UnityAction down, UnityAction up)
    {
        // Touch areas sit at y -300, near the bottom of the canvas.
        Image img = UI<Image>(name, parent, x, -300);
        img.sprite = blank;
        e_playerGuiView guiView = img.gameObject.AddComponent<e_playerGuiView>();
        guiView.img = img;
        guiView.buttonType = type;
        guiView.normalSprite = blank;
        guiView.upSprite = blankUp;
        // TouchControl holds the down and up events that the Commands down and up verbs invoke.
        TouchControl touch = img.gameObject.AddComponent<TouchControl>();
        touch.down.AddListener(down);
        touch.up.AddListener(up);
    }
}
