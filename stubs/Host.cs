// Stand-in for the engine's player loop, scene manager and UI types (UnityEngine): the host program
// registers its scenes, feeds input and runs one frame at a time with a fixed delta.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<Action> Scenes = new List<Action>();
        public static bool Quit;
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static List<GameObject> Destroying = new List<GameObject>();
        internal static int LoadingScene = -1;
        internal static List<Action> Later = new List<Action>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;

        public static void Reset()
        {
            foreach (GameObject o in Objects.ToList())
            {
                Kill(o);
            }
            Coroutines.Clear();
            Destroying.Clear();
            Later.Clear();
            contacts.Clear();
            Scenes.Clear();
            Quit = false;
            frameCount = 0;
            Time.time = 0;
            PlayerPrefs.Reload();
        }

        public static GameObject Prefab(GameObject root)
        {
            Objects.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                Prefab(child.gameObject);
            }
            return root;
        }

        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            Frame();
        }

        public static void Key(string name)
        {
            Input.keys.Add(name);
            Frame();
        }

        public static void Frame()
        {
            Time.time = ++frameCount * Time.deltaTime;
            Action[] later = Later.ToArray();
            Later.Clear();
            Array.ForEach(later, a => a());
            List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            // Awake and Start both run at the start of the first frame after an object exists,
            // whereas Unity calls Awake as soon as a component is created or instantiated.
            foreach (MonoBehaviour b in live.Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            live.ForEach(b => Send(b, "FixedUpdate"));
            Contacts();
            live.ForEach(b => Send(b, "Update"));
            foreach (Coroutine c in Coroutines.ToList())
            {
                if (!c.owner)
                {
                    c.done = true;
                }
                else if (c.Ready)
                {
                    c.Step();
                }
            }
            Coroutines.RemoveAll(c => c.done);

            Destroying.ForEach(Kill);
            Destroying.Clear();
            if (LoadingScene >= 0)
            {
                Objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Kill);
                Scenes[LoadingScene]();
                LoadingScene = -1;
            }
            Input.keys.Clear();
            Input.mouseDown = false;
        }

        static void Kill(GameObject o)
        {
            o.destroyed = o.transform.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            o.transform.children.ToList().ForEach(c => Kill(c.gameObject));
            o.transform.parent = null;
            Objects.Remove(o);
        }

        static void Contacts()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Every collider counts as a sphere of its radius, and a pair touches when
                    // either side has a rigidbody and the spheres overlap.
                    if ((a.attachedRigidbody || b.attachedRigidbody) &&
                        (a.transform.position - b.transform.position).magnitude <= a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !contacts.Contains(p)))
            {
                Report(a, b, "Enter");
                Report(b, a, "Enter");
            }
            foreach ((Collider a, Collider b) in contacts.Where(p => !now.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)))
            {
                Report(a, b, "Exit");
                Report(b, a, "Exit");
            }
            contacts = now;
        }

        static void Report(Collider self, Collider other, string phase)
        {
            Rigidbody otherBody = other.attachedRigidbody, body = self.attachedRigidbody;
            object arg = self.isTrigger || other.isTrigger ? other : new Collision { gameObject = otherBody ? otherBody.gameObject : other.gameObject };
            string message = (arg is Collider ? "OnTrigger" : "OnCollision") + phase;
            List<Component> targets = self.gameObject.components.ToList();
            if (body && body.gameObject != self.gameObject)
            {
                targets.AddRange(body.gameObject.components);
            }
            targets.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, arg));
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!b || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // An exception thrown by a script message leaves Frame here and ends the host loop,
            // while Unity logs it and goes on with the frame.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.LoadingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
