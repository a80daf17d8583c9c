/*
 * Builds each scene of the game in code and hands Engine one builder per scene name. Start
 * registers the builders, loads boot and runs two frames. Each builder creates root objects with
 * Obj or Ui, adds the game's components and sets their fields directly; nothing is read from
 * files. Car is called with the same index in garage2 (models on the podium) and in each level
 * (race cars under an inactive Prefabs root), so car i has the same id, price and tuning in both.
 * Some steps depend on order: Players must create SoundPlayer and MusicPlayer before Garage2 finds
 * them by name, and a category's parts array must exist before Part writes into it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.Utility;

/// <summary>
/// Does the part of Unity's scene files: builds each scene of the game in code, with the objects,
/// components and field values that the scripts look up. Objects are named after the script fields
/// that reference them; art is left out.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The order and names are used in three places: Start registers each name as a scene,
    /// TrackSelect hands this array to SelectLevelCtrl, and Start's lambda compares names to pick
    /// the flags. Renaming level_04 or level_02_1 therefore changes which level is night or rain.
    /// </summary>
    public static readonly string[] Levels = { "level_01_4", "level_02_1", "level_03_1", "level_04" };
    /// <summary>
    /// Every scene's PlayerMoney starts from this value through Money; garage, each level and
    /// garage2 all set it.
    /// </summary>
    public const int StartMoney = 1500;
    /// <summary>
    /// Garage2 and each level both build this many cars, indexed the same way. The last index, 17,
    /// is the sport car.
    /// </summary>
    const int CarCount = 18;

    /// <summary>Registers every scene and loads the boot scene, which loads firstScene.</summary>
    public static void Start(string firstScene)
    {
        // The lambda captures firstScene, so boot's AdsManager gets the name passed to Start each
        // time boot is built.
        Engine.RegisterScene("boot", () => Boot(firstScene));
        Engine.RegisterScene("garage2", Garage2);
        Engine.RegisterScene("garage", TrackSelect);
        // Each foreach iteration has its own level variable, so each lambda tests its own name:
        // level_04 is night, level_02_1 is rain, the other two are neither, and none is the
        // tutorial.
        foreach (string level in Levels) Engine.RegisterScene(level, () => Level(level == "level_04", level == "level_02_1", false));
        // The tutorial reuses the race level layout with tutorialMode set and with no night or
        // rain.
        Engine.RegisterScene("tutorial", () => Level(false, false, true));
        Engine.Start("boot");
        // Two frames run before Program reads its first command, so whatever the boot objects do
        // in their first frames has happened by the time commands start.
        Engine.Frame(Commands.FrameTime);
        Engine.Frame(Commands.FrameTime);
    }

    static void Boot(string firstScene)
    {
        // Boot holds only four root objects, each named after its component. AdsManager receives
        // firstScene through levelName, with autoLoadNextScene set.
        AdsManager ads = Add<AdsManager>(Obj("AdsManager"));
        ads.bundleVersion = "1.1";
        ads.adcolonyAppId = "app-id";
        ads.adcolonyZone = "zone-interstitial";
        ads.adcolonyZoneV4VC = "zone-rewarded";
        ads.delayBetweenAds = 60f;
        ads.autoLoadNextScene = true;
        ads.levelName = firstScene;
        Add<Localizator>(Obj("Localizator"));
        Add<Patches>(Obj("Patches")).versionCode = 7;
        Add<Social2>(Obj("Social2"));
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = null, float x = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        // worldPositionStays is false, so x and z are relative to the parent. With a null parent
        // they are world coordinates.
        go.transform.SetParent(parent, false);
        // y is always 0, so everything lies on its parent's ground plane. For example, wheel 1 of
        // a car sits at (0.9, 0, 1.3) from the car.
        go.transform.localPosition = new Vector3(x, 0f, z);
        // Activity is set last. An inactive parent such as Prefabs also keeps its active children
        // out of the scene.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the new component, so its fields can be set in the same expression.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Ui objects get a RectTransform and no position, unlike Obj. Layout stays at its defaults
        // except for the config bars' sizeDelta.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        // The Text sits on a fresh Ui object, so the returned Text's gameObject is the label
        // itself. Callers take .gameObject or .transform of it for fields of those types.
        Text t = Add<Text>(Ui(name, parent, active));
        t.text = text;
        return t;
    }

    static BoxCollider Box(GameObject go, float sx, float sz, bool trigger = false, float cz = 0f)
    {
        BoxCollider b = Add<BoxCollider>(go);
        // Every box is 2 tall and centred at local x=0 and y=0. cz shifts the box only along the
        // object's local z; the traffic triggers below use it.
        b.size = new Vector3(sx, 2f, sz);
        b.center = new Vector3(0f, 0f, cz);
        b.isTrigger = trigger;
        return b;
    }

    static void Players()
    {
        // Garage2 looks up both names with GameObject.Find. Find skips inactive objects, so both
        // must stay active and be created before that lookup.
        Add<AudioSource>(Obj("SoundPlayer"));
        Add<AudioSource>(Obj("MusicPlayer"));
    }

    static Localization Localized(Transform parent, string en, string ru)
    {
        // Builds one Text child per Lang value, named en and ru, stored in the matching fields.
        // Both start active.
        Localization l = Add<Localization>(Ui("Localization", parent));
        l.en = Label("en", l.transform, en).gameObject;
        l.ru = Label("ru", l.transform, ru).gameObject;
        return l;
    }

    static PlayerMoney Money(GameObject main, Text label)
    {
        // Goes on the scene's main object. label is null in garage2 and the levels, where no money
        // Text is passed.
        PlayerMoney money = Add<PlayerMoney>(main);
        money.playerMoney = StartMoney;
        money.moneyTxt = label;
        return money;
    }

    // ---- cars: the garage's models and, in the same order, the race prefabs ----

    static readonly Color[] Palette = { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.9f), new Color(0.95f, 0.95f, 0.95f), new Color(0.1f, 0.1f, 0.1f), new Color(1f, 0.8f, 0f) };

    static GameObject Car(int i, Transform parent, bool race, Transform[] colorBtns, GameObject[] wheelModels)
    {
        // Every car root is tagged Player and named car<i>. The same string is stored in
        // Upgrades.carId and in each CommonPart.carId.
        GameObject car = Obj("car" + i, parent, true, "Player");
        CarLocked locked = Add<CarLocked>(car);
        // Only car 0 is unlocked. The last index is sport, priced -1; every other car costs
        // 1000*(i+1), so car 4 costs 5000.
        locked.carLocked = i > 0;
        locked.sport = i == CarCount - 1;
        locked.carPrice = locked.sport ? -1 : 1000 * (i + 1);
        UnitsCount units = Add<UnitsCount>(car);
        // Even indices get 3 car-mode units and 2 tuning-mode units; odd indices get 2 and 1.
        // Garage2 builds panel children for exactly these counts.
        units.carModePanelUnits = i % 2 == 0 ? 3 : 2;
        units.tuningModePanelUnits = i % 2 == 0 ? 2 : 1;

        GameObject chassis = Obj("chassis", car.transform);
        MeshRenderer body = Add<MeshRenderer>(Obj("body", chassis.transform));
        GameObject[] wheels = new GameObject[4];
        for (int w = 0; w < 4; w++)
        {
            // w picks side and axle. Even w sits at x=-0.9 and odd w at x=0.9; w 0 and 1 sit at
            // z=1.3, and w 2 and 3 at z=-1.3.
            wheels[w] = Obj("wheel" + w, car.transform, true, null, w % 2 == 0 ? -0.9f : 0.9f, w < 2 ? 1.3f : -1.3f);
            Add<WheelAttachmentPoint>(wheels[w]).rotation = Vector3.right;
        }

        GameObject tuning = Obj("Tuning", car.transform, true, "Tuning");
        ColorSetting colors = Add<ColorSetting>(tuning);
        // Take(3 + i%3) gives 3, 4 or 5 colours: car 0 gets 3, car 1 gets 4 and car 2 gets all 5.
        // Garage2 passes six buttons, more than any car has colours.
        colors.carColors = Palette.Take(3 + i % 3).ToArray();
        colors.colorBtns = colorBtns;
        // Only the body mesh is listed here; the spoiler meshes are marked colourable through
        // OriginalPart instead.
        colors.colorableParts = new[] { body.transform };
        colors.btnOpacity = 0.8f;
        Upgrades upgrades = Add<Upgrades>(tuning);
        upgrades.carId = "car" + i;
        upgrades.veryLowSpeed = 5;
        upgrades.speedUp = 4f;
        (upgrades.minSpeed, upgrades.maxSpeed, upgrades.upgradeSpeedValue) = (25, 40, 5);
        (upgrades.minHandling, upgrades.maxHandling, upgrades.upgradeHandlingValue) = (40, 70, 10);
        (upgrades.minBraking, upgrades.maxBraking, upgrades.upgradeBrakingValue) = (30, 60, 10);

        // carPartCategoryIndex is the category's position under Tuning (0 or 1). It is not the
        // enum value, which is 3 for Spoiler and 5 for Wheels.
        CarPartCategory spoilers = Category(tuning.transform, "Spoiler", CarPartCategories.Spoiler, 0);
        // Must be allocated before Part runs, because Part stores each new part into
        // category.parts[index].
        spoilers.parts = new CommonPart[3];
        for (int p = 0; p < 3; p++)
        {
            CommonPart part = Part(spoilers, p, i);
            OriginalPart original = Add<OriginalPart>(part.gameObject);
            // Only spoilerMesh0 starts active, matching part 0, the free and unlocked one.
            original.originalPart = new[] { Add<MeshRenderer>(Obj("spoilerMesh" + p, part.transform, p == 0)).transform };
            original.colorSetting = colors;
            original.colorable = true;
        }
        CarPartCategory wheelParts = Category(tuning.transform, "Wheels", CarPartCategories.Wheels, 1);
        wheelParts.parts = new CommonPart[wheelModels.Length];
        for (int p = 0; p < wheelModels.Length; p++)
        {
            // Wheels goes on the same object as the CommonPart that Part created. The category's
            // parts entry and this Wheels component therefore share a GameObject.
            Wheels part = Add<Wheels>(Part(wheelParts, p, i).gameObject);
            // Every wheel option uses the car's four wheel objects as attachment points.
            // wheelModel is one of the models shared by all cars.
            part.attachmentPoints = wheels.Select(w => w.transform).ToArray();
            part.wheelModel = wheelModels[p];
        }

        // Garage models stop here; only race cars get PlayerCar, colliders and sound.
        if (race)
        {
            PlayerCar player = Add<PlayerCar>(car);
            player.maxPos = 4f;
            player.chassis = chassis.transform;
            player.wheels = wheels;
            // The front light point sits 2 ahead of the chassis centre on local z.
            player.attachmentPointFrontLight = Obj("attachmentPointFrontLight", chassis.transform, true, null, 0f, 2f).transform;
            // No field keeps DriverPos; only its tag marks it.
            Obj("DriverPos", chassis.transform, true, "DriverPos");
            player.stopLightsL = Obj("stopLightsL", chassis.transform, false);
            player.stopLightsR = Obj("stopLightsR", chassis.transform, false);
            player.overtakeFX = Add<AudioSource>(Obj("overtakeFX", car.transform));
            // Kinematic, so physics forces do not move the car. The 1.8 by 4 box is solid, and the
            // 7 by 6 box is a trigger around it.
            Add<Rigidbody>(car).isKinematic = true;
            Box(car, 1.8f, 4f);
            Box(car, 7f, 6f, true);
            Add<AudioSource>(car);
        }
        return car;
    }

    static CarPartCategory Category(Transform tuning, string name, CarPartCategories kind, int index)
    {
        CarPartCategory category = Add<CarPartCategory>(Obj(name, tuning));
        category.carPartCategoryName = kind;
        category.carPartCategoryIndex = index;
        return category;
    }

    // Part 0 of a category is free; the others are locked and priced.
    static CommonPart Part(CarPartCategory category, int index, int car)
    {
        // The name joins the category name and index, for example Spoiler2. tunePrice is
        // 300*index, so part 0 costs 0 and part 2 costs 600.
        CommonPart part = Add<CommonPart>(Obj(category.name + index, category.transform));
        part.carPartCategoryName = category.carPartCategoryName;
        part.carPartIndex = index;
        part.carId = "car" + car;
        part.tuneLocked = index > 0;
        part.tunePrice = 300 * index;
        category.parts[index] = part;
        return part;
    }

    /// <summary>
    /// Builds three models under the given parent. Both callers pass the inactive Prefabs, so these
    /// are never shown in the scene directly.
    /// </summary>
    static GameObject[] WheelModels(Transform prefabs) =>
        Enumerable.Range(0, 3).Select(p => Add<MeshRenderer>(Obj("wheelModel" + p, prefabs)).gameObject).ToArray();

    // ---- garage2: the menu and the garage ----

    static void Garage2()
    {
        // Runs first because the menu setup below finds MusicPlayer and SoundPlayer by name.
        Players();
        GameObject prefabs = Obj("Prefabs", null, false);
        GameObject[] wheelModels = WheelModels(prefabs.transform);
        Transform canvas = Ui("Canvas", null).transform;

        GameObject menuGui = Ui("mainMenuGui", canvas);
        Localized(menuGui.transform, "City racing", "Городские гонки");
        GameObject btnRemoveAds = Ui("btnRemoveAds", menuGui.transform);
        // Options, daily bonus and the remove-ads dialog start hidden; of the canvas children,
        // only the main menu starts active.
        GameObject optionsGui = Ui("optionsGui", canvas, false);
        Localized(optionsGui.transform, "Language: English", "Язык: русский");
        Slider musicSlider = Add<Slider>(Ui("musicSlider", optionsGui.transform));
        Slider soundSlider = Add<Slider>(Ui("soundSlider", optionsGui.transform));
        GameObject dailyBonus = Ui("dailyBonus", canvas, false);
        Label("bonus", dailyBonus.transform, "Daily bonus: 100");
        GameObject dialogRemoveAds = Ui("dialogRemoveAds", canvas, false);

        // The garage GUI starts hidden.
        GameObject garageGui = Ui("garageGui", canvas, false);
        Transform g = garageGui.transform;
        // Every panel is a child of garageGui and starts inactive unless active is passed; only
        // the config panel passes it.
        GameObject Panel(string name, bool active = false) => Ui(name, g, active);
        GameObject config = Panel("configModePanel", true);
        ConfigBar Bar(string name)
        {
            // Each bar is 200 by 20, with an Image background and three child images for the max,
            // current and next values.
            GameObject bar = Ui(name, config.transform);
            ((RectTransform)bar.transform).sizeDelta = new Vector2(200f, 20f);
            Add<Image>(bar);
            ConfigBar c = Add<ConfigBar>(bar);
            c.maxValueImg = Add<Image>(Ui("maxValueImg", bar.transform));
            c.curValueImg = Add<Image>(Ui("curValueImg", bar.transform));
            c.nxtValueImg = Add<Image>(Ui("nxtValueImg", bar.transform));
            return c;
        }
        ConfigBar accelerationBar = Bar("accelerationBar"), brakingBar = Bar("brakingBar"), handlingBar = Bar("handlingBar");
        GameObject paint = Panel("paintModePanel");
        // This one array of six buttons is handed by Car to every car's ColorSetting.
        Transform[] colorBtns = Enumerable.Range(0, 6).Select(c => Add<Image>(Ui("colorBtn" + c, paint.transform)).transform).ToArray();
        // The lock icon panel is created inline here. gui.lockIcon is later recovered as this
        // label's parent.
        Text lockPrice = Label("price", Panel("lockIcon").transform);
        Ui("priceIcon", lockPrice.transform);

        GameObject podium = Obj("podium");
        Add<MeshRenderer>(podium);
        Add<Rotate>(podium).direction = Vector3.up;
        // race is false, so these models get no PlayerCar or colliders. All eighteen are active
        // children of the podium, whose Rotate has direction up.
        GameObject[] cars = Enumerable.Range(0, CarCount).Select(i => Car(i, podium.transform, false, colorBtns, wheelModels)).ToArray();

        // MAIN1 carries the menu controllers and MAIN2, tagged MAIN, carries the garage
        // controllers; both are roots.
        GameObject main1 = Obj("MAIN1");
        GUIMenuController menuGuiCtrl = Add<GUIMenuController>(main1);
        (menuGuiCtrl.mainMenuGui, menuGuiCtrl.optionsGui, menuGuiCtrl.dailyBonus) = (menuGui, optionsGui, dailyBonus);
        (menuGuiCtrl.btnRemoveAds, menuGuiCtrl.dialogRemoveAds) = (btnRemoveAds, dialogRemoveAds);
        MenuController menu = Add<MenuController>(main1);
        menu.dailyBonus = 100;
        (menu.menuGui, menu.garageGui, menu.podium) = (menuGui, garageGui, podium);
        // Names the scene that TrackSelect builds, registered as garage in Start.
        menu.playLevel = "garage";
        menu.bundleIdentifier = "com.example.cityracing";
        menu.VkLink = "https://vk.com/example";
        // These Find calls succeed only because Players, at the top of this method, already
        // created both objects active.
        menu.music = new[] { GameObject.Find("MusicPlayer").GetComponent<AudioSource>() };
        menu.sound = new[] { GameObject.Find("SoundPlayer").GetComponent<AudioSource>() };
        (menu.musicSlider, menu.soundSlider) = (musicSlider, soundSlider);
        Add<DailyBonus>(main1);

        GameObject main2 = Obj("MAIN2", null, true, "MAIN");
        GarageController garage = Add<GarageController>(main2);
        GarageGUIController gui = Add<GarageGUIController>(main2);
        // PlayerMoney gets no label here; the garage GUI's lblMoney is a separate Text, created
        // below.
        Money(main2, null);
        // The menu and garage refer to each other: menu.garageController is set here, and
        // garage.menuController below.
        menu.garageController = garage;
        garage.cars = cars;
        (garage.prevScene, garage.nextScene) = ("garage2", "garage");
        garage.cam = Obj("camera").transform;
        // Places a root at (x, 0, z), pitched down 10 degrees and turned by yaw. For example,
        // point 3 sits at (4, 0, -4) with yaw -45.
        Transform CamPoint(int n, float x, float z, float yaw) { Transform t = Obj("camPoint" + n, null, true, null, x, z).transform; t.eulerAngles = new Vector3(10f, yaw, 0f); return t; }
        (garage.camPoint1, garage.camPoint2, garage.camPoint3, garage.camPoint4) = (CamPoint(1, 0f, -6f, 0f), CamPoint(2, 0f, -9f, 0f), CamPoint(3, 4f, -4f, -45f), CamPoint(4, 6f, 0f, -90f));
        (garage.menuGui, garage.garageGui, garage.podium, garage.menuController) = (menuGui, garageGui, podium, menu);

        (gui.carModePanel, gui.configModePanel, gui.paintModePanel) = (Panel("carModePanel"), config, paint);
        (gui.tuningModePanel, gui.buyCarPanel, gui.sportCarPanel) = (Panel("tuningModePanel"), Panel("buyCarPanel"), Panel("sportCarPanel"));
        (gui.selectCarPanel, gui.selectTunePanel) = (Panel("selectCarPanel"), Panel("selectTunePanel"));
        Transform tune = gui.selectTunePanel.transform;
        (gui.btnBuyTune, gui.lblSelectTune, gui.btnSelectTune) = (Ui("btnBuyTune", tune), Ui("lblSelectTune", tune), Ui("btnSelectTune", tune));
        (gui.leftBtn, gui.rightBtn, gui.lockIcon) = (Panel("leftBtn"), Panel("rightBtn"), lockPrice.transform.parent.gameObject);
        // Stores the label's GameObject, not the Text component.
        gui.lblMoney = Label("lblMoney", g).gameObject;
        (gui.dialogBuyCar, gui.dialogBuyTune, gui.dialogNoMoney) = (Panel("dialogBuyCar"), Panel("dialogBuyTune"), Panel("dialogNoMoney"));
        // Each upgrade dialog gets a child label named Price.
        GameObject PriceDialog(string name) { GameObject d = Panel(name); Label("Price", d.transform); return d; }
        gui.dialogUpgradeAcceleration = PriceDialog("dialogUpgradeAcceleration");
        gui.dialogUpgradeHandling = PriceDialog("dialogUpgradeHandling");
        gui.dialogUpgradeBraking = PriceDialog("dialogUpgradeBraking");
        (gui.dialogUpgradedToMax, gui.shop) = (Panel("dialogUpgradedToMax"), Panel("shop"));
        (gui.accelerationBar, gui.handlingBar, gui.brakingBar) = (accelerationBar.gameObject, handlingBar.gameObject, brakingBar.gameObject);
        // The max and buy markers sit under the config panel, next to the bars.
        Transform c2 = config.transform;
        (gui.maxAcceleration, gui.buyAcceleration) = (Ui("maxAcceleration", c2), Ui("buyAcceleration", c2));
        (gui.maxBraking, gui.buyBraking) = (Ui("maxBraking", c2), Ui("buyBraking", c2));
        (gui.maxHandling, gui.buyHandling) = (Ui("maxHandling", c2), Ui("buyHandling", c2));
        (gui.carModePanel2Unit, gui.carModePanel3Unit) = (Ui("carModePanel2Unit", gui.carModePanel.transform), Ui("carModePanel3Unit", gui.carModePanel.transform));
        (gui.tuningModePanel2Unit, gui.tuningModePanel1Unit) = (Ui("tuningModePanel2Unit", gui.tuningModePanel.transform), Ui("tuningModePanel1Unit", gui.tuningModePanel.transform));

        // isGarage is set here; Level builds its own TuningController without setting it.
        TuningController tuning = Add<TuningController>(Obj("TuningController"));
        tuning.isGarage = true;
        garage.tuningCtrl = tuning;
    }

    // ---- garage: track and mode select ----

    static void TrackSelect()
    {
        Players();
        Transform canvas = Ui("Canvas", null).transform;
        GameObject main = Obj("MAIN", null, true, "MAIN");
        SelectLevelCtrl levels = Add<SelectLevelCtrl>(main);
        SelectGuiLevelCtrl gui = Add<SelectGuiLevelCtrl>(main);
        // Four level names but three prices, for levels 2 to 4; level 1 has no price.
        levels.levels = Levels;
        (levels.level02Price, levels.level03Price, levels.level04Price) = (2000, 4000, 8000);

        gui.selectLevelGui = Ui("selectLevelGui", canvas);
        Transform t = gui.selectLevelGui.transform;
        (gui.level01, gui.level02, gui.level03, gui.level04) = (Label("level01", t), Label("level02", t), Label("level03", t), Label("level04", t));
        (gui.level02Lock, gui.level03Lock, gui.level04Lock) = (Ui("level02Lock", t), Ui("level03Lock", t), Ui("level04Lock", t));
        gui.lblMoney = Label("lblMoney", t).gameObject;
        // The mode select and loading screens start hidden.
        gui.selectModeGui = Ui("selectModeGui", canvas, false);
        Transform m = gui.selectModeGui.transform;
        (gui.scoreMode0, gui.scoreMode1, gui.scoreMode2, gui.scoreMode3) = (Label("scoreMode0", m), Label("scoreMode1", m), Label("scoreMode2", m), Label("scoreMode3", m));
        gui.loadingGui = Ui("loadingGui", canvas, false);
        // Hints sits under the hidden loading screen. All three of its Text children are named
        // hint.
        levels.hints = Add<Hints>(Ui("Hints", gui.loadingGui.transform));
        string[] hints = { "Hint: overtake close for a bonus", "Hint: drive over 80 km/h", "Hint: the oncoming lane pays more" };
        foreach (string hint in hints) Label("hint", levels.hints.transform, hint);
        (gui.dialogNoMoney, gui.dialogShop, gui.dialogBuyTrack) = (Ui("dialogNoMoney", canvas, false), Ui("dialogShop", canvas, false), Ui("dialogBuyTrack", canvas, false));
        // Added last because its label is the Text on lblMoney, which must already exist.
        Money(main, gui.lblMoney.GetComponent<Text>());
    }

    // ---- the race levels and the tutorial ----

    const float BlockLength = 100f, Lane = 2f;

    /// <summary>
    /// Builds one race scene. night, rain and tutorialMode are the only differences between the
    /// four levels and the tutorial.
    /// </summary>
    static void Level(bool night, bool rain, bool tutorialMode)
    {
        Players();
        // Prefabs is inactive, so the race cars, front lights and floating message template built
        // under it are kept out of the scene.
        GameObject prefabs = Obj("Prefabs", null, false);
        GameObject[] wheelModels = WheelModels(prefabs.transform);
        Transform canvas = Ui("Canvas", null).transform;

        GameObject main = Obj("MAIN", null, true, "MAIN");
        GameController game = Add<GameController>(main);
        GUIController gui = Add<GUIController>(main);
        InputController input = Add<InputController>(main);
        CityBuilder city = Add<CityBuilder>(main);
        Money(main, null);

        game.nightLevel = night;
        game.frontLightsPrefab = Obj("frontLights", prefabs.transform).transform;
        game.tutorialMode = tutorialMode;
        // The start point sits at x=Lane (2) and z=5, on the same side as the right spawners.
        game.startPoint = Obj("startPoint", null, true, null, Lane, 5f).transform;
        // Uses the same indices as the garage models. The empty array means race cars get no
        // colour buttons.
        game.cars = Enumerable.Range(0, CarCount).Select(i => Car(i, prefabs.transform, true, new Transform[0], wheelModels).transform).ToArray();
        game.cam1 = Add<FollowTarget>(Obj("camera1"));
        // Camera 1's offset is 7.5 up and 8 back.
        game.cam1.offset = new Vector3(0f, 7.5f, -8f);
        game.cam2 = Add<CamFixTo>(Obj("camera2"));
        game.cameras = new[] { game.cam1.transform, game.cam2.transform };
        game.tuningCtrl = Add<TuningController>(Obj("TuningController"));

        gui.canvas = canvas.gameObject;
        gui.gameGUI = Ui("gameGUI", canvas).transform;
        Transform hud = gui.gameGUI;
        gui.scoreCounter = Label("scoreCounter", hud, "0");
        gui.speedometr = Label("speedometr", hud, "0");
        gui.distancemetr = Label("distancemetr", hud, "0");
        // The bonus labels and the message start hidden; the score, speed and distance labels are
        // shown with "0".
        gui.highSpeedLabel = Label("highSpeedLabel", hud, "High speed", false).transform;
        gui.highSpeed = Label("highSpeed", hud, "", false);
        gui.opposingLaneLabel = Label("opposingLaneLabel", hud, "Opposing lane", false).transform;
        gui.opposingLane = Label("opposingLane", hud, "", false);
        gui.msg = Label("msg", hud, "", false).transform;
        gui.controlsGUI = Ui("controlsGUI", canvas).transform;
        gui.pauseGUI = Ui("pauseGUI", canvas, false).transform;
        gui.playerLoseGUI = Ui("playerLoseGUI", canvas, false).transform;
        Add<Pause>(gui.playerLoseGUI.gameObject);
        Transform lose = gui.playerLoseGUI;
        gui.restartBtn = Ui("restartBtn", lose).transform;
        gui.highscoreLabel = Label("highscoreLabel", lose, "New record!", false).transform;
        (gui.yourScores, gui.yourCash) = (Label("yourScores", lose), Label("yourCash", lose));
        (gui.totalDistance, gui.totalHighSpeed) = (Label("totalDistance", lose), Label("totalHighSpeed", lose));
        (gui.totalOpposingLane, gui.totalOvertakes) = (Label("totalOpposingLane", lose), Label("totalOvertakes", lose));
        (gui.cashDistance, gui.cashHighSpeed) = (Label("cashDistance", lose), Label("cashHighSpeed", lose));
        (gui.cashOpposingLane, gui.cashOvertakes) = (Label("cashOpposingLane", lose), Label("cashOvertakes", lose));
        gui.brokenGlass = Ui("brokenGlass", canvas, false);
        // A template under the inactive Prefabs, with Text and FloatingMessages on the same
        // object.
        GameObject message = Ui("floatingMessages", prefabs.transform);
        Add<Text>(message);
        Add<FloatingMessages>(message);
        gui.floatingMessages = message;

        Tutorial tutorial = Add<Tutorial>(Ui("tutorial", canvas));
        Transform tt = tutorial.transform;
        string[] hints = { "Hi! Let's learn to drive", "Hold the accelerator", "Now brake", "Tilt the device to steer", "Well done! The garage is waiting" };
        // Builds five hidden labels, hint0 to hint4, in the order of the array.
        tutorial.hints = hints.Select((h, i) => Label("hint" + i, tt, h, false).gameObject).ToArray();
        // The reward labels read +100, +200 and +300; for example, i=0 gives (0+1)*100.
        tutorial.rewards = Enumerable.Range(0, 3).Select(i => Label("reward" + i, tt, "+" + (i + 1) * 100, false).gameObject).ToArray();
        (tutorial.arrowLeft, tutorial.arrowRight) = (Ui("arrowLeft", tt, false), Ui("arrowRight", tt, false));
        (tutorial.btnToGarage, tutorial.background) = (Ui("btnToGarage", tt, false), Ui("background", tt, false));
        game.tutorial = tutorial.gameObject;
        input.tutorial = tutorial;

        game.scores = Add<Scores>(Obj("Scores"));

        GameObject traffic = Obj("Traffic");
        // initPos lies 50 below and 500 back along z from the origin.
        Add<TrafficSpawner>(traffic).initPos = new Vector3(0f, -50f, -500f);
        // Builds twelve traffic cars: even i drive Right and odd i drive Left.
        for (int i = 0; i < 12; i++)
        {
            RoadLine line = i % 2 == 0 ? RoadLine.Right : RoadLine.Left;
            GameObject car = Obj("trafficCar" + i, traffic.transform, true, "TrafficCar");
            // Left cars are turned 180 degrees about y, so their local z points along world -z.
            if (line == RoadLine.Left) car.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            // The Rigidbody is left non-kinematic, unlike the player car's.
            Add<Rigidbody>(car);
            Box(car, 1.8f, 4f);
            // The centre is local. A Right car (0 degrees, +3.5) and a Left car (180 degrees,
            // -3.5) both end up with the trigger 3.5 along world +z from the car.
            Box(car, 1.5f, 3f, true, line == RoadLine.Right ? 3.5f : -3.5f);
            TrafficCar tc = Add<TrafficCar>(car);
            (tc.roadLine, tc.speed, tc.color) = (line, 9f, Palette);
            tc.colorableParts = new[] { Add<MeshRenderer>(Obj("body", car.transform)).transform };
        }

        // The z offset is the length of all three blocks together: 3 * 100 = 300.
        city.offsetV3 = new Vector3(0f, 0f, 3 * BlockLength);
        city.flowDensity = 2;
        city.cityBlock = new Transform[3];
        city.physicsBlock = new Transform[3];
        for (int b = 0; b < 3; b++)
        {
            // Blocks sit at z=-100, 0 and 100 for b=0, 1 and 2.
            float z = (b - 1) * BlockLength;
            city.cityBlock[b] = Obj("cityBlock" + b, null, true, null, 0f, z).transform;
            Add<MeshRenderer>(Obj("buildings", city.cityBlock[b]));
            GameObject block = Obj("physicsBlock" + b, null, true, null, 0f, z);
            city.physicsBlock[b] = block.transform;
            // A trigger 10 wide, placed 30 into each physics block.
            Box(Obj("CityBuildCollider", block.transform, true, null, 0f, 30f), 10f, 2f, true).gameObject.AddComponent<CityBuildCollider>();
            // The barrier is tagged Obstacle, sits at x=-5 and is centred at z=50 with length 100,
            // so it spans the block from local z 0 to 100.
            Box(Obj("barrier", block.transform, true, "Obstacle", -5f, BlockLength / 2), 2f, BlockLength);
            Spawners spawners = Add<Spawners>(Obj("Spawners", block.transform));
            // The spawner sides sit at x=-2 and x=2.
            spawners.leftSide = Obj("leftSide", spawners.transform, true, null, -Lane).transform;
            spawners.rightSide = Obj("rightSide", spawners.transform, true, null, Lane).transform;
            foreach (Transform side in new[] { spawners.leftSide, spawners.rightSide })
                for (int p = 0; p < 4; p++)
                {
                    // Four points per side at local z 20, 40, 60 and 80; part alternates 0, 1, 0,
                    // 1.
                    GameObject point = Obj("spawnPoint" + p, side, true, null, 0f, 20f + 20f * p);
                    Add<SpawnPoint>(point).part = p % 2;
                    // Each spawn point's trigger box starts disabled.
                    Box(point, 1.8f, 4f, true).enabled = false;
                }
        }
        // A 20-wide trigger at the world origin, with offsetZ -15.
        Box(Obj("TrafficDestroyer"), 20f, 2f, true).gameObject.AddComponent<TrafficDestroyer>().offsetZ = -15f;

        if (rain)
        {
            // Only rain1 starts active.
            Rain r = Add<Rain>(Obj("Rain"));
            (r.rain1, r.rain2, r.rain3) = (Obj("rain1", r.transform).transform, Obj("rain2", r.transform, false).transform, Obj("rain3", r.transform, false).transform);
        }
    }
}
