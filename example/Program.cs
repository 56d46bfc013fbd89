// The host: plays Unity's part for the game's scripts. It builds the scenes and prefabs in code, as Unity
// would load them from the project's scene and prefab files, wires every field that the scripts use, and
// turns the commands typed on standard input into clicks, trigger contacts and time.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Start registers builders for the MainMenu, GamePlay and Loading scenes and the base and
/// level-data prefabs, then loads the main menu. Main hands each input line to Do until input ends.
/// Do turns one command into a reflective call on a scene script (Click), trigger messages to the
/// truck (Touch), extra frames or a text dump (Show), and ends every non-blank command with one
/// more frame. The static materials, terrain data and mixer are built once and handed to every
/// scene build, so values scripts set on them survive reloads and are what Show reports.
/// </summary>
public static class Host
{
    /// <summary>
    /// Seconds of game time per frame; wait divides its argument by this to get a frame count.
    /// </summary>
    const double FrameLength = 0.02;

    // Assets are shared by every scene that uses them, as in Unity.
    static readonly AudioMixer Mixer = new AudioMixer { name = "Mixer" };
    /// <summary>
    /// Created once, so each load of GamePlay wires the same instances and a texture a script sets
    /// on them is still there after a reload.
    /// </summary>
    static readonly Material Road = Asset<Material>("Road"), Trees = Asset<Material>("Trees");
    static readonly Material TreeTrunk = Asset<Material>("TreeTrunk"), SoldierMat = Asset<Material>("SoldierMat");
    static readonly TerrainData Ground = new TerrainData { name = "Ground", splatPrototypes = new[] { new SplatPrototype { texture = Asset<Texture2D>("Grass") } } };

