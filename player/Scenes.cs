// The game's scenes, built in code as their Unity scene files would be: the objects with the names
// and tags the scripts look for, the scripts on them with their fields set, the data files as
// TextAssets and the prefabs. Art is left out: models are empty objects, clips and sprites names.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    public static void Register()
    {
        // These names are the keys Engine.LoadScene looks up. A name that is asked for but not
        // registered is logged and not loaded, and registering a name twice keeps the later
        // builder.
        Engine.RegisterScene("SplashScreen", SplashScreenScene);
        Engine.RegisterScene("MenuScreen", MenuScreen);
        Engine.RegisterScene("ExperienceScene", ExperienceScene);
        Engine.RegisterScene("GameScene", GameScene);
        Engine.RegisterScene("HospitalScene", HospitalScene);
        Engine.RegisterScene("EditorScene", EditorScene);
    }

    // The game's data folder (src/Assets), found above the running program.
    public static string FindAssets()
    {
        // Walks up from the program's folder one parent at a time, so the nearest ancestor holding
        // src/Assets wins. For example, from /x/player/bin it tries /x/player/bin/src/Assets, then
        // /x/player/src/Assets, then /x/src/Assets. The loop ends when Parent gives null at the
        // root.
        for (var dir = new DirectoryInfo(System.AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string assets = Path.Combine(dir.FullName, "src", "Assets");
            if (Directory.Exists(assets)) return assets;
        }
        // When no ancestor has the folder, this relative path is resolved against the current
        // directory by the file calls that use it.
        return "Assets";
    }

    static TextAsset Asset(string file)
    {
        // The whole file is read when the scene is built. A missing file makes File.ReadAllText
        // throw out of the builder, and so out of LoadScene, after the previous scene's objects
        // are already cleared.
        return new TextAsset(File.ReadAllText(Path.Combine(Application.dataPath, file)));
    }

    /// <summary>
    /// Sets the tag, then the parent, then the position, which is local to the parent or in world
    /// space when there is none. Activity is set last, so an object made with active false starts
    /// inactive. The engine then skips it and its children when waking objects and in its per-frame
    /// calls until it is switched on.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets its own new object with that name, so the returned component's
    /// gameObject is the fresh object.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// Each clip is named after its source. Turning playOnAwake off keeps Engine.AwakeObject from
    /// starting these sounds when the scene wakes, so they play only when a script calls them.
    /// </summary>
    static AudioSource Source(string name, GameObject parent = null)
    {
        AudioSource source = Add<AudioSource>(name, parent);
        source.clip = Clip(name);
        source.playOnAwake = false;
        return source;
    }

    /// <summary>
    /// The size is the full extent on each axis, centred on the object, so Box(go, 2, 1.5, 4.5)
    /// spans 1 either side in x and 2.25 either side in z.
    /// </summary>
    static BoxCollider Box(GameObject go, float x, float y, float z)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    // A Text that LocalizeText fills with the word of that key.
    static Text Localized(string name, GameObject parent, string key, string tag = "MenuString")
    {
        Text text = Add<Text>(name, parent);
        // Replaces the Untagged set by Obj. The game over texts pass Untagged so that they don't
        // carry the MenuString tag.
        text.gameObject.tag = tag;
        text.gameObject.AddComponent<LocalizeText>().Name = key;
        return text;
    }

    static LocalizationManager Localization()
    {
        LocalizationManager localization = Add<LocalizationManager>("LocalizationManager");
        // The order of these language tags is the order the manager is given them, Turkish first.
        localization.tags = new[] { "TR", "EN" };
        localization.languageFile = Asset("Languages.xml");
        return localization;
    }

    static Button Button(string name, GameObject parent)
    {
        Button button = Add<Button>(name, parent);
        // The button's image is a new Image on its own object, so every button made here has a
        // graphic to show.
        button.image = button.gameObject.AddComponent<Image>();
        return button;
    }

    static CanvasGroup Group(string name, GameObject parent, float alpha = 1f)
    {
        CanvasGroup group = Add<CanvasGroup>(name, parent);
        group.alpha = alpha;
        return group;
    }

    /// <summary>
    /// Builds an arithmetic series. Series(21, 1000, 1000) gives 1000, 2000, up to 21000, and a
    /// step of 0 gives a constant array, so Series(20, 120, 0) is twenty values of 120.
    /// </summary>
    static int[] Series(int length, int first, int step)
    {
        var values = new int[length];
        for (int i = 0; i < length; i++) values[i] = first + step * i;
        return values;
    }

    static void SplashScreenScene()
    {
        Obj("Main Camera", null, 0, 5, -20).AddComponent<Camera>();
        SplashScreen splash = Add<SplashScreen>("SplashScreen");
        splash.FirstImage = Add<Image>("FirstImage").gameObject;
        // The warning group starts at alpha 0, fully transparent.
        splash.StartingWarning = Group("StartingWarning", null, 0f).gameObject;
        splash.NextButton = Button("NextButton", null).gameObject;
        splash.LoadingObject = Obj("Loading");
        splash.Music = Clip("SplashMusic");
        splash.StartButtonSound = Clip("StartButton");

        GameObject ambulance = Obj("SplashAmbulance");
        MoveAmbulance move = ambulance.AddComponent<MoveAmbulance>();
        // The mover is handed its own object's transform. The three models are children of it, so
        // they move with it.
        move.Transform = ambulance.transform;
        move.Speed = 1;
        move.Ambulances = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            move.Ambulances[i] = Obj("SplashAmbulance" + i, ambulance);
            RotateWheel wheel = Add<RotateWheel>("Wheel" + i, move.Ambulances[i]);
            // Each wheel has its own Rigidbody, which the engine steps in every physics step.
            wheel.Rigidbody = wheel.gameObject.AddComponent<Rigidbody>();
        }
        splash.Ambulance = ambulance;
    }

    static void MenuScreen()
    {
        Localization();
        Obj("Achivements").AddComponent<Achivements>();

        SoundManager sound = Add<SoundManager>("SoundManager");
        sound.gameObject.AddComponent<AudioSource>().clip = Clip("MenuMusic");
        sound.MenuClick = Clip("MenuClick");
        sound.SelectionSound = Clip("Selection");
        sound.CarSelection = Clip("CarSelection");
        sound.Loading = Clip("Loading");
        sound.UpgradeButton = Clip("Upgrade");
        sound.BuySound = Clip("Buy");

        GameObject garageCar = Obj("GarageCar", null, 0, 0, 10);
        // The swing camera is aimed at the garage car's transform, 10 units ahead of the world
        // origin on z.
        Obj("Main Camera", null, 0, 10, -10).AddComponent<Camera>().gameObject.AddComponent<CameraSwing>().car = garageCar.transform;

        GameObject mainMenu = Obj("MainMenu");
        Text start = Localized("StartText", mainMenu, "Start");
        Text garage = Localized("GarageText", mainMenu, "Garage");
        Text store = Localized("StoreText", mainMenu, "Store");

        GameObject giftObject = Obj("Gift", mainMenu);
        GiftController gift = giftObject.AddComponent<GiftController>();
        gift.Inputfield = Add<InputField>("GiftCode", giftObject);
        gift.Inputfield.textComponent = Add<Text>("GiftCodeText", gift.Inputfield.gameObject);
        gift.GiftFeedBackText = Add<Text>("GiftFeedBack", giftObject);
        // The feedback text starts out as +10000 until the gift script changes it.
        gift.GiftFeedBackText.text = "+10000";
        gift.UseButton = Button("UseButton", giftObject).gameObject;

        // Settings and the store start inactive, so only the main menu is shown, the same state
        // ActivateCanvas(0) gives.
        GameObject settings = Obj("Settings", null, 0, 0, 0, "Untagged", false);
        ControlSelection control = settings.AddComponent<ControlSelection>();
        GameObject controls = Group("Controls", settings).gameObject;
        // Index 0 is tilt and index 1 is the gamepad. The two localized labels below are children
        // of these buttons in the same order.
        control.Controls = new[] { Button("TiltButton", controls), Button("GamePadButton", controls) };
        Text tilt = Localized("TiltText", control.Controls[0].gameObject, "TiltControl");
        Text pad = Localized("GamePadText", control.Controls[1].gameObject, "GamePadControl");
        // Index 0 is the menu volume slider and index 1 the effects slider.
        control.VolumeControls = new[] { Add<Slider>("MenuVolume", controls), Add<Slider>("FXVolume", controls) };
        Localized("ControlSelectionText", controls, "ControlSelection");
        Localized("LanguageSelectionText", controls, "LanguageSelection");
        Text traffic = Localized("TrafficText", controls, "TrafficCalm");
        LocalizeText trafficText = traffic.GetComponent<LocalizeText>();
        trafficText.IsTrafficText = true;
        // The traffic text starts on the calm key. The three keys are listed from calm to rude,
        // and the text's key above is the first of them.
        trafficText.TrafficSensivityLevels = new[] { "TrafficCalm", "TrafficNormal", "TrafficRude" };

        Credits credits = Add<Credits>("Credits", settings);
        credits.CreditsPanel = Obj("CreditsPanel", settings);
        credits.CreditsCanvasGroup = credits.CreditsPanel.AddComponent<CanvasGroup>();
        // The credits panel starts fully transparent.
        credits.CreditsCanvasGroup.alpha = 0f;
        credits.CreditsText = Add<Text>("CreditsText", credits.CreditsPanel);
        // The end point sits 240 units up, local to the credits panel.
        credits.CreditsTextLastPos = Obj("CreditsTextLastPos", credits.CreditsPanel, 0, 240, 0);
        // This is the group made for Controls at alpha 1, shared with the control buttons and
        // sliders under it.
        credits.ControlsCanvasGroup = controls.GetComponent<CanvasGroup>();
        credits.CreditsButton = Group("CreditsButton", settings).gameObject;
        Localized("CreditsButtonText", credits.CreditsButton, "Credits");
        credits.ApplyButton = Group("ApplyButton", settings).gameObject;
        Localized("ApplyButtonText", credits.ApplyButton, "Apply");

        GameObject storeCanvas = Obj("Store", null, 0, 0, 0, "Untagged", false);
        storeCanvas.AddComponent<StoreController>();
        storeCanvas.AddComponent<IAPManager>();
        Localized("BackText", storeCanvas, "Back");

        MenuManager menu = Add<MenuManager>("MenuManager");
        // The array index is the canvas index for ActivateCanvas: 0 main menu, 1 settings, 2
        // store.
        menu.Canvases = new[] { mainMenu, settings, storeCanvas };

        GameObject daily = Obj("DailyBonus");
        Bonus bonus = daily.AddComponent<Bonus>();
        bonus.MenuManager = menu;
        bonus.DailyBonus = daily;
        bonus.BonusPanel = Obj("BonusPanel", daily);
        // Three separate Texts, one per decimal digit of the bonus.
        bonus.Hundreds = Add<Text>("Hundreds", bonus.BonusPanel);
        bonus.Tens = Add<Text>("Tens", bonus.BonusPanel);
        bonus.Units = Add<Text>("Units", bonus.BonusPanel);
        bonus.Coin = Obj("Coin", daily);
        bonus.CoinText = Add<Text>("CoinText", bonus.Coin);

        FontResizer fonts = Add<FontResizer>("FontResizer");
        fonts.MenuTexts = new[] { start, garage, store };
        // Groups with no texts in this scene get empty arrays, not null.
        fonts.PickAmbulanceTexts = new Text[0];
        fonts.ControlTexts = new[] { tilt, pad };
        fonts.TrafficBehaviorTexts = new[] { traffic };
        fonts.InGameTexts = new Text[0];
    }

    static void ExperienceScene()
    {
        Localization();
        Obj("Achivements").AddComponent<Achivements>();
        Obj("Main Camera").AddComponent<Camera>();
        Stats stats = Add<Stats>("Stats");
        stats.ExperienceBar = Add<Slider>("ExperienceBar", stats.gameObject);
        stats.ExperienceNowText = Add<Text>("ExperienceNow", stats.gameObject);
        stats.ExperienceEndText = Add<Text>("ExperienceEnd", stats.gameObject);
        stats.CheckPointCountText = Add<Text>("CheckPointCount", stats.gameObject);
        stats.PlayCountText = Add<Text>("PlayCount", stats.gameObject);
        stats.TotalDriveTimeText = Add<Text>("TotalDriveTime", stats.gameObject);
        stats.TotalGoldText = Add<Text>("TotalGold", stats.gameObject);
        stats.LevelText = Add<Text>("LevelLabel", stats.gameObject);
        stats.LevelNumberText = Add<Text>("LevelNumber", stats.gameObject);
        // The same limits as LevelUp.LevelUpLimit in the game scene, 1000 to 21000 in steps of
        // 1000; change both together.
        stats.LevelUpLimits = Series(21, 1000, 1000);
    }

    static void GameScene()
    {
        Localization();
        Obj("Achivements").AddComponent<Achivements>();
        // One TextAsset is shared by the traffic spawner and the GameManager, so both read the
        // same pattern text.
        TextAsset patterns = Asset("Patterns.txt");

        AudioController audio = Add<AudioController>("AudioController");
        audio.CrashSound = Clip("Crash");
        audio.AccidentSound = Clip("AfterAccident");
        audio.BrakeSound = Clip("Brake");
        audio.CountDown = Clip("CountDown");
        // These sources sit on children of the audio controller and stay silent until a script
        // plays them.
        audio.CheckpointSound = Source("CheckpointSound", audio.gameObject);
        audio.LevelUpSound = Source("LevelUpSound", audio.gameObject);
        audio.Siren = Source("Siren", audio.gameObject);
        audio.AccidentSource = Source("AccidentSound", audio.gameObject);

        GameObject camera = Obj("Main Camera", null, 0, 10, -8);
        // The camera is tilted 36 degrees down about x. The Follwer offsets below are set for this
        // view.
        camera.transform.eulerAngles = new Vector3(36, 0, 0);
        Camera camera1 = camera.AddComponent<Camera>();
        // The sepia effect is attached to the game camera.
        camera.AddComponent<SepiaTone>();
        AudioSource music = camera.AddComponent<AudioSource>();
        music.clip = Clip("GamePlayMusic");
        // The follower lives on the camera object, and its Target is set to the ambulance further
        // down.
        Follwer follower = camera.AddComponent<Follwer>();
        follower.DistanceY = -10;
        follower.DistanceZ = 8;

        // The play canvas and the game over canvas.
        GameObject play = Obj("GamePlay");
        Text speed = Add<Text>("Speed", play);
        TextMesh score = Add<TextMesh>("Score", play);
        TextMesh fearlessText = Add<TextMesh>("FearlessCounter", play);
        GameObject fearless = Obj("Fearless", play);
        Button pause = Button("PauseButton", play);
        audio.SirenImage = Add<Image>("SirenButton", play);
        Animator speedometer = Add<Animator>("Speedometer", play);
        GameObject timeBarContainer = Obj("TimeBarContainer", play);
        Image circleTimer = Add<Image>("CircleTimer", timeBarContainer);
        Text circleTimerText = Add<Text>("Timer", timeBarContainer);
        Image tracker = Add<Image>("CheckpointTracker", play);
        TextMesh bonusText = Add<TextMesh>("CheckpointBonus", play);
        GameObject feedback = Obj("CheckpointFeedBack", play);
        Text checkpointText = Add<Text>("CheckpointMessage", feedback);
        GameObject timeIsUp = Obj("TimeIsUp", play);
        Text inGameLevel = Add<Text>("InGameLevel", play);
        Image levelFill = Add<Image>("LevelFill", play);

        // Game over starts inactive. UIProcesses swaps it with the play canvas: GamePlayUI shows
        // play, and GameOverCanvas shows this one.
        GameObject over = Obj("GameOver", null, 0, 0, 0, "Untagged", false);
        Localized("WatchVideoText", over, "WatchVideo", "Untagged");
        Localized("MainMenuText", over, "MainMenu", "Untagged");
        Localized("ResumeText", over, "Resume", "Untagged");

        GameObject managerObject = Obj("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        // UIProcesses must share this object with GameManager, because GameOverCanvas reaches it
        // through GetComponent<GameManager>() to set PauseTimer.
        UIProcesses ui = managerObject.AddComponent<UIProcesses>();
        ui.GamePlayCanvasObject = play;
        ui.GameOverCanvasObject = over;

        LevelUp levelUp = managerObject.AddComponent<LevelUp>();
        levelUp.LevelUPImage = Add<Image>("LevelUpSign", over);
        levelUp.ExperienceBarSlider = Add<Slider>("ExperienceBar", over);
        levelUp.LevelText = Add<Text>("Level", over);
        levelUp.ExNowText = Add<Text>("ExperienceNow", over);
        levelUp.ExNextText = Add<Text>("ExperienceNext", over);
        levelUp.ExperienceText = Add<Text>("RunExperience", over);
        levelUp.MiniCrashText = Add<Text>("MiniCrashes", over);
        levelUp.CheckpointText = Add<Text>("RunCheckpoints", over);
        levelUp.InGameText = inGameLevel;
        levelUp.LevelFillImage = levelFill;
        // Twenty-one level limits, 1000 to 21000, matching Stats.LevelUpLimits in the experience
        // scene.
        levelUp.LevelUpLimit = Series(21, 1000, 1000);
        levelUp.StarAlphas = new CanvasGroup[5];
        // Five stars named Star1 to Star5 on the game over canvas, each starting at alpha 0.1.
        for (int i = 0; i < 5; i++) levelUp.StarAlphas[i] = Group("Star" + (i + 1), over, 0.1f);

        FontResizer fonts = Add<FontResizer>("FontResizer");
        // The chained assignment leaves all four fields holding one shared empty array.
        fonts.MenuTexts = fonts.PickAmbulanceTexts = fonts.ControlTexts = fonts.TrafficBehaviorTexts = new Text[0];
        fonts.InGameTexts = new[] { speed, circleTimerText };

        // The ambulance, its three models with brake lights and wheels, and the destroyer behind it.
        GameObject ambulanceObject = Obj("Ambulance", null, 0, 0, 0, "ambulance");
        CarController car = ambulanceObject.AddComponent<CarController>();
        // The body matters for the stub physics: an overlap is reported only when at least one
        // side's own object has a Rigidbody. This lets the body-less road pieces and gates detect
        // the ambulance.
        ambulanceObject.AddComponent<Rigidbody>();
        Box(ambulanceObject, 2f, 1.5f, 4.5f);
        car.EngineSoundSource = ambulanceObject.AddComponent<AudioSource>();
        car.EngineSounds = new[] { Clip("Engine0"), Clip("Engine1"), Clip("Engine2") };
        // These arrays run in parallel: index i is model i, with its brake lights and its two
        // wheels.
        car.Ambulances = new GameObject[3];
        car.BrakeLights = new GameObject[3];
        car.LeftWheelTransforms = new Transform[3];
        car.RightWheelTransforms = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            car.Ambulances[i] = Obj("Ambulance" + i, ambulanceObject);
            // Wheels sit 0.9 either side of the centre and 1.5 back, local to each model.
            car.LeftWheelTransforms[i] = Obj("LeftWheel", car.Ambulances[i], -0.9f, 0, -1.5f).transform;
            car.RightWheelTransforms[i] = Obj("RightWheel", car.Ambulances[i], 0.9f, 0, -1.5f).transform;
            // Brake light groups are children of the ambulance itself, not of the models.
            car.BrakeLights[i] = Obj("BrakeLights" + i, ambulanceObject);
            Add<Renderer>("BrakeLightLeft", car.BrakeLights[i]);
            Add<Renderer>("BrakeLightRight", car.BrakeLights[i]);
        }
        car.BrakeLightMaterials = new Material[0];
        car.LightsObjects = new GameObject[0];
        car.SpeedText = speed;
        car.ScoreText = score;
        car.FearlessText = fearlessText;
        car.FearlessFeedBack = fearless;
        car.LastScore = Add<Text>("TotalScore", over);
        car.NormalScore = Add<Text>("RunScore", over);
        car.BonusText = Add<Text>("RunBonus", over);
        car.Camera1 = camera1;
        car.Camera2 = Obj("TopCamera", null, 0, 20, 0).AddComponent<Camera>();
        car.PauseButton = pause;
        car.SpeedometerAnimator = speedometer;
        car.AudioControllerForSiren = audio;
        // The destroyer is 12 units behind the ambulance and moves with it as a child. It has no
        // Rigidbody of its own, so it detects only objects that do have one, such as the traffic
        // cars.
        Box(Obj("Destroyer", ambulanceObject, 0, 0, -12, "Destroyer"), 12f, 2f, 1f);
        follower.Target = ambulanceObject.transform;

        // The prefab is kept out of the scene, so the frame loop and the physics skip it. The
        // lifetime script travels with each copy made from it.
        car.BrakeTrack = Engine.Prefab("BrakeTrack");
        car.BrakeTrack.AddComponent<BrakeTrackLifeTime>();

        // The road: five pieces recycled ahead, each with the checkpoint gates of the three roads.
        var roads = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            // Roads sit at z -200, -100, 0, 100 and 200 for i from 0 to 4. Each is 100 long,
            // matching RoadHeight.
            GameObject road = Obj("Road" + i, null, 0, 0, (i - 2) * 100f);
            Box(road, 10f, 2f, 100f);
            road.AddComponent<AddRoad>();
            // Each road gets its own 126-flag table. RoadPiece looks up the one on the object
            // named RoadPieces, not these.
            road.AddComponent<LaneCapacityControl>().RoadPieces = new bool[126];
            RoadActivater activater = road.AddComponent<RoadActivater>();
            activater.CheckPoints = new GameObject[3];
            // The order city, snowy, ridgeway matches the RoadActivater header, so
            // ActivateRoadType(road) uses 0, 1 or 2 in this order.
            string[] types = { "CityRoad", "SnowyRoad", "Ridgeway" };
            for (int j = 0; j < 3; j++)
            {
                GameObject gate = Obj(types[j] + "CheckPoint", road, 0, 0, 0, "CheckPoint");
                Box(gate, 10f, 2f, 1f);
                CheckPointController checkPoint = gate.AddComponent<CheckPointController>();
                checkPoint.GameManager = manager;
                checkPoint.CarController = car;
                checkPoint.Pointer = Obj("Pointer", gate);
                // All three gates start hidden until ActivateRoadType shows the one for the chosen
                // road.
                gate.SetActive(false);
                activater.CheckPoints[j] = gate;
            }
            roads.Add(road);
        }

        // The traffic, and the lane pieces that tell each car its lane (3 × row + lane, lane 0 right),
        // 42 rows from 150 behind to 96 ahead: they move ahead with the road.
        GameObject roadPieces = Obj("RoadPieces");
        // One flag per piece, 42 rows times 3 lanes. RoadPiece sets the flag at its PieceNumber
        // while a car is on it. The object must keep the exact name RoadPieces for
        // GameObject.Find.
        roadPieces.AddComponent<LaneCapacityControl>().RoadPieces = new bool[126];
        for (int i = 0; i < 126; i++)
        {
            // x = 3.6 − 3.6 × (i mod 3) puts lane 0 at 3.6, lane 1 at 0 and lane 2 at −3.6. z =
            // −150 + 6 × (i div 3) puts row 0 at −150 and row 41 at 96. For example, i = 125 is
            // row 41, lane 2, at (−3.6, 0, 96). Pieces 3.6 wide and 6 long tile with no gaps.
            GameObject piece = Obj("RoadPiece" + i, roadPieces, 3.6f - 3.6f * (i % 3), 0, -150f + 6f * (i / 3));
            Box(piece, 3.6f, 2f, 6f);
            // PieceNumber equals the loop index, so it also indexes the 126-flag table.
            piece.AddComponent<RoadPiece>().PieceNumber = i;
        }
        car.AmbulanceContainers = new List<Transform>();
        // Containers sit at x −3.6, 0 and 3.6 for i 0, 1, 2, the reverse of the lane numbering:
        // container 0 lies over lane 2.
        for (int i = 0; i < 3; i++) car.AmbulanceContainers.Add(Obj("AmbulanceContainer" + i, roadPieces, (i - 1) * 3.6f, 0, 0).transform);

        GameObject aiCar = Engine.Prefab("AICar");
        // The car tag makes RoadPiece call GetComponent<AIController>() on it, so the AIController
        // added next must stay on this object.
        aiCar.tag = "car";
        AIController ai = aiCar.AddComponent<AIController>();
        ai.EngineSound = Clip("PassingCar");
        ai.AiSignalsRef = aiCar.AddComponent<AiSignals>();
        // The left lamp is at x −1 and the right at +1. AiSignals picks the left one for a
        // positive direction.
        ai.AiSignalsRef.LeftSignal = Signal("LeftSignal", aiCar, -1f);
        ai.AiSignalsRef.RightSignal = Signal("RightSignal", aiCar, 1f);
        // The Rigidbody lets the body-less road pieces and the destroyer detect the car.
        aiCar.AddComponent<Rigidbody>();
        Box(aiCar, 2f, 1.5f, 4.5f);
        Obj("Body", aiCar).AddComponent<Renderer>();

        GameObject cars = Obj("Cars", roadPieces);
        AISpawnController spawn = cars.AddComponent<AISpawnController>();
        spawn.ArtificalIntelligences = new List<GameObject> { aiCar };
        spawn.TransformPatternText = patterns;
        spawn.AICoordinates = new List<Transform>();
        // Six spots under Cars, all starting at the local origin.
        for (int i = 0; i < 6; i++) spawn.AICoordinates.Add(Obj("Spot" + i, cars).transform);

        // The list holds only the camera's one music clip.
        manager.GamePlayMusics = new[] { music.clip };
        manager.CameraSoundSource = music;
        manager.CarController = car;
        manager.Ambulance = ambulanceObject.transform;
        manager.TransformPatternText = patterns;
        manager.Roads = roads;
        manager.Cars = new List<GameObject>();
        manager.RoadHeight = 100f;
        manager.RoadPieces = roadPieces;
        manager.CarTransforms = cars;
        // Twenty checkpoint flags, twenty add-times of 120, and forty counters of 2.
        manager.CheckList = new bool[20];
        manager.CheckpointAddTime = Series(20, 120, 0);
        manager.CheckpointCounters = Series(40, 2, 0);
        manager.TimeBar = timeBarContainer;
        // Both fields point at the same container object.
        manager.TimeBarContainer = timeBarContainer;
        manager.CircleTimer = circleTimer;
        manager.CircleTimerText = circleTimerText;
        // Index 0 is the normal sprite and index 1 the warning one.
        manager.CircleTimerSprites = new[] { new Sprite { name = "TimerNormal" }, new Sprite { name = "TimerWarning" } };
        manager.DistanceMeter = tracker.gameObject;
        manager.TimeIsUpSign = timeIsUp;
        manager.BonusText = bonusText;
        manager.CheckPointFeedBackObj = feedback;
        manager.CheckpointText = checkpointText;
        manager.CheckPointTracker = tracker;
    }

    // An indicator lamp: a renderer lit amber, hidden until it blinks.
    static GameObject Signal(string name, GameObject car, float x)
    {
        GameObject signal = Obj(name, car, x, 0, 2f, "Untagged", false);
        signal.AddComponent<Renderer>().material.SetColor("_EmissionColor", new Color(1f, 0.6f, 0f));
        return signal;
    }

    /// <summary>
    /// A smaller scene: the ambulance with extra drag between two side limits, a hidden patient, a
    /// hospital marker and a following camera.
    /// </summary>
    static void HospitalScene()
    {
        GameObject managerObject = Obj("GameManager");
        UIProcesses ui = managerObject.AddComponent<UIProcesses>();
        ui.GamePlayCanvasObject = Obj("GamePlay");
        ui.GameOverCanvasObject = Obj("GameOver", null, 0, 0, 0, "Untagged", false);

        GameObject ambulance = Obj("Ambulance", null, 0, 0, 0, "ambulance");
        CarControllerHospital car = ambulance.AddComponent<CarControllerHospital>();
        // The drag of 1 is set on this ambulance's body only.
        ambulance.AddComponent<Rigidbody>().drag = 1f;
        Box(ambulance, 2f, 1.5f, 4.5f);
        car.Patient = Obj("Patient", null, 0, 0, 0, "Untagged", false);
        car.UIProcesses = ui;
        // The limits stand at x −6 and +6, each 1000 long and centred at z 0, tagged
        // RoadLimitCheck.
        Box(Obj("RoadLimitLeft", null, -6f, 0, 0, "RoadLimitCheck"), 1f, 2f, 1000f);
        Box(Obj("RoadLimitRight", null, 6f, 0, 0, "RoadLimitCheck"), 1f, 2f, 1000f);
        // The hospital marker is 15 to the right and 200 ahead. It has no collider.
        Obj("Hospital", null, 15f, 0, 200f);

        Follwer follower = Obj("Main Camera", null, 0, 10, -8).AddComponent<Follwer>();
        follower.gameObject.AddComponent<Camera>();
        follower.Target = ambulance.transform;
        follower.DistanceY = -10;
        follower.DistanceZ = 8;
    }

    /// <summary>
    /// Four bare cars tagged car, on the 3.6 lane spacing used by the road pieces, are placed for
    /// the pattern editor, which gets the same Patterns.txt as the game.
    /// </summary>
    static void EditorScene()
    {
        Obj("Main Camera", null, 0, 40, 40).AddComponent<Camera>();
        EditorWin editor = Add<EditorWin>("EditorWin");
        editor.TextAssetT = Asset("Patterns.txt");
        Obj("Car0", null, 0f, 0, 30f, "car");
        Obj("Car1", null, -3.6f, 0, 50f, "car");
        Obj("Car2", null, 3.6f, 0, 10f, "car");
        Obj("Car3", null, 3.6f, 0, 70f, "car");
    }
}
