/*
 * Stand-in for the Unity engine (not Unity's code): the host's part that runs frames in Unity's
 * order (Start, FixedUpdate, trigger messages, Update, coroutines, LateUpdate, then Destroy and scene
 * loads), copies prefabs for Instantiate and loads scenes that the host registers by build index.
 * Time is simulated: each frame adds one fixed step of 0.02 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine // host
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int frame, levelFrame, pendingScene = -1;
        static bool inFrame;

        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        public static int RunningCoroutines { get { return coroutines.Count; } }

        // An object outside the scene: it gets no messages and FindObjectOfType never finds it.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            roots.Remove(go);
            return go;
        }

        public static void Reset()
        {
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            touching.Clear();
            builders.Clear();
            frame = levelFrame = 0;
            pendingScene = -1;
            Input.Clear();
            Random.InitState(1);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            inFrame = true;
            frame++;
            for (var fresh = Behaviours(false); fresh.Count > 0; fresh = Behaviours(false))
                foreach (var b in fresh)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // FixedUpdate is sent exactly once per frame here, whereas Unity runs it zero or more
            // times per frame as real time builds up.
            SendAll("FixedUpdate");
            Triggers();
            SendAll("Update");
            // A coroutine is dropped only when its owner is destroyed; Unity also stops it when
            // the owner's object is deactivated.
            foreach (var c in coroutines.ToArray())
                if (c.owner.destroyed) coroutines.Remove(c);
                else if (c.frame < frame && Time.time >= c.resumeAt) { coroutines.Remove(c); Resume(c); }
            SendAll("LateUpdate");
            foreach (var o in pendingDestroy.ToArray()) Remove(o);
            pendingDestroy.Clear();
            inFrame = false;
            LoadPending();
        }

        // A load asked for during a frame waits for the frame's end; the host's own loads at once.
        internal static void LoadScene(int index)
        {
            pendingScene = index;
            if (!inFrame) LoadPending();
        }

        static void LoadPending()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (var root in roots.ToArray()) Remove(root);
            coroutines.Clear();
            touching.Clear();
            levelFrame = frame;
            builders[index]();
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to what is removed, unlike in Unity.
        /// </summary>
        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext()) return;
            var wait = c.routine.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds counts as a one-frame wait, so a yielded nested
            // IEnumerator is not run, unlike in Unity.
            c.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
            c.frame = frame;
            coroutines.Add(c);
        }

        // Active behaviours in hierarchy order, the started ones or those not yet started.
        static List<MonoBehaviour> Behaviours(bool started)
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in roots.ToArray())
                foreach (var b in root.GetComponentsInChildren<MonoBehaviour>())
                    if (b.started == started) list.Add(b);
            return list;
        }

        static void SendAll(string message)
        {
            foreach (var b in Behaviours(true))
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void SendTrigger(Collider2D to, Collider2D other, string message)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour b) Send(b, message, other);
        }

        // Circles that overlap, one of them on an object with a Rigidbody2D, enter once and exit
        // when they part or one of them is gone.
        static void Triggers()
        {
            var colliders = new List<Collider2D>();
            foreach (var root in roots.ToArray()) colliders.AddRange(root.GetComponentsInChildren<Collider2D>());
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector2 apart = a.transform.position - b.transform.position;
                    // Neither the colliders' trigger setting nor their layers are checked, so any
                    // overlap sends the trigger messages; Unity sends them only when one of the
                    // two colliders is a trigger.
                    if ((a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>()) && apart.magnitude < a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach (var (a, b) in touching.ToArray())
                if (!now.Contains((a, b)))
                {
                    touching.Remove((a, b));
                    SendTrigger(a, b, "OnTriggerExit2D");
                    SendTrigger(b, a, "OnTriggerExit2D");
                }
            foreach (var (a, b) in now)
                if (!touching.Contains((a, b)))
                {
                    touching.Add((a, b));
                    SendTrigger(a, b, "OnTriggerEnter2D");
                    SendTrigger(b, a, "OnTriggerEnter2D");
                }
        }

        // Copies the original's whole hierarchy; public fields that point into it point at the copy.
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
            roots.Add(copy);
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            if (copy.activeSelf)
                foreach (var b in copy.GetComponentsInChildren<MonoBehaviour>()) Send(b, "Awake");
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var from = source.transform;
            var to = (Transform)Activator.CreateInstance(from.GetType());
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            var go = new GameObject(source.name, to);
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[from] = to;
            foreach (var c in source.components)
                if (c != from)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType());
                    go.Attach(n);
                    map[c] = n;
                }
            foreach (var child in from.children)
            {
                var t = Copy(child.gameObject, map).transform;
                t.parentT = to;
                to.children.Add(t);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is IList list && (value is Array || value.GetType().IsGenericType))
            {
                var result = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                    if (value is Array) result[i] = CopyValue(list[i], map);
                    else result.Add(CopyValue(list[i], map));
                return result;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }

        public static void Register(int sceneBuildIndex, System.Action build) { Engine.builders[sceneBuildIndex] = build; } // host
    }
}