    public static void Main()
    {
        Start();
        Console.WriteLine("commands: click METHOD [INT], enter TAG, exit TAG, stay TAG N, wait SECONDS, show");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Do(line);
        }
    }

    /// <summary>
    /// Registers the scenes and prefabs and opens the main menu.
    /// </summary>
    public static void Start()
    {
        Engine.AddScene("MainMenu", BuildMainMenu);
        Engine.AddScene("GamePlay", BuildGamePlay);
        Engine.AddScene("Loading", () => { });
        // Each base prefab gets its own child gate carrying an Animator, whose bools Show prints;
        // AddPrefab then takes the base off the scene's roots, so it is reachable only through
        // Instantiate or Resources.Load.
        foreach (var (name, gate) in new[] { ("MilitaryBaseOne", "Gate"), ("MilitaryBaseTwo", "Gate2"), ("Base2WarSeen", "Gate2"),
            ("Base2WarSeenSnow", "Gate2"), ("MilitaryBaseThree", "Gate3"), ("MilitaryBaseFour", "Gate4"), ("Base4WarSeen", "Gate4") })
        {
            var militaryBase = Make(name);
            Make(gate, militaryBase).AddComponent<Animator>();
            Engine.AddPrefab(militaryBase);
        }
        // Placeholder level data: what each level's truck loads at the parking base.
        foreach (var (level, load) in new[] { (1, "Soldier"), (8, "Soldier"), (19, "Soldier"), (3, "Cargo1"), (11, "Cargo1"),
            (5, "Cargo2"), (17, "Cargo2"), (7, "Cargo3") })
        {
            // Exactly one of the four flags is true for each listed level, e.g. level 3 gives
            // Cargo1 true and the other three false.
            var resources = Make("Level" + level + "Resources");
            var data = resources.AddComponent<LevelResources>();
            data.Soldier = load == "Soldier";
            data.Cargo1 = load == "Cargo1";
            data.Cargo2 = load == "Cargo2";
            data.Cargo3 = load == "Cargo3";
            Engine.AddPrefab(resources);
        }
        // LoadLevel only marks the scene as pending; this first frame builds the main menu and
        // runs its Awake, Start and Update.
        Application.LoadLevel("MainMenu");
        Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Runs one command, then one frame.
    /// </summary>
    public static void Do(string line)
    {
        // Anything after '#' is dropped, so input files can carry comments; a blank or
        // comment-only line runs no frame at all.
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                // Arguments are parsed as ints and boxed so Click can match a method with int
                // parameters, e.g. 'click METHOD 3' passes the single argument 3; a non-integer
                // raises FormatException and prints the usage line.
                case "click": Click(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray()); break;
                case "enter": Touch("OnTriggerEnter", words[1], 1); break;
                case "exit": Touch("OnTriggerExit", words[1], 1); break;
                // stay sends OnTriggerStay N times within this one command, as N physics steps
                // would.
                case "stay": Touch("OnTriggerStay", words[1], int.Parse(words[2])); break;
                case "wait":
                    // Parsed with the invariant culture, so the separator is always a point. The
                    // loop runs round(seconds / 0.02) - 1 frames because Do runs one more after
                    // the switch: wait 1 gives 49 + 1 = 50 frames. Math.Round rounds halves to
                    // even, so wait 0.01 gives round(0.5) = 0 and only the final frame.
                    for (int i = 1; i < Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / FrameLength); i++)
                    {
                        Engine.Frame(FrameLength);
                    }
                    break;
                case "show": Console.Write(Show()); break;
                default: Console.WriteLine("unknown command " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("usage: click METHOD [INT] | enter TAG | exit TAG | stay TAG N | wait SECONDS | show");
        }
        Engine.Frame(FrameLength);
    }

    /// <summary>
    /// A UI button: the public method of the scene's script that has it.
    /// </summary>
    static void Click(string method, object[] args)
    {
        // Searches every object in the scene, inactive ones and disabled scripts included, for the
        // first MonoBehaviour with a public method taking exactly these argument types; scene
        // order decides when two scripts both have it.
        var script = Engine.All().SelectMany(g => g.components.OfType<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()) != null);
        if (script == null)
        {
            Console.WriteLine("no script in this scene has " + method);
            return;
        }
        // Call starts the method as a coroutine if it returns an IEnumerator, and logs an
        // exception thrown inside instead of rethrowing it.
        Engine.Call(script, method, args);
    }

    /// <summary>
    /// The truck touches a trigger collider with that tag, times physics steps or until the trigger is destroyed.
    /// </summary>
    static void Touch(string message, string tag, int times)
    {
        var truck = Find("Truck");
        if (truck == null)
        {
            Console.WriteLine("no truck in this scene");
            return;
        }
        // A fresh root object with only a tag and a Collider stands in for the scene's trigger, so
        // a script sees nothing of it but its tag.
        var trigger = Make(tag + " trigger");
        trigger.tag = tag;
        var collider = trigger.AddComponent<Collider>();
        // A script that destroys the trigger on contact stops the loop early: 'stay TAG 5' ends
        // after the contact that destroyed it.
        for (int i = 0; i < times && !trigger.destroyed; i++)
        {
            // SendMessage calls the method on every script of the truck, Gameplay included, with
            // the collider as argument.
            truck.SendMessage(message, collider);
        }
        // Removed after the contacts so no stray trigger stays in the scene for Show or Find.
        UnityEngine.Object.Destroy(trigger);
    }

    /// <summary>
    /// The first object of the scene with that name, inactive ones too.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Unlike GameObject.Find, inactive objects match too, so the host can reach hidden panels
        // and truck parts.
        return Engine.All().FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// Dumps the scene tree, then the render, time and audio settings, the shared asset textures,
    /// the mixer's Music value, the shown banners and every PlayerPref.
    /// </summary>
    static string Show()
    {
        var text = new StringBuilder();
        foreach (var root in Engine.roots)
        {
            Describe(root, 0, text);
        }
        // If no script has set Music, GetFloat returns false and music stays 0, which is what is
        // printed.
        Mixer.GetFloat("Music", out var music);
        text.AppendLine(FormattableString.Invariant($"timeScale {Time.timeScale}, volume {AudioListener.volume}, skybox {RenderSettings.skybox?.name}, ambient {RenderSettings.ambientIntensity}"));
        // GetTexture gives null for a slot never set, so ?. prints an empty name until a script
        // assigns a texture.
        text.AppendLine($"textures: road {Road.GetTexture("_MainTex")?.name}, trees {Trees.GetTexture("_MainTex")?.name}, trunk {TreeTrunk.GetTexture("_MainTex")?.name}, soldier {SoldierMat.GetTexture("_MainTex")?.name}, terrain {string.Join(" ", Ground.splatPrototypes.Select(p => p.texture.name))}");
        text.AppendLine($"mixer Music {music}, banners: {string.Join(" ", AdsScript.Banners)}");
        text.AppendLine("prefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
        return text.ToString();
    }

    static void Describe(GameObject gameObject, int depth, StringBuilder text)
    {
        // Components whose State is null are left out; e.g. Level1 at depth 2 prints '    Level1:
        // button interactable', and a locked level has a LockImage line under it.
        var state = string.Join(", ", gameObject.components.Select(State).Where(s => s != null));
        // '(inactive)' reflects activeSelf only, so a child of an inactive panel shows no mark of
        // its own.
        text.AppendLine(new string(' ', 2 * depth) + gameObject.name + (gameObject.activeSelf ? "" : " (inactive)") + (state == "" ? "" : ": " + state));
        foreach (var child in gameObject.transform.children)
        {
            Describe(child.gameObject, depth + 1, text);
        }
    }

    /// <summary>
    /// Order matters: Text, Button, Image, Animator and Light derive from Behaviour and must be
    /// matched before the Behaviour case, which prints just the type name and whether it is
    /// disabled.
    /// </summary>
    static string State(Component component)
    {
        switch (component)
        {
            // A Transform at the local origin adds nothing; the truck prints 'at (0.00, 0.00,
            // -10.00)'.
            case Transform t: return t.localPosition.Equals(default(Vector3)) ? null : "at " + t.localPosition;
            case Text t: return "text \"" + t.text + "\"";
            case Button b: return "button " + (b.interactable ? "interactable" : "not interactable");
            case Image i: return i.sprite == null ? null : "sprite " + i.sprite.name;
            case Animator a: return string.Join(" ", a.bools.Select(p => p.Key + "=" + p.Value));
            case Light l: return FormattableString.Invariant($"light {l.intensity}");
            case Rigidbody r: return "constraints " + r.constraints;
            case Behaviour b: return b.GetType().Name + (b.enabled ? "" : " disabled");
            default: return null;
        }
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// The GameObject constructor adds the object to the scene's roots and SetParent takes it off,
    /// so only parentless objects stay roots; inactive ones are skipped by the engine's Awake,
    /// Start and Update passes.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        gameObject.SetActive(active);
        return gameObject;
    }

    static Button MakeButton(string name, GameObject parent, Sprite sprite = null, bool active = true)
    {
        var button = Make(name, parent, active);
        // The Image goes on before the Button so Button.image finds it; a null sprite keeps Show
        // silent about it.
        button.AddComponent<Image>().sprite = sprite;
        return button.AddComponent<Button>();
    }

    static void BuildMainMenu()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        var canvas = Make("Canvas");
        menu.MainMenuPanel = Make("MainMenuPanel", canvas);
        menu.sound = MakeButton("SoundButton", menu.MainMenuPanel);
        menu.soundOn = Asset<Sprite>("SoundOn");
        menu.soundOff = Asset<Sprite>("SoundOff");
        menu.audio = Mixer;
        menu.unlockAds = MakeButton("RemoveAdsButton", menu.MainMenuPanel);
        menu.unlockLevels = MakeButton("UnlockLevelsButton", menu.MainMenuPanel);
        menu.LevelsPanel = Make("LevelsPanel", canvas, false);
        // Twenty level buttons: 1 to 10 active, 11 to 20 inactive; only Level1 is interactable and
        // every other one carries an active LockImage child.
        menu.LevelButtons = Enumerable.Range(1, 20).Select(n =>
        {
            var button = MakeButton("Level" + n, menu.LevelsPanel, null, n <= 10);
            button.interactable = n == 1;
            Make("LockImage", button.gameObject, n > 1);
            return button;
        }).ToArray();
        menu.NextBtn = Make("NextBtn", menu.LevelsPanel);
        menu.BackBtn = Make("BackBtn", menu.LevelsPanel, false);
        menu.LoadingPanel = Make("LoadingPanel", canvas, false);
    }

    /// <summary>
    /// RenderSettings are static and outlive the previous scene, so the day sky and full ambient
    /// light are set at each build before any script changes them.
    /// </summary>
    static void BuildGamePlay()
    {
        RenderSettings.skybox = Asset<Material>("DaySky");
        RenderSettings.ambientIntensity = 1;

        // Gameplay, the Rigidbody and the car controller sit on the one Truck object, so Touch's
        // SendMessage reaches Gameplay.
        var truck = Make("Truck");
        truck.transform.position = new Vector3(0, 0, -10);
        var game = truck.AddComponent<Gameplay>();
        truck.AddComponent<Rigidbody>();
        truck.AddComponent<RCCCarControllerV2>();
        Make("Rain", truck, false);
        Make("Snow", truck, false);
        game.Truck = truck;
        game.Cargo1 = Make("Cargo1", truck, false);
        game.Cargo2 = Make("Cargo2", truck, false);
        game.Cargo3 = Make("Cargo3", truck, false);
        game.SittingSoldiers = Enumerable.Range(1, 4).Select(n => Make("SittingSoldier" + n, truck, false)).ToArray();
        game.FireBall = Make("FireBall", truck, false);
        game.StartPoints = Enumerable.Range(1, 4).Select(n =>
        {
            var point = Make("StartPoint" + n);
            // StartPoint n sits at (100n, 0, 50n) turned 90n degrees about the up axis, e.g.
            // StartPoint2 at (200, 0, 100) facing 180 degrees.
            point.transform.position = new Vector3(100 * n, 0, 50 * n);
            point.transform.rotation = Quaternion.AngleAxis(90 * n, Vector3.up);
            return point;
        }).ToArray();
        game.RccCam = Make("RccCam");
        game.TruckCam = Make("TruckCam", null, false);

        game.SnowSky = Asset<Material>("SnowSky");
        game.RainySky = Asset<Material>("RainySky");
        game.NightSky = Asset<Material>("NightSky");
        // The shared materials from above, not new ones, so textures scripts set on them show up
        // in Show.
        game.SoldierMat = SoldierMat;
        game.Road = Road;
        game.Trees = Trees;
        game.TreeTrunk = TreeTrunk;
        game.SoldierBrownTex = Asset<Texture>("SoldierBrown");
        game.DirtRoadTex = Asset<Texture>("DirtRoad");
        game.NightRoadTex = Asset<Texture>("NightRoad");
        game.SnowRoadTex = Asset<Texture>("SnowRoad");
        game.SnowTreeTex = Asset<Texture>("SnowTree");
        game.TreeTrunkTex = Asset<Texture>("SnowTreeTrunk");
        game.SnowTexture = new[] { Asset<Texture2D>("Snow"), Asset<Texture2D>("SnowRock") };
        game.DirLight = Make("Directional Light").AddComponent<Light>();
        game.trn = Make("Terrain").AddComponent<Terrain>();
        // Ground is shared too, so splat textures set on it carry over to the next load.
        game.trn.terrainData = Ground;

        var helicopter = Make("Helicopter");
        // The helicopter and its target sit at the same height, 40 units apart along z.
        helicopter.transform.position = new Vector3(0, 30, 40);
        helicopter.AddComponent<Rotation>();
        game.HeliLight = Make("HeliLight", helicopter, false);
        game.HeliLight.AddComponent<Light>();
        Make("HeliCopterTarget").transform.position = new Vector3(0, 30, 0);

        var canvas = Make("Canvas");
        var ui = Make("PlayUI").AddComponent<PlayUI>();
        ui.PlayPanel = Make("PlayPanel", canvas);
        ui.PausePanel = Make("PausePanel", canvas, false);
        ui.Tilt = Asset<Sprite>("Tilt");
        ui.Steer = Asset<Sprite>("Steer");
        ui.Touch = Asset<Sprite>("Touch");
        ui.LightOn = Asset<Sprite>("LightOn");
        ui.LightOff = Asset<Sprite>("LightOff");
        // The steering button starts with the Steer sprite and the light button with LightOff;
        // Show prints the current sprite of each.
        ui.TiltSteertouch = MakeButton("SteeringButton", ui.PlayPanel, ui.Steer);
        ui.LightBtn = MakeButton("LightButton", ui.PlayPanel, ui.LightOff);
        game.TimeText = Make("TimeText", ui.PlayPanel).AddComponent<Text>();
        game.StartPanel = Make("StartPanel", canvas);
        game.StopPanel = Make("StopPanel", canvas, false);
        game.TurnText = Make("TurnText", canvas, false);
        game.LevelFail = Make("LevelFail", canvas, false);
        game.LevelComplete = Make("LevelComplete", canvas, false);
        // ScoreText sits under LevelComplete, so it stays inactive in the hierarchy until that
        // panel is shown, while TimeText is on the visible PlayPanel.
        game.ScoreText = Make("ScoreText", game.LevelComplete).AddComponent<Text>();
    }
}
