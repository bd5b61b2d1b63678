// The example's scene: the objects and inspector values that the game's Unity scene holds,
// built on the engine stand-in. The tests start from this same scene.
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // Builds the scene on an empty engine and runs its first frame
    public static mainControls Build()
    {
        // Clears the engine's objects and coroutines and sets the frame count to 0, so each Build
        // starts from an empty scene; without it, objects from an earlier build would keep running
        // in later frames.
        Engine.Reset();
        ReInput.Initialize();

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<debugCamera>();
        cameraObject.AddComponent<force16x9>();

        GameObject main = new GameObject("Main");
        mainControls game = main.AddComponent<mainControls>();
        main.AddComponent<AudioSource>().mute = true;
        // menuMove is non-public, so reflection sets it to a second AudioSource. The muted one
        // added just before stays first, and musicManager reads GetComponents<AudioSource>()[0] as
        // the main theme.
        typeof(mainControls).GetField("menuMove", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, main.AddComponent<AudioSource>());
        main.AddComponent<assignAllToSystem>();
        main.AddComponent<initiateML>();
        main.AddComponent<goFullscreen>();
        game.mainCamera = camera;
        game.notSelectedColorUI = Color.white;

        GameObject canvas = new GameObject("Canvas");
        game.mainCanvas = canvas.AddComponent<Canvas>();
        game.menuBorder = Child(canvas, "Menu Border");
        game.titleScreenUI = Set(canvas, "titleScreenUI", "Press any button");
        game.mainMenuUI = Set(canvas, "mainMenuUI");
        game.mainMenuElements = new[] { Label(game.mainMenuUI, "Tutorial", "Tutorial"), Label(game.mainMenuUI, "Local", "Local"), Label(game.mainMenuUI, "Target Smash", "Target Smash"), Label(game.mainMenuUI, "QuitButton", "Quit") };
        // Texts and labels alternate here, and each adds one Text child in turn, so the order of
        // these lines fixes every index into this set.
        game.gameSettingsUI = Set(canvas, "gameSettingsUI", "Mode", "");
        GameObject mode = Label(game.gameSettingsUI, "ModeDisplay", "Score Target");
        Texts(game.gameSettingsUI, "Goal", "");
        GameObject goal = Label(game.gameSettingsUI, "TimeScoreDisplay", "5");
        Texts(game.gameSettingsUI, "Map", "");
        GameObject mapName = Label(game.gameSettingsUI, "MapDisplay", "Classic");
        game.gameSettingsElements = new[] { mode, goal, mapName, Label(game.gameSettingsUI, "PlayButton", "Play"), Label(game.gameSettingsUI, "BackButton", "Back") };
        // Set holds no Text itself, so GetComponentsInChildren lists its children's texts in
        // creation order: [3] and [4] become the timer displays and [5] the puck's scoreUIML.
        game.inGameUI = Set(canvas, "inGameUI", "0", "0", "", "", "", "", "", "");
        Text[] inGameTexts = game.inGameUI.GetComponentsInChildren<Text>();
        game.timerDisplayLeft = inGameTexts[3];
        game.timerDisplayRight = inGameTexts[4];
        game.playerJoinUI = Set(canvas, "playerJoinUI", "Press any button to join", "Waiting for players...");
        game.tutorialUI = Set(canvas, "tutorialUI", "Tutorial", "", "", "");
        // targetManager writes the targets hit to [0], the target count to [1], the clock to [3]
        // and the best time to [4].
        game.targetSmashUI = Set(canvas, "targetSmashUI", "0", "0", "", "00.00", "00.00");
        // Its two blank texts come before the labels added on the next line, so they are the [0]
        // and [1] that SetMedalUI fills with the best time and the medal.
        game.levelSelectTSUI = Set(canvas, "levelSelectTSUI", "", "");
        game.targetSmashSettingsElements = new[] { Label(game.levelSelectTSUI, "LevelDisplay", "Level 1"), Label(game.levelSelectTSUI, "PlayButton", "Play"), Label(game.levelSelectTSUI, "BackButton", "Back") };
        game.resultsTSUI = Set(canvas, "resultsTSUI", "");
        // Every set but titleScreenUI starts hidden, so the title screen is the only one shown on
        // the first frame.
        foreach (GameObject set in new[] { game.mainMenuUI, game.gameSettingsUI, game.inGameUI, game.playerJoinUI, game.tutorialUI, game.targetSmashUI, game.levelSelectTSUI, game.resultsTSUI })
        {
            set.SetActive(false);
        }

        game.mapManager = new GameObject("Map Manager");
        game.maps = new[]
        {
            Map(game.mapManager, "Classic", 0.5f, new Vector3(-5, 0), new Vector3(5, 0)),
            Map(game.mapManager, "Doubles", 0.4f, new Vector3(-5, 2), new Vector3(5, 2), new Vector3(-5, -2), new Vector3(5, -2)),
            Map(game.mapManager, "Tutorial", 0.5f, new Vector3(-3, 0), new Vector3(3, 0)),
        };
        // Only Classic starts active; the tutorial map is also kept in tutorialMap.
        game.maps[1].SetActive(false);
        game.maps[2].SetActive(false);
        game.tutorialMap = game.maps[2];

        game.targetSmashMaster = new GameObject("Target Smash");
        game.targetSmashMaps = new[]
        {
            Level(game.targetSmashMaster, "Level 1", 5, 8, 12, new Vector3(0, 3), new Vector3(4, -2), new Vector3(-4, -2)),
            Level(game.targetSmashMaster, "Level 2", 8, 12, 18, new Vector3(0, 4), new Vector3(6, 2), new Vector3(6, -2), new Vector3(-6, 2), new Vector3(-6, -2)),
        };
        game.targetSmashMaps[1].SetActive(false);
        // The engine runs no Awake, Start or Update on inactive objects, so the levels and their
        // targetManagers stay idle until this master is activated.
        game.targetSmashMaster.SetActive(false);

        GameObject tutorial = new GameObject("Tutorial Manager");
        tutorial.AddComponent<tutorialManager>();
        Child(tutorial, "Goals").SetActive(false);

        GameObject music = new GameObject("Music Manager");
        music.AddComponent<musicManager>();
        // One AudioSource for each of musicManager's three layer names, matched by index when
        // SetMusic mutes all but one.
        for (int i = 0; i < 3; i++)
        {
            music.AddComponent<AudioSource>().mute = true;
        }

        game.playerObject = new GameObject("Pin");
        game.playerObject.transform.position = new Vector3(-3, 0);
        // Euler(0, 0, -90) is the same rotation that Map gives a spawn with negative x.
        game.playerObject.transform.rotation = Quaternion.Euler(0, 0, -90);
        game.playerObject.AddComponent<movement>();
        game.playerObject.AddComponent<Rigidbody2D>();
        game.playerObject.AddComponent<SpriteRenderer>();
        game.playerObject.AddComponent<Collider2D>();

        GameObject prefabs = new GameObject("Prefabs");
        // The prefab root is inactive, so the puck's scripts never run here. An Instantiate copy
        // takes the puck's own activeSelf, which is true, and has no parent, so copies do run.
        prefabs.SetActive(false);
        game.ballPrefab = Child(prefabs, "Puck");
        scoreGoal puck = game.ballPrefab.AddComponent<scoreGoal>();
        puck.rb = game.ballPrefab.AddComponent<Rigidbody2D>();
        puck.goalPad = game.ballPrefab.AddComponent<Collider2D>();
        puck.scoreUIML = inGameTexts[5];
        game.ballPrefab.AddComponent<ParticleSystem>();
        game.ballPrefab.AddComponent<particleMaster>().speedForTrail = 3;

        // One frame runs Awake and Start on every active component and then its first Update, so
        // the returned game is already past setup at frame 1.
        Engine.Frame();
        return game;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // Parenting through the transform is what lets GetComponentsInChildren find the child and
        // lets activeInHierarchy follow the parent.
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Label(GameObject parent, string name, string text)
    {
        GameObject label = Child(parent, name);
        label.AddComponent<Text>().text = text;
        return label;
    }

    // A UI set: its texts, in the order of the indexes that the game reads
    static GameObject Set(GameObject canvas, string name, params string[] texts)
    {
        GameObject set = Child(canvas, name);
        Texts(set, texts);
        return set;
    }

    static void Texts(GameObject set, params string[] texts)
    {
        foreach (string text in texts)
        {
            Label(set, "Text", text);
        }
    }

    static GameObject Map(GameObject parent, string name, float scale, params Vector3[] spawns)
    {
        GameObject map = Child(parent, name);
        SpawnLocations spawnLocations = map.AddComponent<SpawnLocations>();
        // maxPlayers follows the spawn count: Classic takes 2 and Doubles takes 4.
        spawnLocations.maxPlayers = spawns.Length;
        foreach (Vector3 spawn in spawns)
        {
            spawnLocations.spawnLocations.Add(spawn);
            // Spawns left of the middle face -90 and the rest face 90: (-5, 0) gets -90, (5, 0)
            // gets 90, and x = 0 would get 90.
            spawnLocations.spawnRotations.Add(new Vector3(0, 0, spawn.x < 0 ? -90 : 90));
            spawnLocations.spawnScale.Add(scale);
        }
        return map;
    }

    // A Target Smash level: the pin's spawn [0], the puck's [1], and its targets
    static GameObject Level(GameObject parent, string name, float gold, float silver, float bronze, params Vector3[] targets)
    {
        GameObject level = Child(parent, name);
        targetManager manager = level.AddComponent<targetManager>();
        manager.gold = gold;
        manager.silver = silver;
        manager.bronze = bronze;
        SpawnLocations spawnLocations = level.AddComponent<SpawnLocations>();
        // Every level gets the same two spawns whatever its targets: the pin's at (-6, -4) turned
        // -45, and the puck's at (-4, -3).
        spawnLocations.spawnLocations.AddRange(new[] { new Vector3(-6, -4), new Vector3(-4, -3) });
        spawnLocations.spawnRotations.AddRange(new[] { new Vector3(0, 0, -45), new Vector3(0, 0, 0) });
        for (int i = 0; i < targets.Length; i++)
        {
            GameObject item = Child(level, "Target " + (i + 1));
            item.transform.position = targets[i];
            item.AddComponent<target>();
            item.AddComponent<Collider2D>();
            // targetManager ends the run when as many listed targets are inactive as this list
            // holds, so each target must be added here.
            manager.targetChildList.Add(item);
        }
        return level;
    }
}
