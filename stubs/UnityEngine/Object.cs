/*
 * Stand-in for the Unity engine (not Unity's code): objects, game objects, components and nested
 * transforms, with only the members the game's scripts call, written from those callers. Members
 * marked "host" are for the program that drives the engine (the example and the tests).
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only the bool conversion reads this flag; == is not overloaded, so a destroyed object
        /// compared with null gives false here, while Unity counts it as null.
        /// </summary>
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // False for null and for a destroyed object.
        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        // The object goes at the end of the frame.
        public static void Destroy(Object obj) { Engine.pendingDestroy.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var root in Engine.roots.ToArray())
            {
                var found = root.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get; private set; } = true; // host

        internal bool activeInHierarchy { get { return activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }

        internal bool InScene
        {
            get
            {
                var root = transform;
                while (root.parentT != null) root = root.parentT;
                return !destroyed && Engine.roots.Contains(root.gameObject);
            }
        }

        // A new object stands at the root of the scene.
        public GameObject(string name = "New Game Object") : this(name, new Transform()) { Engine.roots.Add(this); }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) transform = t;
            components.Add(c);
        }

        /// <summary>
        /// This only sets the flag: no OnEnable or OnDisable is sent, and a first activation sends
        /// no Awake, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            if (c is UI.Image && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
            Attach(c);
            if (c is MonoBehaviour b && InScene && activeInHierarchy) Engine.Send(b, "Awake");
            return c;
        }

        // A UI element's object holds a RectTransform in place of its Transform.
        void ReplaceTransform(RectTransform rt)
        {
            var old = transform;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var child in rt.children) child.parentT = rt;
            components.Remove(old);
            rt.gameObject = this;
            transform = rt;
            components.Insert(0, rt);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // This object first, then its children depth-first in order; active objects only.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var c in go.components)
                if (c is T t) found.Add(t);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// There is no enabled property, so every behaviour on an active object gets its messages,
        /// and StartCoroutine returns nothing that could stop the routine later, unlike Unity's.
        /// </summary>
        internal bool started;

        // Runs at once to the first yield; Engine resumes it in later frames.
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Engine.Coroutine { owner = this, routine = routine }); }
    }

    // Placement relative to the parent; world placement comes from the parents.
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent scale is ignored here: the world position adds only the rotated local
            // position, whereas Unity also scales it by the parents' localScale.
            get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
            set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Transform parent { get { return parentT; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool inScene = gameObject.InScene;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (inScene) Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // Turns in local space.
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        // A direct child by name.
        public Transform Find(string n) { return children.Find(c => c.name == n); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); } // host
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
