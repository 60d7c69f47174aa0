// Stand-in for the Unity engine's objects, components, transforms, behaviours, coroutines and frame
// loop. Unity cannot run here: this holds only the members that the game's scripts and the Player
// call, behaving as Unity does where the scripts rely on it. Rotation and scale are kept but not
// inherited from parents; a world position is the parent's plus the local one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the object with its children and components; references among the copied parts
        /// point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = source.Copy(copies, parent);
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var replacement))
                            field.SetValue(component, replacement);
            copy.name = source.name + "(Clone)";
            if (parent == null)
                copy.transform.localPosition = source.transform.position;
            if (copy.activeInHierarchy)
                copy.Awaken();
            return (T)copies[original];
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // The cast fails for a component, which Unity would remove from its object; here only
            // whole objects can be destroyed, and no OnDestroy message is sent, unlike Unity.
            PlayerLoop.destroyAt.Add(((GameObject)obj, Time.time + t));
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A RectTransform among the components takes the place of the plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(type => type != typeof(RectTransform)))
                AddComponent(type);
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            // No OnEnable or OnDisable message is sent on a change, unlike Unity; only Awake on
            // first activation and the stopping of coroutines follow.
            activeSelf = value;
            if (!wasActive && activeInHierarchy)
                Awaken();
            if (wasActive && !activeInHierarchy)
                foreach (var behaviour in Behaviours())
                    behaviour.StopAllCoroutines();
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(child => child.gameObject.Tree()));

        internal IEnumerable<MonoBehaviour> Behaviours() => Tree().SelectMany(o => o.components.OfType<MonoBehaviour>());

        /// <summary>
        /// Runs Awake once on each behaviour that is now active in the hierarchy.
        /// </summary>
        internal void Awaken()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.awoken && b.isActiveAndEnabled).ToList())
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
        }

        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parent)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            if (transform is RectTransform rect)
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (var component in components.Where(c => !(c is Transform)))
                copies[component] = copy.Attach(component.Clone());
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copies, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }

        /// <summary>
        /// A shallow copy of every field, private ones included: an array or list field stays
        /// shared with the original, and Instantiate remaps only fields that hold an Object
        /// directly, whereas Unity copies serialized collections and remaps the references inside
        /// them.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 lossyScale => localScale;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        /// <summary>
        /// This stub has no enabled flag, so only the hierarchy counts; Unity also requires the
        /// behaviour itself to be enabled.
        /// </summary>
        public bool isActiveAndEnabled => gameObject.activeInHierarchy;

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks that the object is active, so a coroutine starts here on an inactive
            // behaviour, where Unity logs an error and does not start it.
            var coroutine = new Coroutine(routine, this);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines)
                coroutine.done = true;
            coroutines.Clear();
        }

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// Calls a message such as Awake, Start or Update by name, as Unity does, whatever its access.
        /// </summary>
        internal void Call(string message)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }
    }

    /// <summary>
    /// Yielding 0 waits a frame; yielding a Coroutine waits until it ends. A stopped coroutine does
    /// not resume the one that waits on it.
    /// </summary>
    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        readonly MonoBehaviour owner;
        internal bool done, waiting;
        Coroutine waiter;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }

        internal void Step()
        {
            waiting = false;
            while (!done)
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    owner.coroutines.Remove(this);
                    waiter?.Step();
                    return;
                }
                // Any yielded value other than a Coroutine, a timed wait included, resumes after
                // one frame, while Unity waits the time that a WaitForSeconds asks for.
                if (!(routine.Current is Coroutine inner))
                    return;
                if (!inner.done)
                {
                    inner.waiter = this;
                    waiting = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The frame loop: pending Starts, then Updates, then the coroutines that wait a frame, then
    /// the destroys that are due.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<(GameObject target, float time)> destroyAt = new List<(GameObject, float)>();

        static IEnumerable<MonoBehaviour> Active() =>
            GameObject.all.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.isActiveAndEnabled);

        /// <summary>
        /// True while a coroutine runs or an active behaviour has not started.
        /// </summary>
        public static bool busy => Active().Any(b => b.coroutines.Count > 0 || !b.started);

        public static void Reset()
        {
            GameObject.all.Clear();
            destroyAt.Clear();
            Time.time = 0;
            Application.hasQuit = false;
        }

        public static void RunFrame()
        {
            Time.time += Time.deltaTime;
            foreach (var behaviour in Active().Where(b => !b.started).ToList())
            {
                if (!behaviour.isActiveAndEnabled)
                    continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Active().Where(b => b.started).ToList())
                if (behaviour.isActiveAndEnabled)
                    behaviour.Call("Update");
            foreach (var coroutine in Active().SelectMany(b => b.coroutines).Where(c => !c.waiting).ToList())
                if (!coroutine.done)
                    coroutine.Step();
            foreach (var (target, time) in destroyAt.Where(d => d.time <= Time.time).ToList())
            {
                destroyAt.Remove((target, time));
                target.SetActive(false);
                target.transform.SetParent(null);
                var tree = target.Tree().ToList();
                GameObject.all.RemoveAll(tree.Contains);
            }
        }
    }
}
