// Stand-in for the Unity engine's object model and player loop (Unity can't run here): GameObject, Component,
// MonoBehaviour, Instantiate, Destroy, coroutines and the frames that the example host runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Unity's ToString puts the type in parentheses after the name; this stub returns the name
        /// alone.
        /// </summary>
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original, null, rotation);
            copy.transform.position = position;
            return copy;
        }
        /// <summary>
        /// Unity defers destruction until after the current Update loop and sends OnDisable before
        /// OnDestroy; this stub destroys at once, children included, and sends only OnDestroy.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (activeInHierarchy) { Engine.Enable(c); }
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Unity sends OnDisable when an object goes inactive; this stub sends nothing then,
            // and sends Awake and OnEnable only when the object turns active.
            if (!was && activeInHierarchy) { Engine.Enable(this); }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Transform : Component
    {
        internal Vector3 local;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent => parentTransform;
        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale play no part: the world position is
            // the parent's position plus the local offset.
            get => parentTransform is null ? local : parentTransform.position + local;
            set => local = parentTransform is null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = world; }
        }

        /// <summary>
        /// Unity gives a root object its index among the scene's roots; this stub returns 0 for any
        /// root.
        /// </summary>
        public int GetSiblingIndex() => parentTransform is null ? 0 : parentTransform.children.IndexOf(this);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In Unity isDone turns true only once the operation has finished; here a plain
        /// AsyncOperation counts as done at once.
        /// </summary>
        public virtual bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int lastStep;
        internal object waiting;
        internal bool Ready => waiting is AsyncOperation op ? op.isDone : !(waiting is Coroutine c) || c.done;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }

    /// <summary>The player loop that the host drives: one call of RunFrame is one frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static List<GameObject> Roots => objects.Where(o => o.transform.parent is null).ToList();

        /// <summary>Every active object, parents before their children.</summary>
        public static List<GameObject> Active()
        {
            List<GameObject> list = new List<GameObject>();
            void Walk(GameObject g) { if (!g.activeSelf) { return; } list.Add(g); foreach (Transform c in g.transform.children.ToList()) { Walk(c.gameObject); } }
            foreach (GameObject root in Roots) { Walk(root); }
            return list;
        }

        public static void RunFrame()
        {
            frame++;
            List<MonoBehaviour> behaviours = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && !b.destroyed)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy)) { Send(b, "Update"); }
            foreach (Coroutine c in routines.ToList())
            {
                // Unity also stops a script's coroutines when its GameObject is deactivated; this
                // stub stops them only when the owner is destroyed, so they keep running on
                // inactive objects.
                if (c.owner.destroyed) { c.done = true; }
                else if (!c.done && c.lastStep < frame && c.Ready) { Step(c); }
            }
            routines.RemoveAll(c => c.done);
        }

        static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                }
                messages[(type, message)] = method;
            }
            try { method?.Invoke(b, null); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        internal static void Enable(Component c)
        {
            if (!(c is MonoBehaviour b)) { return; }
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            Send(b, "OnEnable");
        }

        internal static void Enable(GameObject g)
        {
            if (!g.activeSelf) { return; }
            foreach (Component c in g.components.ToList()) { Enable(c); }
            foreach (Transform child in g.transform.children.ToList()) { Enable(child.gameObject); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastStep = frame;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Console.WriteLine(e); c.done = true; return; }
            c.waiting = c.routine.Current is IEnumerator nested ? StartCoroutine(c.owner, nested) : c.routine.Current;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) { return; }
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) { Destroy(child.gameObject); }
                g.transform.parentTransform?.children.Remove(g.transform);
                objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
                g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b && b.awoken) { Send(b, "OnDestroy"); }
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serialized(f.FieldType))
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is GameObject))
            {
                ((GameObject)pair.Value).activeSelf = ((GameObject)pair.Key).activeSelf;
            }
            // Unity gives the clone the original's active state, so an inactive original yields an
            // inactive clone; this stub always activates the clone's root.
            copy.activeSelf = true;
            if (rotation.HasValue) { copy.transform.rotation = rotation.Value; }
            if (parent != null) { copy.transform.SetParent(parent, false); }
            if (copy.activeInHierarchy) { Enable(copy); }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { layer = source.layer, activeSelf = false };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.local = source.transform.local;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static bool Serialized(Type type) =>
            type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
            || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type));

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { array.SetValue(Remap(a.GetValue(i), map), i); }
                    return array;
                case IList l:
                    IList list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) { list.Add(Remap(item, map)); }
                    return list;
                default: return value;
            }
        }
    }
}
