// Stand-in for the Unity engine, which no registry serves: the namespaces UnityEngine, UnityEngine.UI,
// UnityEngine.Audio and UnityEngine.SceneManagement, with only the members that the game's scripts, the
// example host and the tests call. It runs the scripts as Unity does (deferred scene loads, Awake, Start,
// Update and OnDestroy, coroutines on scaled time, Instantiate, Destroy, Find, SendMessage, PlayerPrefs in
// memory) and renders, simulates and plays nothing. The host drives it through Engine's three hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Engine keeps the scene's roots, the prefabs and the running coroutines in static lists
    /// shared by every GameObject and frame, and calls script methods by reflection; it only
    /// approximates Unity, as noted where it differs.
    /// </summary>
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            // A non-GameObject original comes back itself, not copied; Unity's Instantiate clones
            // any object.
            return original is GameObject prefab ? Engine.Spawn(prefab) : original;
        }

        /// <summary>
        /// Destroy acts at once and ignores components; Unity delays destruction to the end of the
        /// frame and also destroys a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.Remove(gameObject);
            }
        }
    }

    /// <summary>
    /// The host's three hooks (scene builders, prefabs, frames) and the scene that the engine runs.
    /// </summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wait;
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static string pendingScene;

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// A prefab is an asset, not part of the scene.
        /// </summary>
        public static void AddPrefab(GameObject prefab)
        {
            roots.Remove(prefab);
            prefabs[prefab.name] = prefab;
        }

        internal static GameObject Prefab(string name)
        {
            if (!prefabs.ContainsKey(name))
            {
                // Missing art: a blank placeholder of that name.
                AddPrefab(new GameObject(name));
            }
            return prefabs[name];
        }

        /// <summary>
        /// One frame: the pending scene load, Start, Update, then the coroutines on scaled time.
        /// </summary>
        public static void Frame(double seconds)
        {
            if (pendingScene != null)
            {
                foreach (var root in roots.ToList())
                {
                    Remove(root);
                }
                var build = scenes[pendingScene];
                pendingScene = null;
                build();
                foreach (var behaviour in Behaviours(All()))
                {
                    Call(behaviour, "Awake");
                }
            }
            foreach (var behaviour in Behaviours(All()).Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours(All()))
            {
                Call(behaviour, "Update");
            }
            double scaled = seconds * Time.timeScale;
            foreach (var routine in routines.ToList())
            {
                if (routine.wait > 1e-9)
                {
                    routine.wait -= scaled;
                }
                // A coroutine stops only when its object is destroyed; in Unity, deactivating the
                // object also stops it, while here it keeps running.
                if (routine.owner.gameObject.destroyed || routine.wait <= 1e-9 && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        internal static IEnumerable<GameObject> All()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.ToList().SelectMany(child => Tree(child.gameObject)));
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        /// <summary>
        /// Calls a method of a script, private ones too. An exception is logged and play goes on, as in Unity.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            var found = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (found == null || behaviour.gameObject.destroyed)
            {
                return;
            }
            try
            {
                var result = found.Invoke(behaviour, args);
                if (result is IEnumerator body)
                {
                    Run(behaviour, body);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        /// <summary>
        /// As in Unity, a coroutine runs at once up to its first yield.
        /// </summary>
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.wait = routine.body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        internal static GameObject Spawn(GameObject prefab)
        {
            var copy = Copy(prefab, null);
            copy.name += "(Clone)";
            foreach (var behaviour in Behaviours(Tree(copy)))
            {
                Call(behaviour, "Awake");
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies fields as they are, so a script's reference to another
                // object in the prefab still points at the prefab's object, whereas Unity's
                // Instantiate redirects such references to the new copies.
                var clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        internal static void Remove(GameObject gameObject)
        {
            foreach (var behaviour in Behaviours(Tree(gameObject)))
            {
                Call(behaviour, "OnDestroy");
            }
            foreach (var g in Tree(gameObject))
            {
                g.destroyed = true;
            }
            var parent = gameObject.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(gameObject.transform);
            }
            roots.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs for an added script here, unlike Unity, which calls it at once on an
            // active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// The first object active in the hierarchy with that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A message with no receiver is silently dropped; Unity's default SendMessage logs an
        /// error then.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName)
        {
            Engine.Call(this, methodName);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>
        /// Keeps the local position and rotation, as Unity's SetParent(parent, false).
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            Engine.roots.Remove(gameObject);
            parent = newParent;
            // A null parent throws here; Unity's SetParent(null) moves the object back to the
            // scene root.
            newParent.children.Add(this);
        }

        /// <summary>
        /// A direct child by name, inactive ones too.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// A turn of angle degrees about axis.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360;
            float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            var v = axis * (float)(Math.Sin(half) / length);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public class Collider : Component
    {
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out var value) && value;
        }

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out var value) ? value : null;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public class TerrainData : Object
    {
        public SplatPrototype[] splatPrototypes;
    }

    public class SplatPrototype
    {
        public Texture2D texture;
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // A missing path gives a blank placeholder object here; Unity's Resources.Load returns
            // null.
            return Engine.Prefab(path);
        }
    }

    /// <summary>
    /// Kept in memory; a missing key reads 0 or "".
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int number ? number : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var value) && value is string text ? text : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Deferred as in Unity: the scene changes at the start of the next frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Debug.Log("load scene " + name);
            Engine.pendingScene = name;
        }

        public static void Quit()
        {
            // Only logs; Unity's Quit closes the player.
            Debug.Log("quit");
        }

        public static void OpenURL(string url)
        {
            // Only logs; Unity opens the URL in a browser.
            Debug.Log("open URL " + url);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true returned; Unity returns false for a parameter the
            // mixer does not expose.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
}
