// Stand-in for the Unity engine's player loop and scene loading (UnityEngine.SceneManagement): the
// host calls Engine.Frame once a frame, 60 frames a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene and runs its frames: Awake and Start for new scripts, FixedUpdate with the
    /// physics step every 0.02 s of scaled time, Update, coroutines, LateUpdate.
    /// </summary>
    public static class Engine
    {
        private const float FrameTime = 1f / 60f, FixedTime = 0.02f;

        internal static readonly List<Component> scene = new List<Component>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static Action load;
        private static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static double now, fixedNow;
        private static int frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
            public int frame;
        }

        public static void Frame()
        {
            frame++;
            now += FrameTime * Time.timeScale;
            Time.time = (float)now;
            StartFresh();
            while (fixedNow + FixedTime <= now + 1e-9)
            {
                fixedNow += FixedTime;
                Call("FixedUpdate");
                var boxes = scene.OfType<BoxCollider2D>().Where(b => b.gameObject.activeInHierarchy).ToList();
                foreach (var body in scene.OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToList())
                {
                    body.Step(FixedTime, boxes);
                }
            }
            Call("Update");
            Resume(false);
            Call("LateUpdate");
            Resume(true);
            foreach (var g in doomed.ToList())
            {
                DestroyNow(g);
            }
            doomed.Clear();
            if (load != null)
            {
                Action build = load;
                load = null;
                foreach (var c in scene)
                {
                    c.destroyed = c.gameObject.destroyed = true;
                }
                scene.Clear();
                fresh.Clear();
                routines.Clear();
                build();
                StartFresh();
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Takes an object and its children out of the scene, to be copied by Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject obj)
        {
            obj.inScene = false;
            foreach (var c in obj.components)
            {
                scene.Remove(c);
                fresh.Remove(c as MonoBehaviour);
            }
            foreach (var child in obj.transform.children)
            {
                Prefab(child.gameObject);
            }
            return obj;
        }

        internal static void Add(Component c)
        {
            scene.Add(c);
            if (c is MonoBehaviour b)
            {
                fresh.Add(b);
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                Component c2 = (Component)c.Copy();
                map[c] = c2;
                copy.Attach(c2);
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void DestroyNow(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            g.destroyed = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                scene.Remove(c);
            }
            foreach (var child in g.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        /// <summary>
        /// Awake for every new script that is active, then Start for each, until none is left.
        /// </summary>
        private static void StartFresh()
        {
            List<MonoBehaviour> ready;
            while ((ready = fresh.Where(b => b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                fresh.RemoveAll(ready.Contains);
                ready.ForEach(b => Send(b, "Awake"));
                foreach (var b in ready)
                {
                    Send(b, "Start");
                    b.started = true;
                }
            }
        }

        private static void Call(string method)
        {
            foreach (var b in scene.OfType<MonoBehaviour>().Where(b => b.started).ToList())
            {
                Send(b, method);
            }
        }

        /// <summary>
        /// Calls a script's method by name, if it has one; an exception is logged and the frame
        /// goes on.
        /// </summary>
        internal static void Send(MonoBehaviour b, string method, object argument = null)
        {
            if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                m?.Invoke(b, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        private static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
            }
            else if (r.body.Current is WaitForSeconds w)
            {
                r.until = Time.time + w.seconds;
            }
        }

        /// <summary>
        /// Resumes the coroutines whose wait is over: those waiting for the end of the frame, or the
        /// others, which wait at least to the next frame.
        /// </summary>
        private static void Resume(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (endOfFrame ? r.body.Current is WaitForEndOfFrame
                    : !(r.body.Current is WaitForEndOfFrame) && r.frame < frame && Time.time >= r.until)
                {
                    Step(r);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>
        /// Names the builder of a scene (host side), as a build's scene list does.
        /// </summary>
        public static void Register(int index, Action build)
        {
            builders[index] = build;
        }

        /// <summary>
        /// At the end of the frame, clears the scene and builds scene index anew.
        /// </summary>
        public static void LoadScene(int index)
        {
            Engine.load = builders[index];
        }
    }
}
