// Stand-in for the engine (UnityEngine): objects, components, coroutines, sphere physics and the small
// services that src/ calls, written from those calls. Host.cs holds the player loop that drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() =>
            Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original);
            copy.transform.rotation = rotation;
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            Transform from = original.transform, to = copy.transform;
            to.position = from.position;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
            foreach (Component component in original.components)
            {
                // Fields are copied as they are, so a field that refers to an object inside the
                // original still refers to it, whereas Unity points such references at the
                // matching part of the copy.
                Component c = (Component)component.MemberwiseClone();
                c.gameObject = copy;
                if (c is Animation animation)
                {
                    animation.states = animation.states.Select(s => new AnimationState { name = s.name, speed = s.speed }).ToList();
                }
                copy.components.Add(c);
            }
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject).transform.parent = to;
            }
            return copy;
        }

        public static void Destroy(GameObject obj) => Host.Destroying.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool active = true, kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.Objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        public static GameObject Find(string name) => Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            coroutine.Step();
            Host.Coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        /// <summary>
        /// Only a destroyed owner ends a coroutine here; Unity also stops it when the owner's
        /// object is deactivated.
        /// </summary>
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;

        internal bool Ready => wait is WaitForSeconds w ? Time.time >= w.until : !(wait is Coroutine c) || c.done;

        internal void Step()
        {
            done = !routine.MoveNext();
            wait = done ? null : routine.Current;
        }
    }

    public class WaitForSeconds
    {
        internal float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public class Transform : Component
    {
        Vector3 mPosition;
        Quaternion mRotation = Quaternion.identity;
        Transform mParent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => mPosition;
            set
            {
                Vector3 delta = value - mPosition;
                mPosition = value;
                foreach (Transform child in children)
                {
                    child.position += delta;
                }
            }
        }

        public Quaternion rotation
        {
            get => mRotation;
            set
            {
                Quaternion delta = value * Quaternion.Inverse(mRotation);
                mRotation = value;
                foreach (Transform child in children)
                {
                    child.rotation = delta * child.rotation;
                    child.position = mPosition + delta * (child.position - mPosition);
                }
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => mParent;
            set
            {
                mParent?.children.Remove(this);
                mParent = value;
                value?.children.Add(this);
            }
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
        public Transform GetChild(int index) => children[index];
    }

    public class Collider : Component
    {
        /// <summary>
        /// Every collider is a sphere of this radius, where Unity has separate box, sphere, capsule
        /// and mesh colliders.
        /// </summary>
        public float radius = 0.5f;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class Rigidbody : Component
    {
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        /// <summary>
        /// Moves the body at once; no gravity, forces or velocity act on it.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public void AddClip(string name) => states.Add(new AnimationState { name = name });
        public IEnumerator GetEnumerator() => states.GetEnumerator();

        public void Play(string name)
        {
            // Nothing is drawn.
        }
    }

    public class Material
    {
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // A sound without loop reports not playing straight after Play, while Unity reports it
            // playing until the clip ends.
            isPlaying = loop;
            Console.WriteLine("sound: " + gameObject.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Console.WriteLine("sound stopped: " + gameObject.name);
            }
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        float Scale => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Ignores the camera's rotation: it maps pixels as an orthographic camera looking straight
        /// down the y axis, with the screen point's z as the depth below the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position +
            new Vector3((p.x - Screen.width / 2f) * Scale, -p.z, (p.y - Screen.height / 2f) * Scale);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / Scale + Screen.width / 2f, d.z / Scale + Screen.height / 2f, -d.y);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second for every frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<string> keys = new HashSet<string>();
        internal static bool mouseDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(string name) => keys.Contains(name);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public static class Application
    {
        public static void Quit() => Host.Quit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 800 pixels.
        /// </summary>
        public static int width => 480;
        public static int height => 800;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        /// <summary>
        /// Kept as tab-separated lines in a text file in the working directory, read once and
        /// reread only after Reload.
        /// </summary>
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        internal static void Reload() => prefs = null;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static class LayerMask
    {
        static List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string name)
        {
            // An unknown name is added as a new layer, where Unity returns -1 for a layer that is
            // not defined.
            if (!layers.Contains(name))
            {
                layers.Add(name);
            }
            return layers.IndexOf(name);
        }

        public static int GetMask(string name) => 1 << NameToLayer(name);
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Object.FindObjectsOfType<Collider>()
            .Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c.transform.position, start, end) <= c.radius);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Object.FindObjectsOfType<Collider>()
            .Where(c => (c.transform.position - position).magnitude <= c.radius + radius).ToArray();

        static float Distance(Vector3 point, Vector3 start, Vector3 end)
        {
            Vector3 line = end - start;
            float t = Mathf.Clamp01(Vector3.Dot(point - start, line) / Math.Max(line.sqrMagnitude, 1e-6f));
            return (start + line * t - point).magnitude;
        }
    }
}
