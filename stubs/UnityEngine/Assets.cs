// Stand-in for Unity's assets and the components that show or play them (Animator, Renderer,
// Material, Shader, ParticleSystem, AudioSource, Camera, CanvasGroup, Resources). Unity does not run
// here and nothing is drawn or heard: each keeps the state the game sets, and counts what it plays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    // What a controller asset holds for one state: its length (0: plays on), the state after it, and
    // timed events that call a method of the animator's object.
    public class AnimatorState
    {
        public float length;
        public string next;
        public (float time, string method, object argument)[] events;

        public AnimatorState(float length = 0, string next = null, params (float, string, object)[] events)
        {
            this.length = length;
            this.next = next;
            this.events = events;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    // Play queues a state for the animator's next update, as in Unity; the first call of a frame holds.
    public class Animator : Behaviour
    {
        public Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();
        public string state;
        string queued;
        float time;

        public void Play(string name)
        {
            if (state != name) Play(name, 0, 0);
        }

        public void Play(string name, int layer, float normalizedTime)
        {
            queued = queued ?? name;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }

        internal void Step()
        {
            if (queued != null)
            {
                state = queued;
                queued = null;
                time = 0;
            }
            if (state == null || !states.TryGetValue(state, out AnimatorState s)) return;
            float before = time;
            time += Time.deltaTime;
            foreach (var e in s.events.Where(e => e.time > before && e.time <= time)) MonoBehaviour.Send(gameObject, e.method, e.argument);
            if (s.length > 0 && time >= s.length) Play(s.next, 0, 0);
        }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> made = new Dictionary<string, Shader>();
        static Dictionary<string, int> ids = new Dictionary<string, int>();

        // The host makes the shaders that exist.
        public Shader(string name)
        {
            this.name = name;
            made[name] = this;
        }

        public static Shader Find(string name) { return made.TryGetValue(name, out Shader s) ? s : null; }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            scales = new Dictionary<string, Vector2>(source.scales);
            floats = new Dictionary<int, float>(source.floats);
        }

        public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(Shader.PropertyToID(property), out float f) ? f : 0; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool own;

        // The renderer's own copy, made on first use.
        public Material material
        {
            get
            {
                if (!own) sharedMaterial = new Material(sharedMaterial);
                own = true;
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public static int emitted;
        public int particleCount;
        bool emitting = true;

        public void Emit(int count)
        {
            particleCount += count;
            emitted += count;
        }

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public class AudioSource : Component
    {
        public static int played;
        public AudioClip clip;
        public float volume = 1;

        public void Play() { played++; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    // Looks straight down: world x and z map to screen x and y, 100 pixels a unit, centred.
    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.Running<Camera>().FirstOrDefault(); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x * 100, Screen.height / 2f + d.z * 100, -d.y);
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The host registers what the game loads; a game object registered here leaves the scene.
        public static void Add(string path, Object asset)
        {
            (asset as GameObject)?.Unlist();
            assets[path] = asset;
        }

        public static Object Load(string path, System.Type type) { return assets.TryGetValue(path, out Object a) ? a : null; }
    }
}
