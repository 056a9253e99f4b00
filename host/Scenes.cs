/*
 * Builds each game's scene and prefabs in code and loads them on the engine. Load resets the
 * engine, applies the seed and data path, and has the chosen game's builder make its prefabs and
 * return the controller component. It then marks the prefab roots collected in s_prefabs as
 * prefabs, builds the shared scene objects and the system canvas, and hands the controller prefab
 * to a Game component. Every component is added through Add, which sets serialized fields from
 * name and value pairs by the exact field names the components declare. Obj makes plain scene
 * objects, Prefab makes prefab roots, and Ui makes RectTransform objects placed in screen pixels.
 */
using System;
using System.IO;
using GALRINOR;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds in code what each game's scene and prefabs hold, the same for the host and the tests,
    /// then loads it so that the project's own Game instantiates the game controller.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The names Program accepts as its first argument; each one has a case in Load's switch.
        /// </summary>
        public static readonly string[] Games = { "hyperoid", "cake", "square", "path" };

        /// <summary>
        /// Filled by Prefab while a game builds and emptied by Load after it hands the roots to the
        /// engine, so each Load starts with an empty list.
        /// </summary>
        static readonly System.Collections.Generic.List<GameObject> s_prefabs = new System.Collections.Generic.List<GameObject>();

        public static void Load(string game, string dataPath, int? seed)
        {
            // Reset comes first so that objects from an earlier Load do not remain, and the seed
            // is applied afterwards so it is not undone.
            Engine.Reset();
            if (seed.HasValue)
            {
                // Without a seed, Random keeps whatever state it has.
                UnityEngine.Random.InitState(seed.Value);
            }
            // The folder is created before any save component can look for files under
            // persistentDataPath.
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            // Set before any of the objects below are created.
            Engine.Building = true;
            GameControllerBase controller;
            Vector3 camera;
            switch (game)
            {
                // Each game also picks where its GameCamera stands; the camera is created later,
                // in Scene, at that position.
                case "hyperoid": controller = Hyperoid(); camera = new Vector3(0, 10, -20); break;
                case "cake": controller = Cake(); camera = new Vector3(0, 4, -8); break;
                case "square": controller = Square(); camera = new Vector3(0, 0, -10); break;
                case "path": controller = Path(); camera = new Vector3(0, 3, -5); break;
                default: throw new ArgumentException("unknown game: " + game);
            }
            // Marking happens only after the builder has finished, so children added to a prefab
            // root after Prefab returned are part of the marked hierarchy too.
            s_prefabs.ForEach(prefab => Engine.MakePrefab(prefab));
            s_prefabs.Clear();
            // The scene is built after the prefabs are marked, and Engine.Load runs last, once
            // every scene object exists.
            Scene(controller, camera);
            Engine.Load();
        }

        static void Scene(GameControllerBase controller, Vector3 cameraPosition)
        {
            // Objects made with Obj are never added to s_prefabs, so everything built here stays a
            // scene object.
            Add<SaveData>(Obj("SaveData"));
            Add<GameStats>(Obj("GameStats"));
            Add<HyperAudio>(Obj("Audio"));
            GameObject input = Obj("Input");
            Add<HyperInput>(input);
            // The EventSystem shares the Input object with HyperInput.
            Add<EventSystem>(input);
            GameObject uiCamera = Obj("UICamera");
            Add<Camera>(uiCamera);
            Add<UICamera>(uiCamera);
            // Only the game camera is tagged MainCamera; the UI camera stays Untagged.
            GameObject gameCamera = Obj("GameCamera", null, cameraPosition, "MainCamera");
            Add<Camera>(gameCamera);
            Add<GameCamera>(gameCamera);
            SystemCanvas();
            Add<UIControllerGame>(Obj("UIControllerGame"));
            // The controller goes into a one-element array for Game's gameControllerPrefab field,
            // which is what makes Game instantiate it.
            Add<Game>(Obj("Game"), "gameControllerPrefab", new[] { controller });
        }

        static void SystemCanvas()
        {
            // Child positions are screen pixels on the 1080 by 1920 stub screen, so x 540 is the
            // horizontal centre and y 1820 is near the top.
            GameObject canvas = Ui("SystemCanvas", null, 0, 0);
            Add<Canvas>(canvas);
            Add<GraphicRaycaster>(canvas);
            // The TMP font asset is created only so m_defaultFont is not empty; it carries only a
            // name.
            UIController ui = Add<UIController>(canvas, "m_defaultFont", new TMP_FontAsset { name = "DefaultFont" });
            GameObject mainMenu = Ui("MainMenu", canvas, 0, 0);
            Button("ButtonSettings", mainMenu, 980, 1820, 160);
            GameObject howToPlay = Ui("HowToPlay", canvas, 0, 0);
            Label("HowToPlayText", howToPlay, 540, 300, "Tap to play");
            GameObject inGame = Ui("InGameUI", canvas, 0, 0);
            Label("Points", inGame, 540, 1820, "0");
            Button("ButtonPause", inGame, 100, 1820, 160);
            GameObject pause = Menu("MenuPause", canvas);
            Button("ButtonContinue", pause, 540, 1100, 400);
            Button("ButtonRestart", pause, 540, 900, 400);
            GameObject summary = Menu("Summary", canvas);
            Label("GameSummary", summary, 540, 1300, "");
            // The pause menu and the summary each get their own ButtonRestart, so Find by name
            // returns whichever is active first in creation order.
            Button("ButtonRestart", summary, 540, 700, 400);
            Button("ButtonContinueAfterGameOver", summary, 540, 500, 400);
            GameObject settings = Menu("Settings", canvas);
            Toggle("ButtonSound", settings, 340, "sound");
            Toggle("ButtonVibration", settings, 740, "vibration");
            // This button is built with pressedByName false, so its only onClick action is this
            // listener, which swaps Settings for MainMenu on the UIController.
            Button("ButtonCloseSettings", settings, 540, 1250, 400, false).onClick.AddListener(() =>
            {
                ui.HideInternal("Settings");
                ui.ShowInternal("MainMenu");
            });
            // Lists the menus that start disabled (pause, summary, settings and in-game UI) and
            // those that start enabled (main menu and how-to-play).
            Add<SetEnabledDisabled>(canvas, "m_disable", new[] { pause, summary, settings, inGame }, "m_enable", new[] { mainMenu, howToPlay });
        }

        static GameObject Menu(string name, GameObject canvas)
        {
            GameObject menu = Ui(name, canvas, 0, 0);
            // The offset is read when the menu is built: -Screen.height is -1920 on the stub
            // screen, so a hidden menu sits one full screen below its place.
            Add<UIMove>(menu, "m_hiddenOffset", new Vector3(0, -Screen.height, 0), "m_duration", 0.25f);
            return menu;
        }

        /// <summary>A button with an Image rectangle in screen pixels, 140 high; onClick set by the caller or HyperButtonPressed.</summary>
        static Button Button(string name, GameObject parent, float x, float y, float width, bool pressedByName = true)
        {
            GameObject go = Ui(name, parent, x, y);
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, 140);
            Add<Image>(go);
            Button button = Add<Button>(go);
            HyperUIButton hyper = Add<HyperUIButton>(go);
            if (pressedByName)
            {
                // With pressedByName false the caller wires onClick itself, as the close-settings
                // button and the toggles do.
                button.onClick.AddListener(hyper.HyperButtonPressed);
            }
            return button;
        }

        static void Toggle(string name, GameObject parent, float x, string saveId)
        {
            // Both toggles sit at y 1400 and are 200 wide; only x and the save id differ.
            Button button = Button(name, parent, x, 1400, 200, false);
            GameObject[] icons = { Ui("IconOn", button.gameObject, 0, 0), Ui("IconOff", button.gameObject, 0, 0) };
            // The toggle's onClick calls ButtonToggle.Toggle, passing the save id and the IconOn
            // and IconOff children made just above.
            button.onClick.AddListener(Add<ButtonToggle>(button.gameObject, "m_saveDataId", saveId, "m_icons", icons).Toggle);
        }

        static void Label(string name, GameObject parent, float x, float y, string text)
        {
            Add<TextMeshProUGUI>(Ui(name, parent, x, y)).text = text;
        }

        static GameControllerBase Hyperoid()
        {
            // Three layer materials handed to StageBuilder as blockMaterials.
            Material[] layers = { new Material { name = "Layer0" }, new Material { name = "Layer1" }, new Material { name = "Layer2" } };
            GameObject cell = Prefab("Cell");
            Add<SpriteRenderer>(cell);
            SpriteRenderer shadow = Add<SpriteRenderer>(Prefab("Shadow"));

            GameObject stage = Prefab("Stage");
            // The top edge is the only trigger and is tagged levelEnd. The side edges at x -5 and
            // 5 match m_defaultWidth 10 below.
            GameObject[] edges =
            {
                Collider(Obj("BottomEdge", stage, Vector3.zero), false, null),
                Collider(Obj("TopEdge", stage, Vector3.zero), true, "levelEnd"),
                Collider(Obj("LeftEdge", stage, new Vector3(-5, 0, 0)), false, null),
                Collider(Obj("RightEdge", stage, new Vector3(5, 0, 0)), false, null),
            };
            // The field-name strings must match the Stage class's declared field names exactly as
            // written, because Set finds fields by these names.
            Add<Stage>(stage, "m_stageCellPrefab", cell, "m_stageCellsParent", Obj("Cells", stage, Vector3.zero).transform,
                "m_visuals", Obj("Visuals", stage, Vector3.zero).transform, "m_bottmEdge", edges[0], "m_topEdge", edges[1],
                "m_leftEdge", edges[2], "m_RightEdge", edges[3], "m_defaultWidth", 10f, "m_shadowPrefab", shadow);

            Brick[] bricks = new Brick[8];
            string[] shapes = { "Square", "DiagonalCorner", "DiagonalEnd", "Diamond", "RoundCorner", "RoundCornerInner", "RoundEnd", "Round" };
            // bricks[i] follows the order of shapes, and StageBuilder's fields below take the
            // bricks by that index, e.g. bricks[3] is the Diamond.
            for (int i = 0; i < bricks.Length; i++)
            {
                GameObject brick = Collider(Prefab("Brick" + shapes[i]), false, "brick");
                Fragments(brick, shapes[i]);
                bricks[i] = Add<Brick>(brick, "m_height", 1f);
                // Diamond bricks take two hits; all other shapes take one.
                Add<BrickDestructible>(brick, "m_hitPoints", shapes[i] == "Diamond" ? 2 : 1);
            }

            GameObject laser = Collider(Prefab("Laser"), true, null);
            laser.transform.localPosition = new Vector3(0, 0.5f, 0);
            // The laser moves 20 units a second upward and starts 0.5 above its spawn point.
            Add<Laser>(laser, "m_speedVector", new Vector3(0, 20, 0));

            GameObject paddle = Collider(Prefab("Paddle"), false, "paddle");
            paddle.transform.localPosition = new Vector3(0, 1, 0);
            // The paddle is 2 wide and 0.3 high; maxX 5 is the same half-width as the stage edges.
            paddle.transform.localScale = new Vector3(2, 0.3f, 1);
            Add<PaddleMovement>(paddle, "speed", 20f, "maxX", 5f);
            Add<PaddleSizeEffect>(paddle);
            Add<PaddleLaserEffect>(paddle, "m_laserLeft", Obj("LaserLeft", paddle, new Vector3(-0.5f, 0, 0)),
                "m_laserRight", Obj("LaserRight", paddle, new Vector3(0.5f, 0, 0)), "m_laserPrefab", laser);

            GameObject dropBall = Drop<DropBall>("DropBall");
            // The drop carries its own Ball as a child rather than a separate prefab. Its movement
            // and collider are switched off, so it neither moves nor collides while the drop
            // falls.
            Ball heldBall = Ball(dropBall);
            heldBall.GetComponent<BallMovement>().enabled = false;
            heldBall.GetComponent<Collider2D>().enabled = false;
            dropBall.GetComponent<DropBall>().Set("m_ball", heldBall);
            // Each of the four drops has probability 0.05.
            DropGenerator.DropDef[] drops =
            {
                new DropGenerator.DropDef { prefab = dropBall, probability = 0.05f },
                new DropGenerator.DropDef { prefab = Drop<DropBallsSpeed>("DropBallsSpeed", "m_speedChange", 2f), probability = 0.05f },
                new DropGenerator.DropDef { prefab = Drop<DropLasers>("DropLasers", "m_duration", 3f, "m_horizontalCount", 5, "m_shotsPerSecond", 4f), probability = 0.05f },
                new DropGenerator.DropDef { prefab = Drop<DropPaddleSize>("DropPaddleSize", "m_duration", 5f, "m_paddleScaleChange", 1.5f), probability = 0.05f },
            };

            // The texture is created at 1 by 1, and LoadImage replaces that size with the size of
            // the PNG it reads.
            Texture2D layouts = new Texture2D(1, 1) { name = "stages" };
            // The stage layout image is read from a Stages folder under the application's base
            // directory; if the file is absent, ReadAllBytes throws and the load fails.
            layouts.LoadImage(File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "Stages", "stages.png")));

            GameObject root = Prefab("Hyperoid");
            // A trigger 1.5 below the root, tagged gameOver and scaled 12 wide, wider than the
            // 10-unit stage.
            Collider(Obj("GameOverTrigger", root, new Vector3(0, -1.5f, 0)), true, "gameOver").transform.localScale = new Vector3(12, 1, 1);
            StageBuilder builder = Add<StageBuilder>(root, "normalBrickPrefab", bricks[0], "diagonalCornerBrickPrefab", bricks[1],
                "diagonalEndBrickPrefab", bricks[2], "diamondBrickPrefab", bricks[3], "roundCornerBrickPrefab", bricks[4],
                "roundCornerInnerBrickPrefab", bricks[5], "roundEndBrickPrefab", bricks[6], "roundBrickPrefab", bricks[7],
                "shadowPrefab", shadow, "blockMaterials", layers, "m_stagePrefab", stage.GetComponent<Stage>());
            StagesLoader loader = Add<StagesLoader>(root, "m_stagesData", new[] { layouts });
            Add<DropGenerator>(root, "drops", new System.Collections.Generic.List<DropGenerator.DropDef>(drops));
            // These six names become the sound clips in m_sfx; the other games pass an empty list.
            return Controller<Hyperoid>(root, "hyperoid", new[] { "paddle", "break", "laser", "nextLevel", "dropCollected", "gameOver" },
                "m_ballPrefab", Ball(null), "m_paddlePrefab", Add<Paddle>(paddle), "m_stagePrefab", stage.GetComponent<Stage>(),
                "m_stagesLoader", loader, "m_stageBuilder", builder);
        }

        static Ball Ball(GameObject parent)
        {
            // With no parent the ball is its own prefab root, which is how m_ballPrefab gets it;
            // with a parent it is an ordinary child, as in DropBall.
            GameObject ball = parent == null ? Prefab("Ball") : Obj("Ball", parent, Vector3.zero);
            ball.transform.localScale = Vector3.one * 0.4f;
            Add<Rigidbody2D>(ball);
            Add<CircleCollider2D>(ball);
            Fragments(ball);
            // The start speed of 8 lies between the minimum of 5 and the maximum of 15; the
            // Prediction child is handed over as the prediction field.
            Add<BallMovement>(ball, "m_minSpeed", 5f, "m_maxSpeed", 15f, "m_speed", 8f, "m_speedChangePerSecond", 0.1f,
                "m_anchorOffset", new Vector3(0, 0.5f, 0), "prediction", Obj("Prediction", ball, Vector3.zero));
            return Add<Ball>(ball);
        }

        static GameObject Drop<T>(string name, params object[] fields) where T : Drop
        {
            GameObject drop = Collider(Prefab(name), true, null);
            // Every drop falls at 3 units a second, set after the caller's own fields.
            Add<T>(drop, fields).Set("m_fallingSpeed", 3f);
            return drop;
        }

        static GameControllerBase Cake()
        {
            return Controller<CutTheCake>(Prefab("CutTheCake"), "cake", new string[0], "m_cakeMaterial", new Material { name = "Cake" }, "m_rotationSpeed", 60f);
        }

        static GameControllerBase Square()
        {
            GameObject player = Prefab("SquarePlayer");
            Add<LineRenderer>(player);
            return Controller<CutTheSquare>(Prefab("CutTheSquare"), "square", new string[0], "m_playerPrefab", player);
        }

        static GameControllerBase Path()
        {
            GameObject tile = Prefab("Tile");
            Fragments(tile);
            Obstacle[] obstacles = { Obstacle("ObstacleUpDown", true, false), Obstacle("ObstacleLeftRight", false, true), Obstacle("ObstacleAll", true, true) };
            GameObject root = Prefab("ThePath");
            // The player is a child of the ThePath prefab root rather than a prefab of its own.
            GameObject player = Obj("Player", root, new Vector3(0, 0.25f, 0));
            Add<SphereCollider>(player);
            return Controller<ThePath>(root, "path", new string[0], "m_player", Add<Player>(player), "m_tile", tile,
                "m_startingSpeed", 5f, "m_speedIncrease", 0.1f, "m_distanceBetweenObstacles", 10, "m_noObstacleUntil", 20,
                "m_obstacleDistance", 10f, "m_obstaclePrefabs", obstacles);
        }

        static Obstacle Obstacle(string name, bool upDown, bool leftRight)
        {
            GameObject obstacle = Prefab(name);
            // The moving part is tagged obstacle and carries the box collider.
            GameObject moving = Obj("MovingPart", obstacle, new Vector3(0, 0.5f, 0), "obstacle");
            Add<BoxCollider>(moving);
            if (leftRight)
            {
                // Only obstacles that move left and right, ObstacleLeftRight and ObstacleAll, get
                // a collectible, 1.5 above the root.
                Add<SphereCollider>(Obj("Collectible", obstacle, new Vector3(0, 1.5f, 0), "collectible"));
            }
            return Add<Obstacle>(obstacle, "m_movingPart", moving, "m_moveOffsetMultiplication", 1f,
                "m_allowUp", upDown, "m_allowDown", upDown, "m_allowLeft", leftRight, "m_allowRight", leftRight);
        }

        static T Controller<T>(GameObject root, string gameId, string[] sounds, params object[] fields) where T : GameControllerBase
        {
            // Each clip is 22050 samples of one channel at 44100 Hz, which is half a second, and
            // is named after its sound.
            AudioClip[] clips = Array.ConvertAll(sounds, s => AudioClip.Create(s, 22050, 1, 44100, false));
            return Add<T>(root, fields).Set("m_gameID", gameId).Set("m_sfx", clips);
        }

        /// <summary>A whole and two fragments under a switched-off parent, as FragmentedObject swaps them.</summary>
        static void Fragments(GameObject go, string wholeName = "Whole")
        {
            GameObject whole = Obj(wholeName, go, Vector3.zero);
            Add<MeshRenderer>(whole);
            // The Fragments parent is switched off, so only the whole shows until FragmentedObject
            // swaps them.
            GameObject parts = Obj("Fragments", go, Vector3.zero);
            parts.SetActive(false);
            GameObject[] fragments = { Obj("Fragment0", parts, new Vector3(-0.25f, 0, 0)), Obj("Fragment1", parts, new Vector3(0.25f, 0, 0)) };
            Array.ForEach(fragments, f => Add<MeshRenderer>(f));
            Add<FragmentedObject>(go, "m_whole", whole, "m_fragments", fragments);
        }

        static GameObject Collider(GameObject go, bool trigger, string tag)
        {
            Add<BoxCollider2D>(go).isTrigger = trigger;
            // A null tag keeps the tag the object already has, for example "Untagged" from Obj.
            go.tag = tag ?? go.tag;
            return go;
        }

        /// <summary>A prefab root; the whole hierarchy is marked a prefab once built.</summary>
        static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            s_prefabs.Add(go);
            return go;
        }

        static GameObject Obj(string name, GameObject parent = null, Vector3 position = default, string tag = null)
        {
            GameObject go = new GameObject(name) { tag = tag ?? "Untagged" };
            // A null parent leaves the object at the root; false keeps the local position set on
            // the next line from being turned into a world position.
            go.transform.SetParent(parent?.transform, false);
            go.transform.localPosition = position;
            return go;
        }

        static GameObject Ui(string name, GameObject parent, float x, float y)
        {
            // UI objects get a RectTransform instead of a plain Transform, which Button needs for
            // sizeDelta.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent?.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            // Fields come in name and value pairs, so fields[0] is a name and fields[1] its value.
            // An odd count makes fields[i + 1] throw, and a name that is not a string fails the
            // cast.
            for (int i = 0; i < fields.Length; i += 2)
            {
                component.Set((string)fields[i], fields[i + 1]);
            }
            return component;
        }
    }
}
