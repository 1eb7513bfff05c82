// A stand-in of the parts of the Unity engine that the game's scripts call, so that they build and
// run outside the engine. It is no part of the game. Engine, at the bottom, is the host's side: the
// frame loop that the engine runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null check; Unity also gives false for an object that was destroyed.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// A GameObject leaves the object list at once, and anything else, such as a component, is
        /// left in place. Unity also removes a destroyed component, and it destroys either kind
        /// only after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            Engine.objects.Remove(o as GameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// No Awake or OnEnable is sent here, unlike Unity, which sends them as the component is
        /// added; Start comes with the next Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Checks activeSelf only, so a child of an inactive parent is still found; Unity finds
        /// only objects active in the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<KeyValuePair<IEnumerator, float>> coroutines = new List<KeyValuePair<IEnumerator, float>>();

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }
    }

    /// <summary>
    /// Translation only: position is the parent's position plus localPosition.
    /// </summary>
    public class Transform : Component
    {
        public Transform parent { get; private set; }

        public Vector3 localPosition;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// Keeps the world position, as the engine's default does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            position = world;
        }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = ~0;

        /// <summary>
        /// Ignores whether the Camera component is enabled; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject cam = Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == "MainCamera" && o.GetComponent<Camera>() != null);
                return cam == null ? null : cam.GetComponent<Camera>();
            }
        }
    }

    /// <summary>
    /// A blank placeholder of a picture.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A blank placeholder of a sound: a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;
        public int priority = 128;
        private float _startedAt = -1f;

        public bool isPlaying => enabled && gameObject.activeSelf && clip != null && _startedAt >= 0f && (loop || Time.time - _startedAt < clip.length);

        public void Play()
        {
            _startedAt = Time.time;
        }
    }

    /// <summary>
    /// Kept in memory only, so nothing outlives the process; Unity writes prefs to storage.
    /// </summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> saved = new SortedDictionary<string, object>();

        public static int GetInt(string key)
        {
            return saved.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            saved[key] = value;
        }

        public static string GetString(string key)
        {
            return saved.TryGetValue(key, out object value) && value is string s ? s : "";
        }

        public static void SetString(string key, string value)
        {
            saved[key] = value;
        }

        public static bool HasKey(string key)
        {
            return saved.ContainsKey(key);
        }
    }

    public static class Time
    {
        public static float deltaTime = Engine.frameSeconds;
        public static float timeScale = 1f;
        public static float time;
    }

    public enum KeyCode { LeftAlt, RightAlt }

    /// <summary>
    /// Fed by the host: keys released in the coming frame, the left mouse button and the axes held.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool mouse;

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouse;
        }

        /// <summary>
        /// An axis never set gives 0, and a set value comes back unchanged. Unity throws for an
        /// axis that is not set up and smooths keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspectorAttribute : Attribute { }

    /// <summary>
    /// The engine's frame loop. Each frame of frameSeconds seconds: Start once before an active behaviour's
    /// first Update, then FixedUpdate, Update, the coroutines and LateUpdate; a scene load takes
    /// effect at its end. The messages are found by name, as the engine does.
    /// </summary>
    public static class Engine
    {
        public const float frameSeconds = 0.02f;

        public static readonly List<GameObject> objects = new List<GameObject>();

        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void Frame()
        {
            Time.deltaTime = frameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> all = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in all.Where(Live).Where(started.Add).ToList())
            {
                Send(b, "Start");
            }
            // FixedUpdate is sent once a frame here; Unity sends it on its own fixed timestep,
            // which can be zero or several times in a frame.
            foreach (string message in new[] { "FixedUpdate", "Update", null, "LateUpdate" })
            {
                foreach (MonoBehaviour b in all.Where(b => started.Contains(b)))
                {
                    // A disabled behaviour gets neither messages nor coroutine steps here. In
                    // Unity its coroutines keep running while it is disabled, and deactivating its
                    // object stops them instead of holding them.
                    if (!Live(b))
                    {
                        continue;
                    }
                    if (message != null)
                    {
                        Send(b, message);
                        continue;
                    }
                    foreach (KeyValuePair<IEnumerator, float> c in b.coroutines.Where(c => Time.time >= c.Value).ToList())
                    {
                        if (b.coroutines.Remove(c))
                        {
                            Step(b, c.Key);
                        }
                    }
                }
            }
            Input.keysUp.Clear();
            SceneManager.LoadPending();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                Send(b, "OnApplicationQuit");
            }
        }

        internal static void Clear()
        {
            objects.Clear();
            started.Clear();
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        /// </summary>
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
                owner.coroutines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + Math.Max(wait, frameSeconds) - frameSeconds / 2f));
            }
        }

        private static bool Live(MonoBehaviour b)
        {
            return b.enabled && b.gameObject.activeSelf && objects.Contains(b.gameObject);
        }

        private static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(b, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>
    /// The build list and the builder of a scene belong to the host.
    /// </summary>
    public static class SceneManager
    {
        public static readonly List<string> buildList = new List<string>();
        public static Action<string> builder;
        private static string _active = "";
        private static string _pending;

        public static Scene GetActiveScene()
        {
            return new Scene { name = _active, buildIndex = buildList.IndexOf(_active) };
        }

        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            _pending = buildList[sceneBuildIndex];
        }

        /// <summary>
        /// The scene's objects go and the host builds the one asked for.
        /// </summary>
        public static void LoadPending()
        {
            if (_pending == null)
            {
                return;
            }
            Engine.Clear();
            _active = _pending;
            _pending = null;
            builder(_active);
        }
    }
}
