/*
 * Builds the four scenes in code and wires the fields of their components. Register puts the
 * layout methods into the engine's build list in index order (Splash 0, Menu 1, ATMP 2, GameOver
 * 3), and the engine runs one whenever that index loads. Each layout first empties listed and then
 * creates objects through Go, which makes them roots or children and sets whether they are active.
 * Shown also records an object so that Show can print which of them are active. The car and the
 * destruction box are taken out of the scene as inactive templates for Instantiate, and the race
 * layout stores the ground collider for the jump and land commands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The four scenes of the build, laid out in code as the editor would have saved them, with blank
/// placeholders for art (sprites, clips, particles).
/// </summary>
public static partial class Game
{
    /// <summary>
    /// Set by Start before scene 0 loads, and read whenever the splash is laid out.
    /// </summary>
    static bool clearData;
    // The objects that the scripts show or hide, listed by the show command.
    static readonly List<GameObject> listed = new List<GameObject>();
    /// <summary>
    /// Assigned by the race layout and not cleared afterwards; jump and land wrap it in a
    /// Collision.
    /// </summary>
    static Collider ground;

    /// <summary>
    /// The list order gives the build indexes, so Load(0) lays out the splash and loading the name
    /// ATMP finds index 2.
    /// </summary>
    static void Register()
    {
        Engine.BuildList.Add(("Splash", LaySplash));
        Engine.BuildList.Add(("Menu", LayMenu));
        Engine.BuildList.Add(("ATMP", LayRace));
        Engine.BuildList.Add(("GameOver", LayGameOver));
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        // During layout the engine only stores the flag; after the layout it sends Awake and
        // OnEnable to active roots and their active children.
        go.SetActive(active);
        return go;
    }

    static GameObject Shown(string name, GameObject parent, bool active)
    {
        GameObject go = Go(name, parent, active);
        listed.Add(go);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    static T[] Markers<T>(string name, int count, GameObject parent) where T : Component, new()
    {
        // Creates count inactive, listed objects, each carrying one T. For example, Quality with a
        // count of 3 gives Quality0, Quality1 and Quality2.
        return Enumerable.Range(0, count).Select(i => Shown(name + i, parent, false).AddComponent<T>()).ToArray();
    }

    static GameObject LoadingPanel(GameObject parent)
    {
        GameObject loading = Shown("Loading", parent, false);
        loading.AddComponent<LoadingManager>();
        return loading;
    }

    static string[] Missions()
    {
        string[] kinds = { "drift", "travel", "air time", "speed", "destruction" };
        // Gives 25 entries that cycle the five kinds, then a 26th entry at index 25 with the
        // prompt for no level chosen. For example, i = 6 gives 6 % 5 = 1, so the entry is Level 7:
        // travel.
        return Enumerable.Range(0, 25).Select(i => "Level " + (i + 1) + ": " + kinds[i % 5]).Append("Choose a level first").ToArray();
    }

    static void LaySplash()
    {
        // Cleared at the start of every layout, so Show names only the objects of the scene just
        // built.
        listed.Clear();
        Add<Splash>("Splash").ClearData = clearData;
        Add<LoadingManager>("Loading");
    }

    static void LayMenu()
    {
        listed.Clear();
        GameObject camera = Go("Main Camera");
        // The tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<BloomOptimized>();
        camera.AddComponent<Antialiasing>();

        GameObject canvas = Go("Canvas");
        MainMenu menu = canvas.AddComponent<MainMenu>();
        menu.garage = Shown("Garage", null, true);
        RCCCarChange garage = menu.garage.AddComponent<RCCCarChange>();
        // The garage and the menu hold the same array, and both cars start inactive until one is
        // shown.
        garage.cars = menu.Cars = new[] { Shown("Car1", menu.garage, false), Shown("Car2", menu.garage, false) };
        garage.earningText = Add<Text>("Earning", menu.garage);
        // Made with Go rather than Shown, so Show never names it.
        menu.Splash = Go("SplashImage", canvas, false);
        menu.VehicleSelection = Shown("VehicleSelection", canvas, false);
        menu.nativePlay = Shown("NativePlay", canvas, false);
        menu.LevelSelection = Shown("LevelSelection", canvas, false);
        menu.blacks = Enumerable.Range(0, 3).Select(i => Shown("Cover" + i, menu.LevelSelection, true)).ToArray();
        // Builds buttons for levels 1 to 25, each not interactable, with its bubble disabled and
        // its lock shown. Names run one ahead of the array index, so levelHolder[0] is Level1.
        menu.levelHolder = Enumerable.Range(1, 25).Select(i =>
        {
            Button button = Add<Button>("Level" + i, menu.LevelSelection);
            button.interactable = false;
            Add<BubbleFast>("Bubble", button.gameObject).enabled = false;
            Shown("Lock" + i, button.gameObject, true);
            return button;
        }).ToArray();
        menu.MissionText = Add<TypingLevels>("MissionText", menu.LevelSelection);
        // TypingLevels writes to the Text on its own object, so that Text must sit beside it.
        menu.MissionText.gameObject.AddComponent<Text>();
        menu.message = Missions();
        menu.Loading = LoadingPanel(canvas);
        menu.SkipDialog = Shown("SkipDialog", canvas, false);

        GameObject settings = menu.qualityPanel = Shown("SettingsPanel", canvas, false);
        // The quality script is placed on the canvas rather than on the settings panel, so it
        // stays active while the panel is hidden.
        qualitysetting quality = canvas.AddComponent<qualitysetting>();
        quality.settingpannel = settings;
        quality.lowimage = Shown("Low", settings, false);
        quality.mediumimage = Shown("Medium", settings, false);
        quality.highimage = Shown("High", settings, false);
        GameSettingsManager manager = settings.AddComponent<GameSettingsManager>();
        manager.qualitySettings = Markers<Image>("Quality", 3, settings);
        manager.controlImages = Markers<Image>("Control", 3, settings);
        manager.soundImage = Markers<Image>("Sound", 2, settings);
        manager.MusicImage = Markers<Image>("Music", 2, settings);
        manager.soundAudioSource = Add<AudioSource>("SoundSource", canvas);
        manager.musicAudioSource = Add<AudioSource>("MusicSource", canvas);
    }

    static void LayRace()
    {
        listed.Clear();
        Light light = Add<Light>("Directional Light");
        light.tag = "MainLight";
        light.shadows = LightShadows.Hard;
        GameObject camera = Go("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<RCCCarCamera>();
        ground = Add<Collider>("Ground");
        // Layer 8 is the one named Ground in the LayerMask list.
        ground.gameObject.layer = 8;
        Add<JumpTrigger>("Ramp").gameObject.AddComponent<Collider>();
        EffectsManager effects = Add<EffectsManager>("Effects");
        // The order sets the effect indexes: Blast 0, Sparks 1, Dust 2.
        effects.effects = new[] { "Blast", "Sparks", "Dust" }.Select(n => Add<ParticleSystem>(n, effects.gameObject).gameObject).ToArray();

        GameManager manager = Add<GameManager>("GameManager");
        AudioSource music = Add<AudioSource>("Music", manager.gameObject);
        manager.Players = new[] { CarPrefab() };
        // Built before the environments, because each environment's layout moves its spawn point.
        manager.spawnPoints = Enumerable.Range(0, 3).Select(e => Go("Spawn" + e).transform).ToArray();
        manager.enviornmentParticles = new[] { "Snowfall", "Leaves", "Sand" }.Select(n => Shown(n, null, false)).ToArray();
        foreach (GameObject particles in manager.enviornmentParticles)
            particles.AddComponent<ParticleSystem>();
        // Environment e sits 1000 units along x per index, and spawn point e sits one unit above
        // it. For example, Snow is at x 0, Green at 1000 and Desert at 2000.
        manager.Enviornments = new[] { "Snow", "Green", "Desert" }.Select((n, e) =>
        {
            GameObject enviornment = Shown(n, null, false);
            enviornment.transform.position = new Vector3(1000 * e, 0, 0);
            manager.spawnPoints[e].position = new Vector3(1000 * e, 1, 0);
            GameObject boxes = Go("Boxes", enviornment);
            for (int i = 0; i < 12; i++)
                Go("Point" + i, boxes).transform.localPosition = new Vector3(10 * i, 0, 50);
            return enviornment;
        }).ToArray();

        GameObject ui = Go("Canvas");
        manager.DrifSlider = Add<Slider>("DriftSlider", ui);
        manager.DrifSlider.maxValue = 100;
        Add<Text>("DriftCount", manager.DrifSlider.gameObject);
        GameObject box = Go("DestructionBox");
        box.AddComponent<Collider>();
        box.AddComponent<DestructionBox>();
        // The box is kept as an inactive template for Instantiate, so it does not appear in the
        // laid-out scene.
        manager.DestructionBox = Engine.Prefab(box);
        manager.gameControl = Shown("GameControl", ui, true);
        manager.timeText = Add<Text>("Timer", ui);
        // Holds Complete at index 0 and Crash at index 1.
        manager.endSprites = new[] { new Sprite { name = "Complete" }, new Sprite { name = "Crash" } };
        manager.EndSptire = Shown("EndSprite", ui, false).AddComponent<Image>();
        manager.MissionText = Add<Text>("Progress", ui);
        manager.MissionDetail = Add<Text>("MissionDetail", ui);
        manager.missionText = Add<Text>("MissionName", ui);
        manager.MissionString = Missions();
        manager.PausePanel = Shown("PausePanel", ui, false);
        manager.Loading = LoadingPanel(ui);
        manager.musicClips = new[] { new AudioClip { name = "Track1" }, new AudioClip { name = "Track2" } };
        manager.effectColor = new[] { new Color(0.9f, 0.95f, 1), new Color(0.4f, 0.3f, 0.2f), new Color(0.9f, 0.7f, 0.5f) };

        CheckQualitySettingsOnGamePlay check = Add<CheckQualitySettingsOnGamePlay>("QualityCheck");
        check.directionalLight = light;
        check.soundSource = Add<AudioSource>("Sounds").gameObject;
        check.musicSource = music.gameObject;
    }

    /// <summary>The car prefab: controller before the state pattern, so its speed is fresh when the state reads it.</summary>
    static GameObject CarPrefab()
    {
        GameObject car = Go("Car");
        car.tag = "Player";
        car.AddComponent<Rigidbody>();
        car.AddComponent<RCCCarControllerV2>();
        // RCCCarControllerV2 is added before SUVStatePattern, so its speed is updated earlier in
        // each frame's Update pass.
        car.AddComponent<RCCCarCameraConfig>().distance = 8;
        SUVStatePattern suv = car.AddComponent<SUVStatePattern>();
        // The collider sits on a child, so a hit box reaches the car through the collider's
        // parent, and Body finds it among the car's children.
        Add<Collider>("Body", car);
        suv.speedParticle = Add<ParticleSystem>("SpeedParticle", car);
        return Engine.Prefab(car);
    }

    static void LayGameOver()
    {
        listed.Clear();
        GameObject ui = Go("Canvas");
        GameOver over = ui.AddComponent<GameOver>();
        over.crash = Shown("CrashPanel", ui, false);
        over.levelComplete = Shown("LevelCompletePanel", ui, false);
        // The only GameOver panel object that starts active.
        over.nextButton = Shown("NextButton", ui, true);
        over.nextButton.AddComponent<Button>();
        over.rateNowPanel = Shown("RatePanel", ui, false);
        over.totalEarningTxt = Add<Text>("Earning", ui);
        over.timeTxt = Add<Text>("Time", ui);
        over.loading = LoadingPanel(ui);
    }
}
