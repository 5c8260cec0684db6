// The host: does Unity's part, which does not run here. It lays out the scene that the scene asset
// would hold (inspector values set on the project's own classes), registers the prefabs and animator
// states that the game loads, runs frames and feeds them the input of a script: each line
// `FRAMES [mouse X Y] [key NAME]...` holds that input for that many frames (no `mouse`: button up);
// `#` starts a comment. After each line it prints one status line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Host
{
    public static PlayerController player;
    public static Renderer wheel;
    public static TextMeshProUGUI scoreBoard;
    static Material spriteMaterial, hitMaterial, groundMaterial;
    static Dictionary<string, AnimatorState> states;
    static int sounds, particles;

    public static int Main(string[] args)
    {
        TextReader script = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Start();
        int number = 0;
        for (string line; (line = script.ReadLine()) != null;)
        {
            number++;
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Vector3? mouse = null;
            var keys = new List<KeyCode>();
            try
            {
                for (int i = 1; i < words.Length; i++)
                    if (words[i] == "mouse") mouse = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
                    else if (words[i] == "key") keys.Add(Enum.Parse<KeyCode>(words[++i]));
                    else throw new FormatException();
                Frames(int.Parse(words[0]), mouse, keys.ToArray());
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("line {0}: expected FRAMES [mouse X Y] [key NAME]..., got: {1}", number, line);
                return 2;
            }
            Console.WriteLine(Status());
        }
        return 0;
    }

    // A new run from scene 0 with a fixed seed.
    public static void Start(int seed = 1)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Random.InitState(seed);
        if (states == null) Assets();
        SceneManager.sceneLoader = index => Scene();
        Engine.Reset();
        sounds = AudioSource.played;
        particles = ParticleSystem.emitted;
    }

    public static void Frames(int count, Vector3? mouse = null, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            Input.Hold(mouse.HasValue, mouse ?? Input.mousePosition, keys);
            Engine.Step();
        }
    }

    public static string Status()
    {
        Transform stick = UIJoystick.Instance.transform.Find("Base");
        BaseActor[] units = Object.FindObjectsOfType<BatController>().Concat<BaseActor>(Object.FindObjectsOfType<SlimeController>()).ToArray();
        string status = string.Format(
            "t={0:0.00} {1} pos=({2:0.00},{3:0.00}) hp={4:0} bar={5:0.00} anim={6} punches={7} landed={8} kills={9} score={10:0} "
            + "ai={11} died={12} bats={13} units={14} near={15} sounds=+{16} particles=+{17} ads={18} joystick={19} wheel={20:0.00} board={21}",
            Time.time, GameStarter.Instance.gameState, player.transform.position.x, player.transform.position.z,
            player.GetRemainingHealth() * 300, player.transform.Find("UIGroup/Bar/Health").GetComponent<Image>().fillAmount,
            player.GetComponent<Animator>().state, player.punches, player.landed, player.killCount, player.playerScore,
            Object.FindObjectsOfType<AIPlayerController>().Count(l => !l.IsDead()), GameStarter.Instance.playerDied,
            GameStarter.Instance.batsKilled, units.Length, units.Count(l => (l.transform.position - player.transform.position).magnitude < 5),
            AudioSource.played - sounds, ParticleSystem.emitted - particles, AdsController.shown,
            stick.gameObject.activeSelf ? "on" + stick.Find("Knob").GetComponent<RectTransform>().anchoredPosition : "off",
            wheel.sharedMaterial.GetFloat("_MotionAmount"), (scoreBoard.text ?? "").Split('\n')[0]);
        sounds = AudioSource.played;
        particles = ParticleSystem.emitted;
        return status;
    }

    // What the project's assets hold: materials, animator states and the prefabs loaded by path.
    static void Assets()
    {
        spriteMaterial = new Material(new Shader("Sprites/Default"));
        hitMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Hit" };
        groundMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Ground" };
        states = new[] { "IDLE", "RUN", "BAT_DEATH", "SLIME_DEATH", "BOMB_BOOM" }.ToDictionary(l => l, l => new AnimatorState());
        for (int i = 1; i <= 3; i++)
            states["ATTACK" + i] = new AnimatorState(0.3f, "IDLE", (0.08f, "EnableHitFrame", true), (0.18f, "EnableHitFrame", false));

        GameObject canvas = Make("LoadingCanvas");
        canvas.AddComponent<CanvasGroup>();
        Make("White", Make("Set", canvas.transform).transform);
        Resources.Add("Prefabs/LoadingCanvas", canvas);
        GameObject bush = Make("Bush");
        Add<SpriteRenderer>(bush, "sharedMaterial", spriteMaterial);
        Resources.Add("Prefabs/Bush", bush);
        Resources.Add("Prefabs/Bat", Actor<BatController>(Make("Bat"), 0, 10, 0, 0, 4).gameObject);
        Resources.Add("Prefabs/Slime", Actor<SlimeController>(Make("Slime"), 0, 10, 0, 0, 4).gameObject);
    }

    // Scene 0, laid out again on every load.
    static void Scene()
    {
        GameObject audio = Make("AudioManager");
        Add<AudioManager>(audio, "sources", Enumerable.Range(0, 4).Select(i => audio.AddComponent<AudioSource>()).ToList(),
            "keyValueClips", new[] { "hit", "miss" }.Select(k => new AudioManager.KeyValueAudioClips { key = k, clips = { new AudioClip { name = k } } }).ToList());
        GameObject effects = Make("ParticleManager");
        Add<ParticleManager>(effects, "particles", new[] { "hit", "rundust" }.Select(k => new ParticleManager.KeyValuePairParticle
            { key = k, particleSet = new[] { Make(k, effects.transform).AddComponent<ParticleSystem>() } }).ToList());

        Transform fighters = Make("Fighters").transform;
        player = Fighter<PlayerController>("Player", fighters, null);
        GameObject rig = Make("CameraRig", null, new Vector3(0, 10, 0));
        CameraController follow = Add<CameraController>(rig, "target", player.transform, "speed", 3f,
            "camera", Make("Main Camera", rig.transform).AddComponent<Camera>());
        player.gameCamera = follow;
        for (int i = 0; i < 9; i++) Fighter<AIPlayerController>("AI" + i, fighters, player.transform);

        Add<EnvironmentController>(Make("Environment"), "targetTransform", player.transform, "targetMaterial", groundMaterial,
            "groundSets", new[] { "grass", "sand" }.Select(k => new EnvironmentController.GroundTextureSet
            { key = k, texture = new Texture { name = k }, tiling = new Vector2(4, 4) }).ToArray());
        GameObject ground = Make("Ground");
        var tiles = new List<GameObject>();
        for (int x = -10; x <= 10; x += 10)
            for (int z = -10; z <= 10; z += 10)
            {
                tiles.Add(Make("Tile", ground.transform, new Vector3(x, 0, z)));
                Add<SpriteRenderer>(tiles.Last(), "sharedMaterial", groundMaterial);
            }
        Add<GroundController>(ground, "targetPlayer", player.transform, "grounds", tiles);

        GameObject stick = Make("Joystick");
        RectTransform stickBase = UI("Base", stick.transform);
        stickBase.gameObject.SetActive(false);
        Add<UIJoystick>(stick, "joystickBase", stickBase, "knob", UI("Knob", stickBase));

        Actor<BombController>(Make("Bomb", null, new Vector3(0.3f, 0, 0)), 0, 60, 0, 0, 0, "boostPlayer", player);
        GameObject coin = Make("Coin", null, new Vector3(-1, 0, 0.5f));
        Add<SphereCollider>(coin, "radius", 0.1f, "isTrigger", true);
        Add<CoinController>(coin, "particle", Make("Sparkle", coin.transform, new Vector3(0, 0.2f, 0)).AddComponent<ParticleSystem>());
        GameObject wheelObject = Make("Wheel", null, new Vector3(0, 0, -20));
        wheelObject.AddComponent<Rigidbody>();
        wheel = Add<Renderer>(wheelObject, "sharedMaterial", new Material(new Shader("Hidden/Post FX/Motion Vectors")));
        Add<ExampleWheelController>(wheelObject, "acceleration", 50f, "motionVectorRenderer", wheel);

        scoreBoard = Make("ScoreBoard").AddComponent<TextMeshProUGUI>();
        Transform zone = Make("Zone").transform;
        zone.localScale = new Vector3(6, 1, 6);
        Add<GameStarter>(Make("GameStarter"), "cameraController", follow, "scoreBoard", scoreBoard, "zoneTransform", zone,
            "flags", new[] { new Sprite { name = "flagA" }, new Sprite { name = "flagB" } });
    }

    // A fighter with the children the code finds: RIP, Shadow, the aura levels, the UI group with
    // health bar, name, flag and damage text, a body collider on layer 30 and a hit collider.
    static T Fighter<T>(string name, Transform parent, Transform target) where T : PlayerController
    {
        GameObject g = Make(name, parent);
        Make("RIP", g.transform).SetActive(false);
        Make("Shadow", g.transform);
        Transform aura = Make("Aura", Make("GroundPivot", g.transform).transform).transform;
        foreach (string level in new[] { "Lv2", "Lv3" })
        {
            ParticleSystem.EmissionModule emission = Make(level, aura).AddComponent<ParticleSystem>().emission;
            emission.enabled = false;
        }
        Transform ui = Make("UIGroup", g.transform).transform;
        Make("TextName", ui).AddComponent<TextMeshProUGUI>();
        Make("Flag", ui).AddComponent<Image>();
        GameObject bar = Make("Health", Make("Bar", ui).transform);
        bar.AddComponent<Image>();
        bar.AddComponent<HealthBarControl>();
        RectTransform text = UI("DamageText", ui);
        text.gameObject.AddComponent<TextMeshProUGUI>();
        text.gameObject.SetActive(false);
        GameObject hit = Make("Hit", g.transform, new Vector3(0.15f, 0, 0));
        Add<SphereCollider>(hit, "radius", 0.1f, "isTrigger", true);
        hit.AddComponent<HitColliderController>();
        hit.SetActive(false);
        return Actor<T>(g, 30, 300, 2, 10, target == null ? 12 : 10, "target", target, "hitCollider", hit,
            "radiusEnemy", 0.25f, "hitDamageDisplayPool", new List<GameObject> { text.gameObject });
    }

    // A unit: rigidbody, sprite, animator and a body collider one level below, with its stats.
    static T Actor<T>(GameObject g, int layer, float health, float defence, float damage, float speed, params object[] fields) where T : BaseMovementUnit
    {
        g.AddComponent<Rigidbody>();
        GameObject body = Make("Body", g.transform);
        body.layer = layer;
        Add<SphereCollider>(body, "radius", 0.1f);
        return Add<T>(g, fields.Concat(new object[] { "healthPoints", health, "defensePoints", defence, "damage", damage, "speed", speed,
            "hitMaterial", hitMaterial, "cacheSpriteRenderer", Add<SpriteRenderer>(g, "sharedMaterial", spriteMaterial),
            "selfAnimator", Add<Animator>(g, "states", states) }).ToArray());
    }

    static GameObject Make(string name, Transform parent = null, Vector3 at = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = at;
        return g;
    }

    static RectTransform UI(string name, Transform parent)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        return (RectTransform)g.transform;
    }

    // Adds a component and sets its fields by name, as the inspector does.
    static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    // Sets a field by name, serialized or inherited, as the inspector does.
    public static void Set(object o, string field, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        FieldInfo f;
        for (Type t = o.GetType(); (f = t.GetField(field, flags)) == null; t = t.BaseType) { }
        f.SetValue(o, value);
    }
}
