// The host: plays the engine's part. It registers the three scenes, builds each in code from the
// classes of src/ with their fields wired, runs the frames and turns typed commands into what a
// player's buttons, keys, tilt and contacts would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main boots the game and then feeds each line of standard input to Command. The tests call Boot,
/// Command and Find directly instead, and they share the same static Engine state.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Boot();
        string line;
        // The loop ends when Application.Quit has set Engine.quit or when the input closes, so a
        // quit takes effect after the command that caused it has finished.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>Loads scene 0 and runs the frames until the menu has started.</summary>
    public static void Boot()
    {
        // Each build delegate runs inside Engine.Load after the old scene's root objects are
        // removed, so the objects made here belong to the scene being loaded.
        Engine.AddScene(0, "Boot", () => New("Lane").AddComponent<Lane>());
        Engine.AddScene(1, "Menu", Menu);
        Engine.AddScene(2, "Stage1", Stage1);
        // The flag is reset because a quit from an earlier run leaves it set, and Boot may be
        // called again in the same process, as a test does after its purchases.
        Engine.quit = false;
        Engine.Load(0);
        Step();
    }

    /// <summary>Runs a frame, and one more after a scene load so that the new scene starts.</summary>
    static void Step()
    {
        // Frame returns true only when it ended by loading a scene, so this keeps running frames
        // until one ends without a load. A scene that asks for another load in that frame keeps
        // the loop going.
        while (Engine.Frame()) { }
    }

    public static void Command(string line)
    {
        // Repeated spaces yield no empty words, so "click  Levels 2" reads the same as "click
        // Levels 2". The first word picks the command and the second, when present, is its
        // argument.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "click":
                Click(arg, words.Length > 2 ? words[2] : null);
                Step();
                break;
            case "key":
                // Input.down holds for exactly one frame, because Frame clears it at its end. A
                // name that KeyCode lacks, or a missing argument, makes Enum.Parse throw.
                Input.down = Enum.Parse<KeyCode>(arg);
                Step();
                break;
            case "tilt":
                // No frame runs here. The tilt only lies in Input.acceleration, keeps its value
                // across frames and scene loads, and is read once a later command steps. Only x is
                // set, and a value such as 0.3 needs a dot whatever the local culture.
                Input.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0);
                break;
            case "touch":
                Touch(arg);
                Step();
                break;
            case "wait":
                // Seconds become whole 0.02 s frames, rounded: 2.5 gives 125 steps and 0.03 gives
                // 2. The count ignores Time.timeScale, so while paused the frames still run but
                // Time.time, and the invokes due on it, stand still.
                for (int i = 0; i < Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / 0.02); i++)
                    Step();
                break;
            case "show":
                // Only root objects start a walk; Show reaches the rest through their children.
                foreach (var o in Engine.objects.Where(o => o.transform.parent == null))
                    Show(o.transform, "");
                break;
            default:
                Console.WriteLine("commands: click METHOD [ARG], key Escape, tilt X, touch NAME, wait SECONDS, show");
                break;
        }
    }

    /// <summary>An object of the current scene by name.</summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    // What a button's OnClick does: the public method of the active script that has it.
    static void Click(string method, string arg)
    {
        // Objects are searched in creation order, then each object's scripts in the order they
        // were added. The first enabled script whose type has a public method of that name wins.
        // Scripts on objects inactive in the hierarchy are skipped, just as a hidden button cannot
        // be pressed.
        foreach (var b in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()))
        {
            var m = b.GetType().GetMethod(method);
            if (m == null || !b.enabled)
                continue;
            var p = m.GetParameters();
            // A single parameter gets the argument parsed as an int when it is an int, and the raw
            // string otherwise: "click Levels 2" passes 2 and "click modes career" passes
            // "career". An int parameter with no argument makes int.Parse throw.
            m.Invoke(b, p.Length == 0 ? null : new object[] { p[0].ParameterType == typeof(int) ? int.Parse(arg) : arg });
            return;
        }
        Console.WriteLine("no script here has " + method);
    }

    // The bike and the named object touch: each is sent OnTriggerEnter with the other's collider.
    static void Touch(string name)
    {
        // The bike is whichever object carries PlayerMovement, so this finds something only in
        // Stage1; in the menu it reports that nothing touches.
        var bike = Engine.objects.FirstOrDefault(o => o.GetComponent<PlayerMovement>() != null);
        var other = Find(name);
        if (bike == null || other == null)
        {
            Console.WriteLine("nothing here touches " + name);
            return;
        }
        // Both sides receive the message, as two colliders meeting both get OnTriggerEnter. An
        // object without a Collider passes null to the other side.
        bike.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        other.SendMessage("OnTriggerEnter", bike.GetComponent<Collider>());
    }

    static void Show(Transform t, string indent, bool inCanvas = false)
    {
        var o = t.gameObject;
        // An inactive object is left out together with its whole subtree, even children whose own
        // flag is on.
        if (!o.activeSelf)
            return;
        // Once inside a Canvas the flag passes to every descendant, so UI elements print their
        // label and state but no world position.
        inCanvas |= o.GetComponent<Canvas>() != null;
        string line = indent + o.name;
        if (o.GetComponent<Text>() is Text text)
            line += " \"" + text.text + "\"";
        if (o.GetComponent<Button>() is Button button)
            line += button.interactable ? " [enabled]" : " [disabled]";
        if (o.GetComponent<WheelCollider>() is WheelCollider wheel)
            line += " steer " + wheel.steerAngle.ToString("F1");
        // The printed position is the world position, the sum of the parents' offsets. The turn is
        // added only when the local angles are not all zero.
        if (!inCanvas)
            line += " at " + t.position + (t.localEulerAngles.Equals(default(Vector3)) ? "" : " turned " + t.localEulerAngles);
        Console.WriteLine(line);
        foreach (var c in t.children)
            Show(c, indent + "  ", inCanvas);
    }

    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        // A null parent makes the object a scene root. A child keeps a zero local offset, so it
        // sits at its parent's position.
        o.transform.parent = parent?.transform;
        // The object is made inactive before any component is added, so scripts added later get no
        // OnEnable until the object, or a parent, is activated.
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The component goes on a fresh object of that name, so every Add yields its own GameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => New(name, parent, active).AddComponent<T>();

    static void Menu()
    {
        // The three menu scripts share one root object, which is the first made in the scene. A
        // command naming a method found on more than one of them therefore reaches StartGame
        // first, then QuitePanel, then InappPurchases.
        var script = New("Menu");
        var menu = script.AddComponent<StartGame>();
        var quit = script.AddComponent<QuitePanel>();
        var store = script.AddComponent<InappPurchases>();

        menu.MainCanvas = Add<Canvas>("MainCanvas");
        var main = New("MainPanel", menu.MainCanvas.gameObject);
        var garage = New("GaragePanel", menu.MainCanvas.gameObject, false);
        menu.coins = Add<Text>("Coins", menu.MainCanvas.gameObject);
        quit.menu = main;
        quit.quitePanel = New("QuitPanel", menu.MainCanvas.gameObject);
        menu.settingMenu = Add<Image>("Settings", main);
        menu.musicButtonOn = Add<Button>("MusicOn", menu.settingMenu.gameObject);
        menu.musicButtonOff = Add<Button>("MusicOff", menu.settingMenu.gameObject, false);
        menu.SoundButtonOn = Add<Button>("SoundOn", menu.settingMenu.gameObject);
        menu.SoundButtonOff = Add<Button>("SoundOff", menu.settingMenu.gameObject, false);
        menu.helpImg = Add<Image>("Help", main);
        store.removeads = New("RemoveAds", main);
        store.unlocklevels = New("UnlockLevels", main);
        // The lock panel holds the lock, whose child 0 holds the price label.
        menu.Lock = New("Lock", New("LockPanel", garage));
        Add<Text>("Price", New("PriceTag", menu.Lock));

        menu.GameModes = Add<Canvas>("GameModes");
        menu.japanUnlock = New("JapanLock", menu.GameModes.gameObject);
        menu.BeachUnlock = New("BeachLock", menu.GameModes.gameObject);
        menu.Loading = Add<Canvas>("Loading");
        menu.nocoins = New("NoCoins");
        menu.BGMusic = Add<AudioSource>("BGMusic").gameObject;

        // The level list is both the parent and the root of LevelsToUnlock.
        menu.LevelsToUnlock = New("LevelsToUnlock", Add<Canvas>("LevelList", null, false).gameObject);
        // The level buttons are named Level0 to Level19 and all start non-interactable. The tests
        // expect the levels up to the saved one to be opened once the menu starts.
        for (int i = 0; i < 20; i++)
            Add<Button>("Level" + i, menu.LevelsToUnlock).interactable = false;

        menu._Garage = New("Garage");
        menu.GarageScene = New("GarageScene", menu._Garage, false);
        menu.Platform = New("Platform", menu.GarageScene);
        // Four bikes, Bike0 to Bike3, all start inactive under the platform, so a bike is seen
        // only once the menu activates it.
        menu.Bikes = Enumerable.Range(0, 4).Select(i => New("Bike" + i, menu.Platform, false)).ToArray();
    }

    static void Stage1()
    {
        // MenuScript comes first: its theme choice is read by GroundController.Start.
        var menu = New("Game").AddComponent<MenuScript>();
        menu.Gamecanvas = Add<Canvas>("GameCanvas");
        menu.oncrash = Add<Image>("Crash", menu.Gamecanvas.gameObject, false);
        menu.pausecanvas = Add<Canvas>("PauseCanvas");
        menu.BG = Add<Image>("PauseBG", menu.pausecanvas.gameObject);
        menu.resume = Add<Button>("Resume", menu.pausecanvas.gameObject);
        menu.restart = Add<Button>("Restart", menu.pausecanvas.gameObject);
        menu.mainMenu = Add<Button>("MainMenu", menu.pausecanvas.gameObject);
        // The tally canvas starts inactive, so its eight labels stay hidden until it is shown.
        menu.gameover = Add<Canvas>("GameOverCanvas", null, false);
        var tally = menu.gameover.gameObject;
        menu._speed = Add<Text>("SpeedCoins", tally);
        menu.c_s = Add<Text>("ScoreCoins", tally);
        menu.c_d = Add<Text>("DistanceCoins", tally);
        menu.c_n = Add<Text>("NearMissCoins", tally);
        menu.NearMiss = Add<Text>("NearMisses", tally);
        menu.dist = Add<Text>("Distance", tally);
        menu.speed = Add<Text>("TopSpeed", tally);
        menu.total = Add<Text>("Total", tally);

        var camera = Add<Camera>("MainCamera");
        // The tag lets Camera.main find this camera; Camera2 has no such tag and is never returned
        // by it.
        camera.gameObject.tag = "MainCamera";
        camera.aspect = 0.5625f;
        camera.gameObject.AddComponent<AudioSource>();
        var camera2 = Add<Camera>("Camera2");
        camera2.gameObject.AddComponent<AudioSource>();
        menu.maincamera = camera.gameObject;
        menu.maincamera2 = camera2.gameObject;

        // Prefabs wait under an inactive holder; their clones are active.
        var prefabs = New("Prefabs", null, false);
        var roads = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            var road = New("Road" + i, prefabs);
            // Prefabs with an even index get a floor 30 long and odd ones a floor 40 long. The
            // tests measure each road's length from this floor's z scale.
            New("floor", road).transform.localScale = new Vector3(8, 1, 30 + 10 * (i % 2));
            roads.Add(road);
        }
        var fuel = New("Fuel", prefabs);
        fuel.AddComponent<Collider>();

        var bike = New("Bike");
        bike.AddComponent<Collider>();
        bike.AddComponent<PlayerMovement>();
        var ground = bike.AddComponent<GroundController>();
        ground.patches = roads;
        ground.availableRooms = new GameObject[2];
        ground.currentRooms = new List<GameObject>();
        // Three start patches and three wallpapers are made, the patches inactive. The tests
        // expect the chosen index to be the one shown during a ride.
        ground.currentPatches = Enumerable.Range(0, 3).Select(i => New("StartPatch" + i, null, false)).ToList();
        ground.Wallpaper = Enumerable.Range(0, 3).Select(i => New("Wallpaper" + i)).ToList();
        var fuels = bike.AddComponent<FuelController>();
        fuels.availableObjects = new[] { fuel };
        fuels.objects = new List<GameObject>();
        var steering = bike.AddComponent<BikeRotation>();
        steering.wheel = Add<WheelCollider>("Wheel", bike);
        steering.body = New("Body", bike).transform;

        var car = New("car");
        car.tag = "Vehicles";
        // The car sits 1.5 to the side and 150 ahead of the bike, which starts at the origin
        // heading along z.
        car.transform.position = new Vector3(1.5f, 0, 150);
        car.AddComponent<Collider>();
        // The nearmiss zone is a child of the car with its own tag. Touching it counts a near miss
        // in PlayerMovement, while touching the car itself ends the ride.
        var zone = New("nearmiss", car);
        zone.tag = "NearMiss";
        zone.AddComponent<Collider>();
    }
}
