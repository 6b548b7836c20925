// The start: does the Unity player's part and no more. It builds the menu (scene 0) and the game
// (scene 1) from the scripts as their scene files would, fills every serialized field with a
// placeholder named after it, runs the frames and delivers the taps, hits and touches that are
// typed one a line on standard input.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
    /// <summary>
    /// Each "wait" second is 60 frames of this length, and each scene load runs one.
    /// </summary>
    const float FrameTime = 1 / 60f;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Objects that the scene files keep hidden until a script shows them.
    static readonly string[] Hidden = {
        "Slot", "ShopPopup", "Offer", "BuyMoreSpins", "Coin", "Notification", "LoseStar", "RainParticle", "Mode2PlayersButtons",
        "FinalPopup", "PlayerWon", "EnemyWon"
    };

    /// <summary>
    /// Registered before Main runs, so scene 0 builds Menu and 1 builds Game, both for the start
    /// and for scripts that load a level.
    /// </summary>
    static Program() {
        Engine.Scenes = new Action[] { Menu, Game };
    }

    public static void Main() {
        Run("scene 0");
        string line;
        while ((line = Console.ReadLine()) != null) {
            Run(line);
        }
    }

    /// <summary>
    /// An empty line does nothing; any throw, such as one from a missing word, is printed as an
    /// error and the next line still runs.
    /// </summary>
    public static void Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (words.FirstOrDefault()) {
                case null:
                    break;
                case "scene":
                    // Set before the load so the first Start calls read it: "scene 1 2p" starts a
                    // two-player game, and a scene line without 2p clears it.
                    Global.ModeFor2Players = words.Contains("2p");
                    Engine.Load(int.Parse(words[1]));
                    Engine.Frame(FrameTime);
                    break;
                case "tap":
                    Tap(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "hit":
                    var contact = new ContactPoint2D { point = words.Length > 3 ? Point(words[3]) : new Vector2(0, 0) };
                    Deliver(words[1], words[2], "OnCollisionEnter2D", c => new Collision2D { collider = c, contacts = new[] { contact } });
                    break;
                case "touch":
                    Deliver(words[1], words[2], "OnTriggerEnter2D", c => c);
                    break;
                case "wait":
                    // Rounded to frames, so "wait 0.5" runs 30 and "wait 0.001" none; Frame scales
                    // each by timeScale, so at 0 no WaitForSeconds, Invoke delay or tween
                    // advances.
                    for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) {
                        Engine.Frame(FrameTime);
                    }
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) {
            // Scripts called through reflection have their throw wrapped, so the inner message is
            // printed.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    // What a button does: the public method of the active component of that type.
    static void Tap(string target, string arg) {
        // The target is "Type.Method"; without a dot, parts[1] throws.
        string[] parts = target.Split('.');
        // The first active object in creation order with a script whose class name matches
        // exactly.
        var component = GameObject.All.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[0]))
            .FirstOrDefault(b => b != null);
        var method = component?.GetType().GetMethod(parts[1]);
        if (method == null) {
            Console.WriteLine("no active " + target);
            return;
        }
        // Every parameter is parsed from the one argument word; a parameterless method ignores it,
        // and a missing word makes the parse throw.
        object[] args = method.GetParameters().Select(p => Parse(p.ParameterType, arg)).ToArray();
        // A returned IEnumerator has not run yet, so StartCoroutine runs its first step now, as a
        // button starting a coroutine would.
        if (method.Invoke(component, args) is IEnumerator routine) {
            component.StartCoroutine(routine);
        }
    }

    static object Parse(Type type, string arg) {
        if (type == typeof(Vector2)) return Point(arg);
        if (type == typeof(bool)) return bool.Parse(arg);
        return float.Parse(arg, CultureInfo.InvariantCulture);
    }

    static Vector2 Point(string arg) {
        float[] xy = arg.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(xy[0], xy[1]);
    }

    // A physics event on the object at path, from a collider named and tagged name.
    static void Deliver(string path, string name, string message, Func<Collider2D, object> argument) {
        var target = Find(path);
        if (target == null) {
            Console.WriteLine("no active object " + path);
            return;
        }
        // A throwaway object named and tagged with the word, for scripts that test the other's
        // tag: "touch Player/Stick Stick" sends OnTriggerEnter2D from a collider tagged Stick.
        var other = new GameObject(name) { tag = name };
        // Only the target's own scripts get it: a trigger gets the collider, and a hit gets a
        // Collision2D with the one contact.
        target.SendMessage(message, argument(other.AddComponent<BoxCollider2D>()));
        Object.Destroy(other);
    }

    /// <summary>
    /// A path such as "Characters/Player/Stick"; because Find matches by suffix, "Stick" alone
    /// picks the Player's stick, which is made before the Enemy's.
    /// </summary>
    public static string Path(GameObject o) => o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;

    // The active object whose path is path or ends with it.
    public static GameObject Find(string path) =>
        GameObject.All.FirstOrDefault(o => o.activeInHierarchy && ("/" + Path(o)).EndsWith("/" + path));

    /// <summary>
    /// Prints the time scale, then each active object's path and world position plus any scale,
    /// rotation, sprite or camera size, then the stored preferences in key order.
    /// </summary>
    static void Show() {
        Console.WriteLine("time scale " + Time.timeScale);
        foreach (var o in GameObject.All.Where(o => o.activeInHierarchy)) {
            var t = o.transform;
            string line = Path(o) + " " + t.position;
            // Compared as text, so a scale that rounds to 1.00 counts as plain.
            if (t.localScale.ToString() != "(1.00, 1.00, 1.00)") line += " scale " + t.localScale;
            if (t.eulerAngles.ToString() != "(0.00, 0.00, 0.00)") line += " rotation " + t.eulerAngles;
            if (o.GetComponent<SpriteRenderer>()?.sprite is Sprite sprite) line += " sprite " + sprite.name;
            if (o.GetComponent<Camera>() is Camera camera) line += " size " + camera.orthographicSize;
            Console.WriteLine(line);
        }
        foreach (var pref in PlayerPrefs.Stored) {
            Console.WriteLine("stored " + pref.Key + " = " + pref.Value);
        }
    }

    /// <summary>
    /// Hosts come first so FillScene can give their scripts to other fields, and every field set
    /// here stays, since FillScene fills only nulls.
    /// </summary>
    static void Menu() {
        Host<MainController>("MainController");
        Host<AdManager>("AdManager");
        Host<Purchaser>("Purchaser");
        var menu = Host<MainMenuController>("Menu").gameObject;
        var slot = Obj("Slot", menu, false);
        slot.AddComponent<SlotScript>();
        foreach (string name in new[] { "LL", "CL", "CR", "RR" }) {
            var rail = Obj(name, slot).AddComponent<SlotRail>();
            Set(rail, "RandomNumbers", new[] { Digits(rail.gameObject, "Random") });
            Set(rail, "FirstNumber", Digits(rail.gameObject, "First"));
            Set(rail, "LastNumber", Digits(rail.gameObject, "Last"));
        }
        Host<ShopScript>("Shop");
        var money = Host<Numbers>("MoneyTotal");
        // Digit0 to Digit4 from left to right, which Numbers aligns to the right.
        Set(money, "Digits", Enumerable.Range(0, 5).Select(i => Digits(money.gameObject, "Digit" + i)).ToArray());
        Host<Notifications>("Notifications");
        FillScene();
    }

    static void Game() {
        // FindWithTag sees only active objects; from the second load on it finds the kept music
        // object, so no second one is made.
        var music = GameObject.FindWithTag("NoDestroy")?.GetComponent<AudioSource>();
        if (music == null) {
            //The game's music plays on from round to round.
            var musicObject = Obj("BgMusic", null);
            musicObject.tag = "NoDestroy";
            Object.DontDestroyOnLoad(musicObject);
            music = musicObject.AddComponent<AudioSource>();
        }
        Host<MainController>("MainController");
        Obj("MainCam", null).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        Obj("PauseButton", null).AddComponent<CircleCollider2D>();

        var characters = Obj("Characters", null);
        var player = Obj("Player", characters);
        player.transform.localPosition = new Vector3(-3, 0, 0);
        player.AddComponent<Rigidbody2D>();
        var controller = player.AddComponent<PlayerController>();
        // Ten skins, only Skin0 active, each with its eyes; the same eye objects go to the sticks
        // and to WinLose.
        controller.Characters = Skins(player);
        var playerEyes = controller.Characters.Select(Eyes).ToArray();
        var enemy = Obj("Enemy", characters);
        enemy.transform.localPosition = new Vector3(3, 0, 0);
        var enemyEyes = Skins(enemy).Select(Eyes).ToArray();
        Set(Obj("PlayerObject", player).AddComponent<OnGroundChecker>(), "Player", true);
        Set(Obj("EnemyObject", enemy).AddComponent<OnGroundChecker>(), "Enemy", true);
        Set(Obj("Stick", player).AddComponent<WeaponClashScript>(), "Eyes", playerEyes);
        var enemyStick = Obj("Stick", enemy).AddComponent<WeaponClashScript>();
        Set(enemyStick, "Eyes", enemyEyes);
        Set(enemyStick, "IsEnemy", true);

        var winLose = Host<WinLoseScript>("WinLose");
        Set(winLose, "PlayerEyes", playerEyes);
        Set(winLose, "EnemyEyes", enemyEyes);
        Obj("P1Points", winLose.gameObject).AddComponent<SpriteRenderer>();
        Obj("P2Points", winLose.gameObject).AddComponent<SpriteRenderer>();

        var mega = Host<MegaModeScript>("MegaModeScript");
        var panel = Obj("MegaMode", mega.gameObject, false);
        Set(mega, "CountDown", Enumerable.Range(0, 3).Select(i => Obj("CountDown" + i, panel, i == 0)).ToArray());
        Set(mega, "BgMusic", music);
        var popup = Obj("TutorialPopup", Host<TutorialScript>("Tutorial").gameObject, false);
        Obj("TapAnim", popup, false);
        Obj("Arrows", popup, false);
        Host<Mode2PlayersScript>("Mode2Players");
        Host<FinalBlock>("FinalBlock");
        FillScene();
    }

    /// <summary>
    /// A null parent makes a root; the flag is the object's own, so a child of a hidden object
    /// stays hidden anyway.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true) {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    static T Host<T>(string name) where T : Component => Obj(name, null).AddComponent<T>();

    /// <summary>
    /// Matches by exact name, private fields too; a wrong name leaves GetField null and SetValue
    /// throws.
    /// </summary>
    static void Set(object target, string field, object value) {
        target.GetType().GetField(field, Fields).SetValue(target, value);
    }

    // A SlotNumber with its ten digits, all hidden.
    static SlotNumber Digits(GameObject parent, string name) {
        var number = Obj(name, parent).AddComponent<SlotNumber>();
        // Children named 0 to 9, so Nums[i] is digit i.
        number.Nums = Enumerable.Range(0, 10).Select(i => Obj(i.ToString(), number.gameObject, false)).ToArray();
        return number;
    }

    static GameObject[] Skins(GameObject parent) =>
        Enumerable.Range(0, 10).Select(i => Obj("Skin" + i, parent, i == 0)).ToArray();

    // Eyes with a left and a right SpriteRenderer child.
    static GameObject Eyes(GameObject skin) {
        var eyes = Obj("Eyes", skin);
        foreach (string side in new[] { "Left", "Right" }) {
            Obj(side, eyes).AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Eyes" };
        }
        return eyes;
    }

    // Fills each serialized field that the scene left empty: a script by the one of its type in
    // the scene, an object or engine component by the object of that name, else a new one.
    static void FillScene() {
        // A snapshot, since Make adds objects and components to All during the loop; objects made
        // here bring no scripts.
        foreach (var script in GameObject.All.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList()) {
            foreach (var field in script.GetType().GetFields(Fields)) {
                // Value types are never null and keep their values; a made object starts active
                // unless its field name is in Hidden.
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(script) == null) {
                    field.SetValue(script, Make(field.FieldType, field.Name, script.gameObject, !Hidden.Contains(field.Name)));
                }
            }
        }
    }

    static object Make(Type type, string name, GameObject parent, bool active) {
        if (type.IsArray) {
            // Ten elements named after the field plus index, only the first active whatever Hidden
            // says: a GameObject[] field Stars gives Stars0 to Stars9 under the script's object.
            var array = Array.CreateInstance(type.GetElementType(), 10);
            for (int i = 0; i < array.Length; i++) {
                array.SetValue(Make(type.GetElementType(), name + i, parent, i == 0), i);
            }
            return array;
        }
        if (typeof(MonoBehaviour).IsAssignableFrom(type)) {
            // Scripts are never created: the field gets the first of that type in the scene, or
            // null if there is none.
            return GameObject.All.Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
            // An object already bearing the field's name is reused whatever its parent or active
            // state; otherwise a new child of the script's object is made.
            var o = GameObject.All.FirstOrDefault(g => g.name == name) ?? Obj(name, parent, active);
            return type == typeof(GameObject) ? o : o.GetComponent(type) ?? o.AddComponent(type);
        }
        // Sprites, clips and other assets are new and named after the field, so a clip prints as
        // "sound: " plus that name.
        var asset = (Object)Activator.CreateInstance(type);
        asset.name = name;
        return asset;
    }
}
