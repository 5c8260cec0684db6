// Stand-in for Unity's player loop, coroutines and scene loading. Unity does not run here: the host
// calls Engine.Step once a frame, and gives SceneManager the code that lays scene 0 out.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        static List<Routine> routines = new List<Routine>();
        internal static int sceneToLoad = -1;

        // A coroutine runs to its first yield at once, then resumes once a frame after its wait.
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            r.frame = Time.frameCount;
            if (!r.body.MoveNext()) routines.Remove(r);
            else r.until = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
        }

        // One frame: Start, FixedUpdate, physics, Update, coroutines, animators, LateUpdate, destroys.
        public static void Step()
        {
            Time.frameCount++;
            foreach (MonoBehaviour b in Object.Running<MonoBehaviour>())
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            Call("FixedUpdate");
            Physics.Step();
            Call("Update");
            foreach (Routine r in routines.ToList())
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < Time.frameCount && Time.time >= r.until) Resume(r);
            foreach (Animator a in Object.Running<Animator>()) a.Step();
            Call("LateUpdate");
            Input.EndFrame();
            foreach (Object o in Object.doomed) if (o is GameObject g) g.Kill(); else o.destroyed = true;
            Object.doomed.Clear();
            if (sceneToLoad >= 0) Load(root => !root.keep);
            Object.objects.RemoveAll(g => g.destroyed);
            Object.live.RemoveAll(c => c.destroyed);
        }

        static void Call(string method)
        {
            foreach (MonoBehaviour b in Object.Running<MonoBehaviour>()) if (b.started) b.Send(method);
        }

        // Destroys the chosen root objects and lays the scene out again.
        static void Load(System.Func<GameObject, bool> unload)
        {
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (GameObject root in Object.objects.Where(g => !g.destroyed && g.transform.parent == null && unload(g)).ToList()) root.Kill();
            SceneManagement.SceneManager.sceneLoader(index);
        }

        // A fresh start, as a new run of the player: everything goes, kept objects too.
        public static void Reset()
        {
            routines.Clear();
            Time.frameCount = 0;
            Input.Hold(false, Vector3.zero);
            Input.EndFrame();
            sceneToLoad = 0;
            Load(root => true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Lays out the scene of the given index (the host's part).
        public static System.Action<int> sceneLoader;

        // Takes effect at the end of the frame.
        public static void LoadScene(int index) { Engine.sceneToLoad = index; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
