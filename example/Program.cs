// The start: does the engine's part for the game. It builds scene 0 on the engine's stand-in, runs the
// player loop at 60 frames a second and feeds it the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Reads one command per line until standard input ends or the game calls Application.Quit,
    /// which sets Host.Quit; Quit is checked before each read.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// Can be called again to restart, since Host.Reset drops every object and callback of an
    /// earlier run and rereads PlayerPrefs. LoadScene only records index 0, so the Frame call here
    /// runs no scripts and builds the scene at its end. Awake and Start of the new objects run on
    /// the next frame, the first wait, tap or key.
    /// </summary>
    public static void Start()
    {
        // Makes float.Parse and ToString use a dot for decimals on any machine, so commands and
        // printed numbers read the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        Host.Scenes.Add(BuildScene);
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Runs seconds times 60 frames, rounded: wait 1.5 runs 90 frames, wait 0.01 runs
                // 1, and wait 0.005 runs none. It stops early once the game quits.
                for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0 && !Host.Quit; i--)
                {
                    Host.Frame();
                }
                break;
            case "tap":
                // X and Y are screen pixels; tap 240 400 is the centre of the 480 by 800 screen,
                // straight below the camera at world x 0, z 0. The press lasts one frame.
                Host.Tap(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "click":
                // Find sees only active objects, so a hidden button is reported as not shown; a
                // shown one has its listeners run at once, without stepping a frame.
                GameObject button = GameObject.Find(words[1]);
                if (button && button.GetComponent<Button>() != null)
                {
                    button.GetComponent<Button>().onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("no button " + words[1] + " is shown");
                }
                break;
            case "key":
                // The key counts as held for exactly one frame, and Input.GetKey compares the name
                // as typed.
                Host.Key(words[1]);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("commands: wait SECONDS, tap X Y, click NAME, key NAME, look");
                break;
        }
    }

    static void Look()
    {
        foreach (Graphic ui in Object.FindObjectsOfType<Graphic>().Where(g => g.color.a > 0))
        {
            Console.WriteLine(ui is Text text ? "text: " + text.text : "image: " + ui.gameObject.name);
        }
        GameObject bar = GameObject.Find("ProgressBar");
        if (bar)
        {
            // The power is the z scale of the ProgressBar's first child, the Slider made in
            // BuildScene.
            Console.WriteLine("power: " + bar.transform.GetChild(0).localScale.z.ToString("0.00"));
        }
        foreach (string name in new[] { "BreadLarge", "BreadMedium", "BreadSmall", "LeaderboardButton" }.Where(n => GameObject.Find(n)))
        {
            Console.WriteLine("shown: " + name);
        }
        foreach (BugController bug in Object.FindObjectsOfType<BugController>())
        {
            Console.WriteLine(bug.BugType + " " + bug.State + " at " + OnScreen(bug.transform));
        }
        foreach (BugDeadController dead in Object.FindObjectsOfType<BugDeadController>())
        {
            Console.WriteLine("dead bug at " + OnScreen(dead.transform) + ", height " + dead.transform.position.y.ToString("0.00"));
        }
        foreach (BlotController blot in Object.FindObjectsOfType<BlotController>())
        {
            Console.WriteLine("blot at " + OnScreen(blot.transform) + ", size " + blot.transform.localScale.x.ToString("0.00"));
        }
    }

    /// <summary>
    /// Maps a world position to screen pixels through the main camera. With the camera from
    /// BuildScene, one pixel is 2 × 10 / 800 = 0.025 units, so world x 1, z 2 prints as 1 / 0.025 +
    /// 240 = 280 and 2 / 0.025 + 400 = 480.
    /// </summary>
    static string OnScreen(Transform transform)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
        return point.x.ToString("0") + " " + point.y.ToString("0");
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        return o;
    }

    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static void BuildScene()
    {
        GameManager game = Make<GameManager>("GameManager");
        game.StartWait = 1f;
        game.SpawnWait = 1f;
        game.WaveWait = 2f;
        game.SpawnRadius = 4.5f;
        game.BugPrefabs = new[] { Bug("Cockroach", BugController.BugType_t.COCKROACH) };
        game.LedybugPrefab = Bug("Ladybug", BugController.BugType_t.LADYBUG);
        Make<AdmobManager>("AdmobManager");
        Make<GooglePlayManager>("GooglePlayManager");
        Make<TapController>("TapController");

        SoundsManager sounds = Make<SoundsManager>("SoundsManager");
        sounds.ClickSound = Make<AudioSource>("Click", sounds.transform);
        sounds.RoachesSound = Make<AudioSource>("Roaches", sounds.transform);
        sounds.RoachesSound.loop = true;
        sounds.GameOverSound = Make<AudioSource>("GameOver", sounds.transform);
        sounds.EatingSound = Make<AudioSource>("Eating", sounds.transform);
        sounds.EatingSound.loop = true;

        Transform canvas = Make("Canvas").transform;
        GuiManager gui = Make<GuiManager>("GuiManager");
        // The first entry is the title image and the second the game over text; the rest are empty
        // labels, and every entry shows and hides at speed 2.
        gui.TextParams = new[] { Make<Image>("Title", canvas), Label("game over", canvas), Label("", canvas), Label("", canvas),
            Label("", canvas), Label("", canvas), Label("", canvas) }.Select(ui => new TextParams_t { UI = ui, ShowSpeed = 2f, HideSpeed = 2f }).ToArray();
        Make<Button>("LeaderboardButton", canvas).onClick.AddListener(gui.OnLeaderboardButtonClick);
        Make<Renderer>("Slider", Make("ProgressBar").transform);

        GameObject bread = Make("Bread");
        bread.tag = "Eat";
        bread.layer = LayerMask.NameToLayer("Eat");
        bread.AddComponent<EatController>();
        // The bread has no rigidbody, so the host reports its contacts only with objects that have
        // one, such as the bugs.
        bread.AddComponent<Collider>().radius = 1f;
        Make("BreadLarge", bread.transform);
        Make("BreadMedium", bread.transform);
        Make("BreadSmall", bread.transform);

        Collider boundary = Make<Collider>("Boundary");
        boundary.radius = 5.5f;
        boundary.isTrigger = true;
        boundary.gameObject.AddComponent<DestroyByBoundary>();

        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, 0);
        // Tagged MainCamera so Camera.main finds it; size 10 over 800 pixels gives 0.025 units a
        // pixel, so the screen spans 12 by 20 units around the origin.
        camera.AddComponent<Camera>().orthographicSize = 10f;
    }

    static Graphic Label(string words, Transform canvas)
    {
        Text text = Make<Text>("Text", canvas);
        text.text = words;
        return text;
    }

    /// <summary>
    /// Builds a bug prefab and its dead-bug prefab; the dead one comes first so BugDeadPrefabs can
    /// refer to it. Host.Prefab takes both trees out of the live objects, so they get no messages
    /// and Find does not see them.
    /// </summary>
    static GameObject Bug(string name, BugController.BugType_t type)
    {
        GameObject dead = Make("Dead" + name);
        dead.AddComponent<BugDeadController>().FallSpeed = 0.5f;
        Make<BlotController>("Blot", dead.transform).EvaporateSpeed = 0.5f;

        GameObject root = Make(name);
        root.AddComponent<Rigidbody>();
        BugController bug = root.AddComponent<BugController>();
        bug.BugType = type;
        bug.MoveSpeed = 1f;
        bug.RotateSpeed = 90f;
        bug.BugDeadPrefabs = new[] { Host.Prefab(dead) };
        GameObject body = Make("Body", root.transform);
        // The collider sits on the Body child; the host finds the root's Rigidbody through the
        // parent and sends contact messages to the root's scripts as well.
        body.AddComponent<Collider>().radius = 0.3f;
        Animation animation = body.AddComponent<Animation>();
        animation.AddClip("Run");
        animation.AddClip("Eat");
        return Host.Prefab(root);
    }
}
