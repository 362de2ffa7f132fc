// The game's scenes and prefabs, built in code the way the Unity editor holds them: objects named as the
// scripts look them up, with the inspector fields the scripts read.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects and wiring in code. Main calls Register before its first
/// Host.LoadScene, and the scene names given here are the ones LoadScene uses.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed by lane 0-5: the upper row at y 20, the lower at y 8, with x of -12, 0 and 12.
    /// Program.Lane splits at y 14 and x ±6, so each lane lands in its own cell.
    /// </summary>
    static readonly float[] LaneX = { -12, 0, 12, -12, 0, 12 }, LaneY = { 20, 20, 20, 8, 8, 8 };

    public static void Register()
    {
        Host.RegisterScene("GameScene", GameScene);
        Host.RegisterScene("Store", Store);
        Host.RegisterScene("Garage", Garage);
        Host.RegisterScene("Missions", Missions);
        Host.RegisterScene("Board", Board);
    }

    static GameObject Go(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting with worldPositionStays false, followed by setting localPosition, makes
        // position relative to the parent. Activation comes last, after the object is placed.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Add<Text>(Ui(name, parent, active));
        label.text = text;
        return label;
    }

    static Image Img(string name, GameObject parent, bool active = true) => Add<Image>(Ui(name, parent, active));

    /// <summary>
    /// The Image goes on first and the Button on the same object, so
    /// Btn(...).GetComponent&lt;Image&gt;() finds that Image.
    /// </summary>
    static Button Btn(string name, GameObject parent, bool active = true) => Add<Button>(Img(name, parent, active).gameObject);

    // A button wired in the editor to the handler it calls on a component (with its argument).
    static Button Btn(string name, GameObject parent, MonoBehaviour target, string handler, string argument = null, bool active = true)
    {
        var button = Btn(name, parent, active);
        var click = Add<ClickHandler>(button.gameObject);
        click.target = target;
        click.handler = handler;
        click.argument = argument;
        return button;
    }

    static Toggle Tab(string name, GameObject parent, bool on, Action wiredTo)
    {
        var toggle = Add<Toggle>(Img(name, parent).gameObject);
        // isOn is set before the listener is added, so the initial value never reaches wiredTo.
        // The listener ignores the new value and calls wiredTo on every change.
        toggle.isOn = on;
        toggle.onValueChanged.AddListener(v => wiredTo());
        return toggle;
    }

    static GameObject Sized(GameObject go, float width, float height)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject NewCanvas()
    {
        var canvas = Ui("Canvas", null);
        Add<Canvas>(canvas);
        return canvas;
    }

    // Sets the fields that the component has, by field name, as the inspector does.
    static void Wire(object target, params (string field, object value)[] parts)
    {
        foreach (var (field, value) in parts)
        {
            var f = target.GetType().GetField(field);
            if (f != null) f.SetValue(target, value);
        }
    }

    static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 scale, string layer, bool trigger)
    {
        var go = Go(name, parent, position);
        go.transform.localScale = scale;
        go.layer = LayerMask.NameToLayer(layer);
        // The collider's isTrigger decides whether the box is a trigger or a solid wall; walls
        // pass false, pickups, cargo and missiles pass true.
        Add<BoxCollider>(go).isTrigger = trigger;
        Add<MeshRenderer>(go);
        return go;
    }

    static ParticleSystem Particles(string name, GameObject parent, bool active = true) => Add<ParticleSystem>(Go(name, parent, default, active));

    // ---------------------------------------------------------------- GameScene

    static void GameScene()
    {
        var canvas = NewCanvas();
        // The menu, pause, SOS and finish controllers share one object with WindowManager, and
        // each button's ClickHandler targets one of them by reference.
        var wmGo = Ui("WindowManager", canvas);
        var wm = Add<WindowManager>(wmGo);
        var menu = Add<MainMenuButtonController>(wmGo);
        var pause = Add<PauseWindowController>(wmGo);
        var sos = Add<SOSWindowController>(wmGo);
        var finish = Add<FinishWindowController>(wmGo);

        var m = menu.mainMenu = Ui("MainMenu", canvas);
        // Each main-menu button also gets an Animator that starts disabled.
        GameObject Animated(string name, string handler)
        {
            var button = Btn(name, m, menu, handler).gameObject;
            Add<Animator>(button).enabled = false;
            return button;
        }
        menu.playButton = Animated("PlayButton", nameof(menu.handler_playButtonClick));
        menu.button1 = Animated("StoreButton", nameof(menu.handler_storeButtonClick));
        menu.button2 = Animated("GarageButton", nameof(menu.handler_garageButtonClick));
        menu.button3 = Animated("MissionsButton", nameof(menu.handler_missionsButtonClick));
        menu.button4 = Animated("BoardButton", nameof(menu.handler_boardButtonClick));
        menu.totalMoney = Label("MenuMoney", m);
        menu.totalLifes = Label("MenuLives", m);
        menu.pleaseWaitText = Label("PleaseWait", m, "Please wait", false);
        menu.getFreeMoneyButtton = Btn("FreeCoinsButton", m, menu, nameof(menu.handler_getFreeCoinsButtonClick), null, false).gameObject;

        var header = Add<GamingHeaderController>(Ui("GamingHeader", canvas));
        // The header's contents, its three bars and the pause button all start inactive.
        var h = header.container = Ui("Header", header.gameObject, false);
        header.speedLabel = Label("Coefficient", h);
        Add<Animator>(header.speedLabel.gameObject);
        header.scoreLabel = Label("Score", h);
        header.moneyLabel = Label("RunMoney", h);
        header.rocketLabel = Label("Rockets", h, "", false);
        header.rocketImage = Img("RocketIcon", h, false);
        GameObject Bar(string name, out GameObject mask, out Image icon)
        {
            var bar = Ui(name, header.gameObject, false);
            mask = Sized(Ui(name + "Mask", bar), 20, 100);
            icon = Img(name + "Icon", bar);
            return bar;
        }
        header.progressBarOne = Bar("ShieldBar", out header.progressBarOneMask, out header.progressBarOneIcon);
        header.progressBarTwo = Bar("MagnetBar", out header.progressBarTwoMask, out header.progressBarTwoIcon);
        header.progressBarThree = Bar("NitroBar", out header.progressBarThreeMask, out header.progressBarThreeIcon);
        // One button object serves as both the header's and the pause controller's pauseButton.
        header.pauseButton = pause.pauseButton = Btn("PauseButton", header.gameObject, wm, nameof(wm.handler_pauseButtonClick), null, false).gameObject;

        var avatar = Add<AvatarElement>(Ui("Avatar", canvas));
        var ac = avatar.avatarContainer = Ui("AvatarContainer", avatar.gameObject, false);
        avatar.avatarImage = Img("AvatarImage", ac);
        avatar.avatarMask = Ui("AvatarMask", ac, false);
        avatar.leftToHighScoreLabel = Label("LeftToHighScore", ac, "", false);

        var ads = Add<UnityAdsController>(Ui("UnityAds", canvas));
        ads.button = Btn("AdsButton", canvas, ads, nameof(ads.handler_showAds), null, false).gameObject;

        var pp = pause.panel = Ui("PausePanel", canvas, false);
        // The pause panel's mission fields are set by name through MissionsPanel, and its tab
        // calls pause.handlerToggle.
        MissionsPanel(pause, pp, () => pause.handlerToggle());
        pause.muteOnButton = Btn("MuteOnButton", pp, pause, nameof(pause.handler_muteOnClick), null, false).gameObject;
        pause.muteOffButton = Btn("MuteOffButton", pp, pause, nameof(pause.handler_muteOffClick)).gameObject;
        // PausePanel and FinishPanel each hold a "MenuButton". By name, "press MenuButton 2"
        // reaches the second one; by handler they differ (handler_menuButtonClick against
        // handler_returnToMenuButton), so click can single either out.
        Btn("MenuButton", pp, pause, nameof(pause.handler_menuButtonClick));
        Btn("BackButton", pp, pause, nameof(pause.handler_backButtonClick));

        var sp = sos.panel = Ui("SOSPanel", canvas, false);
        sos.totalLifestCount = Label("SOSLives", sp);
        sos.currentLifesCount = Label("SOSCost", sp);
        sos.timeRemain = Label("SOSTime", sp);
        Btn("SOSButton", sp, sos, nameof(sos.handler_sosbutton_click));
        // This copy sits in the scene, starts inactive and has no bank button. The prefab built
        // below has one.
        sos.dialogWindow = NotEnoughMoney("NoLivesDialog", canvas, "Not enough lives to go on.", false, false);

        var fp = finish.panel = Ui("FinishPanel", canvas, false);
        finish.totalLifes = Label("FinishLives", fp);
        finish.totalMoney = Label("FinishMoney", fp);
        finish.currentMoney = Label("FinishRunMoney", fp);
        finish.currentMoneyImage = Img("FinishRunMoneyIcon", fp, false);
        finish.currentScore = Label("FinishScore", fp);
        // The bonus image is also a button that calls handler_bonusImageClicked; only its Image is
        // stored on the controller.
        finish.bonusImage = Btn("BonusImage", fp, finish, nameof(finish.handler_bonusImageClicked), null, false).GetComponent<Image>();
        finish.bonustext = Label("BonusText", fp, "", false);
        finish.bonusLeftText = Label("BonusLeftText", fp, "Catch a cosmic box to win a prize", false);
        finish.tapMeText = Label("TapMe", fp, "tap the box", false);
        Btn("ReplayButton", fp, finish, nameof(finish.handler_replayButton));
        Btn("MenuButton", fp, finish, nameof(finish.handler_returnToMenuButton));

        var tutorial = Add<TutotialControler>(Ui("Tutorial", canvas, false));
        tutorial.handImage = Img("Hand", tutorial.gameObject).gameObject;
        // The tutorial text hangs on the canvas, not under the tutorial object, so it is not
        // hidden along with the tutorial.
        tutorial.doubleTapText = Label("TutorialText", canvas, "", false);
        wm.tutotialObject = tutorial.gameObject;
        wm.bgImageGO = Img("Snapshot", canvas, false).gameObject;
        wm.splashScreen = Label("SplashScreen", canvas, "TAXI CHASE loading...").gameObject;

        var managers = Add<ManagersController>(Go("ManagersController"));
        managers.tapjoyControllerPrefab = Prefab<TapjoyController>("TapjoyController");
        managers.openIABPrefab = Prefab<OpenIABEventManager>("OpenIABEventManager");
        managers.gamingCenterManager = Prefab<GamingCenterManager>("GamingCenterManager");
        managers.inAppControllerPrefab = Prefab<InAppController>("InAppController");
        managers.achievementController = Prefab<AchievementController>("AchievementController");
        // The achievements are set on the component of the object that Host.Prefab returned. Each
        // item holds an id, an action name and a numeric goal.
        managers.achievementController.GetComponent<AchievementController>().achievements = new[]
        {
            Achievement("first_ride", "play_game", 1), Achievement("coin_collector", "collect_money", 1000),
            Achievement("cargo_buster", "blow_cargo", 10), Achievement("shopper", "buy_ship", 1)
        };
        managers.notificationManager = Prefab<NotificationManager>("NotificationManager");
        var nm = managers.notificationManager.GetComponent<NotificationManager>();
        nm.notEnouthMoneyPrefab = Host.Prefab(NotEnoughMoney("NotEnoughMoneyWindow", null, "", true, true));
        // Built without a parent. The Animator must be added before CloseAnimation, because
        // CloseAnimation's Awake fetches it.
        var window = Ui("NotificationWindow", null);
        Add<Animator>(window);
        Add<CloseAnimation>(window);
        var notification = Add<NotificationWindow>(window);
        notification.descriptionText = Label("NotificationText", window);
        Btn("HideButton", window, notification, nameof(notification.handler_clickForHide));
        nm.notificationWindowPrefab = Host.Prefab(window);

        // Six AudioSources share one object and can only be told apart by which field holds each
        // one.
        var audio = Add<AudioController>(Go("AudioController"));
        audio.themeSource = Add<AudioSource>(audio.gameObject);
        audio.coinSource = Add<AudioSource>(audio.gameObject);
        audio.collectSource = Add<AudioSource>(audio.gameObject);
        audio.collideSource = Add<AudioSource>(audio.gameObject);
        audio.explosionSource = Add<AudioSource>(audio.gameObject);
        audio.policeSource = Add<AudioSource>(audio.gameObject);

        Add<RailsManager>(Go("RailsManager"));
        World();

        Add<ScoreManager>(Go("ScoreManager")).guiStyle = new GUIStyle();
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        var go = Go(name);
        Add<T>(go);
        return Host.Prefab(go);
    }

    static AchievementItem Achievement(string id, string action, float goal) => new AchievementItem { id = id, action = action, goal = goal };

    // The dialog has the buttons its code gives handlers: cancel, and the bank where it is given one.
    static GameObject NotEnoughMoney(string name, GameObject parent, string text, bool active, bool bank)
    {
        var go = Ui(name, parent, active);
        var window = Add<NotEnouthMoneyWindow>(go);
        window.descriptionLabel = Label(name + "Text", go, text);
        if (bank) Btn("BankButton", go, window, nameof(window.handler_clickBankButton));
        Btn("CancelButton", go, window, nameof(window.handler_clickCancelButton));
        return go;
    }

    /// <summary>
    /// Road in Program walks the children of the buildings and goods containers and of the cargo
    /// spawner, so objects the game spawns must end up under those.
    /// </summary>
    static void World()
    {
        var iom = Add<InfinityObjectManager>(Go("InfinityObjectManager"));
        iom.GAP = 6;
        iom.MAX_DISTANCE = 10;
        iom.buildings = Go("Buildings");
        iom.planes = Go("Planes");
        iom.goods = Go("Goods");
        iom.bgPlane = Go("Background", null, new Vector3(0, 0, 140));
        Add<MeshRenderer>(iom.bgPlane);
        // One list per building type; type 1 fills presetsArray and type 2 fills presetsArray2.
        var types = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>() };
        // In each tuple, taken has one character per lane 0-5, with '1' for a blocked lane, and
        // billboard is the lane that gets a billboard instead of a wall, or -1. For preset3,
        // "001001" with 2 puts a billboard on lane 2 and an 8-deep wall on lane 5. For preset13,
        // "000111" with 5 gives walls on lanes 3 and 4 and a billboard on lane 5.
        foreach (var (name, type, taken, depth, billboard) in new[]
        {
            ("preset1", 1, "100100", 6f, -1), ("preset2", 1, "101000", 6f, -1), ("preset3", 1, "001001", 8f, 2),
            ("preset4", 1, "100100", 6f, 0), ("preset5", 1, "101101", 8f, -1), ("preset6", 1, "000011", 6f, -1),
            ("preset7", 1, "101101", 8f, -1), ("preset8", 1, "011001", 6f, 1), ("preset9", 1, "100010", 6f, 4),
            ("preset10", 1, "001100", 6f, -1), ("preset11", 2, "101101", 8f, -1), ("preset12", 2, "101101", 8f, -1),
            ("preset13", 2, "000111", 6f, 5), ("preset14", 2, "111001", 8f, -1)
        })
        {
            types[type - 1].Add(Preset(name, type, taken, depth, billboard));
        }
        iom.presetsArray = types[0].ToArray();
        iom.presetsArray2 = types[1].ToArray();

        // A pickup is a 1.5×1.5×0.5 trigger on the "Goods" layer, with a visible child named in
        // lower case and an inactive "detonator". Its name must be a key of Program's Pickups
        // table.
        GameObject Good(string name, out GameObject body, out GameObject detonator)
        {
            var go = Box(name, null, default, new Vector3(1.5f, 1.5f, 0.5f), "Goods", true);
            body = Go(name.ToLower(), go);
            Add<MeshRenderer>(body);
            detonator = Go("detonator", go, default, false);
            return Host.Prefab(go);
        }
        GameObject b, d;
        iom.coinPrefab = Good("Coin", out b, out d);
        // Wire is used because the pickup scripts name their body field differently, and Wire
        // skips any field a script lacks.
        Wire(Add<CoinScript>(iom.coinPrefab), ("coinObject", b), ("detonator", d));
        Add<KeyScript>(iom.keyPrefab = Good("Key", out b, out d));
        Wire(Add<MagicBoxObject>(iom.magicBoxPrefab = Good("MagicBox", out b, out d)), ("magicBoxObject", b), ("detonator", d));
        Wire(Add<NitroObject>(iom.nitroPrefab = Good("Nitro", out b, out d)), ("nitroObject", b), ("detonator", d));
        Wire(Add<ShieldObject>(iom.shieldPrefab = Good("Shield", out b, out d)), ("shieldObject", b), ("detonator", d));
        Wire(Add<MagnetObject>(iom.magnetPrefab = Good("Magnet", out b, out d)), ("magnetObject", b), ("detonator", d));
        Wire(Add<DailyObject>(iom.dailyBonusPrefab = Good("DailyGood", out b, out d)), ("dailyObject", b), ("detonator", d));

        var ground = Go("Ground");
        Add<MeshFilter>(ground);
        Add<MeshRenderer>(ground);
        Add<FloorScroll>(ground);

        var spawner = Add<CargoSpawner>(iom.cargoSpawner = Go("CargoSpawner", null, new Vector3(0, 0, 100)));
        // Cargo is a child of the spawner's own object, which is where Road looks for it.
        spawner.cargoContainer = spawner.gameObject;
        spawner.cars = new[] { Cargo("cargo_truck", 4, "truck"), Cargo("cargo_tanker", 7, "tanker") };

        var camera = Go("Main Camera", null, new Vector3(0, 14, -14));
        Add<CameraScript>(camera);

        var taxiGo = Go("Taxi", null, new Vector3(0, 8, 0));
        taxiGo.layer = LayerMask.NameToLayer("Player");
        // With center z 0.9 and depth 1.6, the box spans z 0.1 to 1.7 around the taxi. Road
        // measures from those two faces.
        var taxiBox = Add<BoxCollider>(taxiGo);
        taxiBox.isTrigger = true;
        taxiBox.center = new Vector3(0, 0, 0.9f);
        taxiBox.size = new Vector3(3, 1.5f, 1.6f);
        var ship = Add<ShipCollider>(taxiGo);
        ship.damangeSteam = Go("DamageSteam", taxiGo, default, false);
        ship.shakingCamera = camera;
        ship.shipExplosion = Go("Explosion", taxiGo, default, false);
        ship.coinParticleSystem = Particles("CoinParticles", taxiGo);
        ship.magnetParticleSystem = Particles("MagnetParticles", taxiGo, false);
        ship.repairEffect = Go("RepairEffect", taxiGo, default, false);
        var taxi = Add<TaxiController>(taxiGo);
        // Lane 4, the lower middle, matches the taxi's position (0, 8) and Program.Lane.
        taxi.currentLine = 4;
        // The cars appear in the same order as the Garage's car buttons: taxi, police_taxi,
        // carrier.
        taxi.taxis = new[] { Car("taxi"), Car("police_taxi"), Car("carrier") };
        taxi.missiles = new[] { Missile("missile_syringe"), Missile("missile_ticket"), Missile("missile_5") };
        Add<SwipeDetector>(taxiGo).slotToChange = string.Empty;
        // Unity's built-in layer 2 is "Ignore Raycast", the layer Missile puts missiles on, so the
        // taxi and its missiles do not collide.
        Physics.IgnoreLayerCollision(taxiGo.layer, 2);

        // The police car starts 3 units behind the taxi, also recorded as lane 4.
        var policeGo = Go("police", null, new Vector3(0, 1.4f, -3));
        var policeBox = Add<BoxCollider>(policeGo);
        policeBox.isTrigger = true;
        policeBox.size = new Vector3(3, 1.5f, 1);
        Add<MeshRenderer>(policeGo);
        var collider = Add<PoliceCollider>(policeGo);
        collider.detonator = Go("Detonator", policeGo, default, false);
        collider.shipObject = Go("PoliceCar", policeGo);
        collider.damangeSteam = Go("DamageSteam", policeGo, default, false);
        var police = Add<PoliceController>(policeGo);
        police.currentLine = 4;
        police.jetLeft = Go("JetLeft", policeGo, default, false);
        police.jetRight = Go("JetRight", policeGo, default, false);
        police.particleLeft = Go("ParticleLeft", policeGo);
        police.particleRight = Go("ParticleRight", policeGo);
        Add<AnimatePolice>(policeGo);
        Add<BeaconScript>(policeGo).beaconController = Go("Beacon", policeGo, default, false);
    }

    // A building: wall boxes on the lanes its passability marks taken, or a billboard there.
    static GameObject Preset(string name, int type, string taken, float depth, int billboard)
    {
        var go = Go(name);
        var building = Add<InfiniteObject>(go);
        building.buildType = type;
        building.passability = new PassabilityMatrix();
        building.attachedBillboards = new List<GameObject>();
        var dot = Add<DestroyOnInvisible>(go);
        dot.isBulding = true;
        dot.gameObjects = new GameObject[0];
        string layer = name == "preset7" || name == "preset12" || name == "preset14" ? "PoliceBuildings" : "Buldings";
        for (int i = 0; i < 6; i++)
        {
            if (taken[i] != '1') continue;
            // holes is filled for billboard lanes as well as wall lanes, since both block the
            // lane.
            building.passability.holes[i] = true;
            var at = new Vector3(LaneX[i], LaneY[i], 0);
            if (i != billboard)
            {
                Box("wall", go, at, new Vector3(10, 10, depth), layer, false);
                continue;
            }
            var board = Box("billboard", go, at, new Vector3(10, 10, 1), layer, false);
            var script = Add<BillboardScript>(board);
            script.maxPicktures = 3;
            script.plane = Go("plane", board);
            Add<MeshRenderer>(script.plane);
            script.detonator = Go("detonator", board, default, false);
            building.attachedBillboards.Add(board);
        }
        return Host.Prefab(go);
    }

    static GameObject Cargo(string name, float speed, string type)
    {
        // Built with scale one; the collider is then sized to 6×4×6.
        var go = Box(name, null, default, Vector3.one, "Cargo", true);
        go.GetComponent<BoxCollider>().size = new Vector3(6, 4, 6);
        var move = Add<MoveCargoBackward>(go);
        move.speed = speed;
        move.cargoType = type;
        var missile = Add<MissleCollider>(go);
        missile.cargoObject = Go("body", go);
        Add<MeshRenderer>(missile.cargoObject);
        missile.detonator = Go("detonator", go, default, false);
        var lights = Add<HeadlightsScript>(go);
        lights.leftLight = Go("LeftLight", go, default, false);
        lights.rightLight = Go("RightLight", go, default, false);
        var shadow = Go("Shadow", go);
        // The shadow's Projector starts disabled; ShadowController sits beside it.
        Add<Projector>(shadow).enabled = false;
        Add<ShadowController>(shadow);
        Add<DestroyOnInvisible>(go).gameObjects = new GameObject[0];
        return Host.Prefab(go);
    }

    static GameObject Car(string name)
    {
        var go = Go(name);
        Add<MeshRenderer>(go);
        var car = Add<ShipInstance>(go);
        car.shildAnimated = Go("Shield", go, default, false);
        car.fireLeft = Particles("FireLeft", go);
        car.fireRight = Particles("FireRight", go);
        car.nitroFireLeft = Particles("NitroFireLeft", go, false);
        car.nitroFireRight = Particles("NitroFireRight", go, false);
        car.projector = Add<Projector>(Go("Shadow", go));
        return Host.Prefab(go);
    }

    static GameObject Missile(string name)
    {
        var go = Box(name, null, default, Vector3.one, "Ignore Raycast", true);
        Add<MissileScript>(go);
        return Host.Prefab(go);
    }

    // The missions list with its progress and the daily challenge, as the pause window and the Missions screen hold them.
    static void MissionsPanel(Component controller, GameObject parent, Action toggle)
    {
        var item = Ui("Mission", null);
        var renderer = Add<MissionItemRenderer>(item);
        renderer.titleLabel = Label("MissionTitle", item);
        renderer.amountTitleLabel = Label("MissionAmountTitle", item);
        renderer.amountLabel = Label("MissionAmount", item);
        renderer.toggle = Ui("Check", item);
        Ui("CheckMark", renderer.toggle, false);
        Wire(controller, ("title", Label("Title", parent)),
            ("toggleButtonLeft", Tab("ChallengeTab", parent, false, toggle)),
            ("missionLayoutGroup", Ui("MissionList", parent)),
            ("missionRendererPrefab", Host.Prefab(item)),
            ("progressBarMask", Sized(Ui("ProgressMask", parent), 0, 40)),
            ("progressBarText", Label("Progress", parent)),
            ("comeBackTitle", Label("ComeBack", parent, "", false)),
            ("comeBackTime", Label("ComeBackTime", parent, "", false)),
            ("starImage", Img("Star", parent, false)),
            ("allMissionDoneText", Label("AllMissionsDone", parent, "All missions done!", false)));
    }

    // ---------------------------------------------------------------- Store, Garage, Missions, Board

    static (Text money, Text lives, Text title) Labels(GameObject canvas, string prefix)
    {
        // The three labels are named prefix + "Money", "Lives" and "Title", and the caller splits
        // the tuple into its own fields.
        return (Label(prefix + "Money", canvas), Label(prefix + "Lives", canvas), Label(prefix + "Title", canvas));
    }

    static void Store()
    {
        var canvas = NewCanvas();
        var store = Add<StoreController>(Ui("Store", canvas));
        store.bgImage = Img("Background", canvas);
        Btn("MenuButton", canvas, store, nameof(store.handler_menuButtonClick));
        (store.moneyLabel, store.livesLabel, store.windowTitle) = Labels(canvas, "Store");
        // The tab starts on; because of the order in Tab, that initial value does not call
        // handler_toggleClick.
        store.leftToggleButton = Tab("StoreTab", canvas, true, () => store.handler_toggleClick());
        store.itemsLayoutGroup = Ui("StoreItems", canvas);
        store.storeItemRendererPrefab = ItemRenderer<StoreCoinsItemRenderer>("StoreCoinsItem");
        store.moneyIconReference = Resources.Load<Sprite>("coinTexture");
        store.livesIconReference = Resources.Load<Sprite>("lifeTraingle");
        store.packIconReferance = Resources.Load<Sprite>("spacebox_icon");
    }

    // A store item: its left part with title, icon and description, its right part with the cost and the buy button.
    static GameObject ItemRenderer<T>(string name) where T : MonoBehaviour
    {
        var go = Ui(name, null);
        Add<LayoutElement>(go).preferredHeight = 163;
        var left = Img("LeftBg", go);
        var right = Img("RightBg", go);
        var cost = Ui("CostPanel", right.gameObject);
        var buy = Btn("BuyButton", right.gameObject);
        T renderer = Add<T>(go);
        bool Has(string field) => typeof(T).GetField(field) != null;
        Wire(renderer, ("leftBg", left.gameObject), ("leftBgImage", left), ("rightBg", right.gameObject), ("costPanel", cost),
            ("buyButton", buy), ("buyText", Label("BuyText", buy.gameObject, "buy")),
            ("titleLabel", Label("ItemTitle", left.gameObject)),
            ("icoImage", Img("Icon", left.gameObject).gameObject),
            ("expandImage", Img("ExpandImage", left.gameObject)),
            ("expandButton", Btn("ExpandButton", left.gameObject, renderer, "handler_expandButtonClick")),
            ("pointSeparator", Img("PointSeparator", left.gameObject, false)),
            ("decriptionText", Label("Description", left.gameObject, "", false)));
        if (Has("amountLabel"))
        {
            Wire(renderer, ("amountTitleLabel", Label("AmountTitle", left.gameObject, "You have:")),
                ("amountLabel", Label("Amount", left.gameObject)), ("costLabel", Label("Cost", cost)));
        }
        if (Has("frameItem")) Wire(renderer, ("frameItem", Btn("Frame", left.gameObject, renderer, "handler_frameClicked").GetComponent<Image>()));
        return Host.Prefab(go);
    }

    static void Garage()
    {
        var canvas = NewCanvas();
        var garage = Add<GarageController>(Ui("Garage", canvas));
        garage.backgroundImage = Img("Background", canvas);
        Btn("MenuButton", canvas, garage, nameof(garage.handler_menuButtonClick));
        (garage.moneyLabel, garage.livesLabel, garage.windowTitle) = Labels(canvas, "Garage");
        garage.leftToggleButton = Tab("GarageTab", canvas, true, () => garage.handler_toggleClick());
        garage.carsContainer = Ui("Cars", canvas);
        garage.carsList = Ui("CarsList", garage.carsContainer);
        // Each car is a 700×500 button that calls handler_carRendererClick with the car's name as
        // its argument, so "click handler_carRendererClick police_taxi" picks one. Costs are 0,
        // 5000 and 15000.
        foreach (var (name, cost) in new[] { ("taxi", 0), ("police_taxi", 5000), ("carrier", 15000) })
        {
            var car = Sized(Btn(name, garage.carsList, garage, nameof(garage.handler_carRendererClick), name).gameObject, 700, 500);
            var renderer = Add<CarItemRenderer>(car);
            renderer.carName = name;
            renderer.cost = cost;
            renderer.label = Label(name + " price", car);
            renderer.buyLabel = Label(name + " buy", car, "buy");
        }
        garage.confirmWindow = Ui("ConfirmWindow", canvas, false);
        Label("ConfirmText", garage.confirmWindow, "Buy this car?");
        Btn("OkButton", garage.confirmWindow, garage, nameof(garage.handler_buyCarConfirmOk));
        Btn("CancelButton", garage.confirmWindow, garage, nameof(garage.handler_buyCarConfirmCancel));
        // The boost list starts hidden, and its rows come from the three prefabs below.
        garage.itemsLayoutGroup = Ui("BoostItems", canvas, false);
        garage.separarorPrefab = Host.Prefab(Ui("Separator", null));
        garage.storeItemRendererPrefab = ItemRenderer<StoreItemRenderer>("StoreItem");
        garage.storeItemUpgradeRendererPrefab = ItemRenderer<StoreUpgradeItemRenderer>("UpgradeItem");
        var box = garage.magicBoxWindow = Ui("CosmicBoxWindow", canvas, false);
        // The icon and the prize button both call handler_cosmicBoxClick without an argument, so
        // Program's click needs an N to choose between them.
        garage.cosmicBoxIcon = Btn("CosmicBoxIcon", box, garage, nameof(garage.handler_cosmicBoxClick)).gameObject;
        garage.tapMeAlert = Label("CosmicBoxTapMe", box, "tap the box").gameObject;
        garage.prizeValue = Label("CosmicBoxPrize", box);
        garage.getPrizeButton = Btn("GetPrizeButton", box, garage, nameof(garage.handler_cosmicBoxClick)).gameObject;
    }

    static void Missions()
    {
        var canvas = NewCanvas();
        var missions = Add<MissionsWindowController>(Ui("Missions", canvas));
        missions.bgImage = Img("Background", canvas);
        Btn("MenuButton", canvas, missions, nameof(missions.handler_menuButtonClick));
        MissionsPanel(missions, canvas, () => missions.handlerToggle());
    }

    static void Board()
    {
        var canvas = NewCanvas();
        var board = Add<BoardController>(Ui("Board", canvas));
        board.bgImage = Img("Background", canvas);
        Btn("MenuButton", canvas, board, nameof(board.handler_menuButtonClick));
        board.highScoreLabel = Label("HighScore", canvas);
    }
}

