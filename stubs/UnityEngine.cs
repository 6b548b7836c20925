// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that the scripts
// and the start call. A plain frame loop (Engine) runs Start, Update, coroutines, Invoke and the
// tweens; there is no rendering and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class SerializeField : Attribute { }

    public class Object {
        public virtual string name { get; set; }

        /// <summary>
        /// Destroys at once, and only GameObjects, since a component passed here fails the cast;
        /// Unity also removes components, and only after the current frame's updates.
        /// </summary>
        public static void Destroy(Object obj) {
            ((GameObject)obj).destroyed = true;
            GameObject.All.RemoveAll(o => o.Gone);
        }

        public static void DontDestroyOnLoad(Object obj) {
            ((GameObject)obj).kept = true;
        }
    }

    public class GameObject : Object {
        // Every object of the loaded scene and those kept from earlier scenes.
        public static readonly List<GameObject> All = new List<GameObject>();

        readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool destroyed, kept;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            All.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Gone => destroyed || (transform.parent != null && transform.parent.gameObject.Gone);
        internal bool Kept => kept || (transform.parent != null && transform.parent.gameObject.Kept);

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) {
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// No Awake or OnEnable is called here, while Unity calls them when a component is added to
        /// an active object; here only Start runs, on the next frame.
        /// </summary>
        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A method missing on every script is skipped without a word, while Unity's default option
        /// logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (var behaviour in GetComponents<MonoBehaviour>()) behaviour.Call(methodName, value);
        }

        /// <summary>
        /// An undefined tag gives null here, like any tag no active object carries, while Unity
        /// throws for it.
        /// </summary>
        public static GameObject FindWithTag(string tag) => All.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        class Routine {
            public IEnumerator steps;
            public float wait;
        }

        readonly List<Routine> routines = new List<Routine>();
        readonly List<(string method, float time)> invokes = new List<(string, float)>();
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            var r = new Routine { steps = routine };
            // On an inactive object the routine is dropped silently, while Unity logs an error;
            // the first step runs at once, as in Unity.
            if (gameObject.activeInHierarchy && Step(r)) routines.Add(r);
        }

        public void Invoke(string methodName, float time) {
            invokes.Add((methodName, time));
        }

        static bool Step(Routine r) {
            if (!r.steps.MoveNext()) return false;
            r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        internal void Call(string method, params object[] args) {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }

        // Coroutines (on active objects only; deactivating stops them) and Invoke, in scaled time.
        internal void Tick(float deltaTime) {
            if (!gameObject.activeInHierarchy) routines.Clear();
            foreach (var r in routines.ToList()) {
                if ((r.wait -= deltaTime) <= 0 && !Step(r)) routines.Remove(r);
            }
            for (int i = invokes.Count - 1; i >= 0; i--) {
                var (method, time) = invokes[i];
                if (time - deltaTime > 0) {
                    invokes[i] = (method, time - deltaTime);
                    continue;
                }
                invokes.RemoveAt(i);
                Call(method);
            }
        }
    }

    // The Unity player's loop, for the start: scenes swap at the end of a frame.
    public static class Engine {
        public static Action[] Scenes;
        static int next = -1;

        internal static void Request(int scene) {
            next = scene;
        }

        // Destroys all but the DontDestroyOnLoad objects and builds the scene.
        public static void Load(int scene) {
            next = -1;
            foreach (var o in GameObject.All.Where(o => !o.Kept).ToList()) Object.Destroy(o);
            Scenes[scene]();
        }

        public static void Frame(float seconds) {
            Time.deltaTime = seconds * Time.timeScale;
            var behaviours = GameObject.All.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            Run(behaviours.Where(b => !b.started), b => {
                b.started = true;
                b.Call("Start");
            });
            Run(behaviours.Where(b => b.started), b => b.Call("Update"));
            Run(behaviours, b => b.Tick(Time.deltaTime), true);
            DG.Tweening.Tween.Update(Time.deltaTime);
            if (next >= 0) Load(next);
        }

        // A script's error is printed and the frame goes on, as in the player.
        static void Run(IEnumerable<MonoBehaviour> behaviours, Action<MonoBehaviour> action, bool inactiveToo = false) {
            foreach (var b in behaviours.ToList()) {
                if (b.gameObject.Gone || !inactiveToo && !(b.enabled && b.gameObject.activeInHierarchy)) continue;
                try {
                    action(b);
                }
                catch (Exception e) {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
        }
    }

    public class Transform : Component {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Parents only move their children here; their scale and rotation are not applied.
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        // About the z axis, the one a 2D scene turns on.
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            double a = angle * axis.z * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            Vector3 d = position - point;
            position = point + new Vector3((float)(d.x * cos - d.y * sin), (float)(d.x * sin + d.y * cos), d.z);
            // C#'s remainder keeps the sign, so turning to -30 stores -30, while Unity reports
            // eulerAngles from 0 to 360, as 330.
            eulerAngles.z = (eulerAngles.z + angle * axis.z) % 360;
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static void InitState(int seed) {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max) => random.Next(min, max);
    }

    // In memory, for the run.
    public static class PlayerPrefs {
        public static readonly SortedDictionary<string, object> Stored = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => Stored.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => Stored[key] = value;
        public static string GetString(string key, string defaultValue = "") => Stored.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => Stored[key] = value;
        public static void DeleteAll() => Stored.Clear();
    }

    public static class Application {
        public static void LoadLevel(int index) {
            Engine.Request(index);
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public enum ForceMode2D { Force, Impulse }

    // Impulses change the velocities at once (unit mass and inertia); nothing moves the body.
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public Vector2 centerOfMass;
        public float angularVelocity;

        /// <summary>
        /// The mode is ignored: a Force, which Unity scales by the physics step and mass, is added
        /// whole like an Impulse.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
        }

        public void AddTorque(float torque, ForceMode2D mode) {
            angularVelocity += torque * 180 / (float)Math.PI;
        }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public class Collision2D {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D {
        public Vector2 point;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component {
        public Sprite sprite;
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5;
    }

    public class AudioSource : Behaviour {
        public float volume = 1;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
            Console.WriteLine("sound: " + clip.name);
        }
    }
}