// What the notification window's close animation does: at its end the window is out of sight and
// its animation event reaches NotificationWindow.
public class CloseAnimation : MonoBehaviour
{
    void Awake()
    {
        // Host.AnimationEvent receives the Animator, its "IsShown" parameter with false, 0.5 and
        // this class's handler name. The Animator must already be on the object, which Scenes
        // ensures by adding it first.
        Host.AnimationEvent(GetComponent<Animator>(), "IsShown", false, 0.5f, "handler_animationCloseFinished");
    }

    void handler_animationCloseFinished()
    {
        // Deactivating hides the whole notification window, NotificationWindow included.
        gameObject.SetActive(false);
    }
}

// A button's On Click () as the Unity editor keeps it: the handler it calls on a component, with its
// argument; a copy of a prefab calls its own copy of the component.
public class ClickHandler : MonoBehaviour
{
    public MonoBehaviour target;
    public string handler;
    public string argument;

    void Awake()
    {
        // The lambda reads target, handler and argument when clicked, not when added, so fields
        // set after AddComponent still apply. GetMethod finds public methods only, and the handler
        // must take no parameters, or one string when argument is set. Exceptions from it arrive
        // wrapped in TargetInvocationException, which Program.Push catches.
        GetComponent<Button>().onClick.AddListener(() => target.GetType().GetMethod(handler).Invoke(target, argument == null ? null : new object[] { argument }));
    }
}
