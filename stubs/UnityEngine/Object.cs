// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what the game's scripts call, with the behaviour they rely on.
// The frame loop that drives it is UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// The type is named here without its namespace, whereas Unity's ToString gives the full
        /// name, such as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Destruction happens at once here: the components are deactivated and the object reads as
        /// null on return, whereas Unity defers the destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c) c.gameObject.RemoveComponent(c);
            else o.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Cloner.Clone(go, out _);
            var c = (Component)original;
            Cloner.Clone(c.gameObject, out var map);
            return (Object)map[c];
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Host.objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                var found = go.components.FirstOrDefault(type.IsInstanceOfType);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] private bool active = true;

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, whereas Unity gives a new GameObject a
            // plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null) AddComponent(require.type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var tree = Tree().Where(go => go.activeInHierarchy != value || go == this).ToList();
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive == activeInHierarchy) return;
            foreach (var go in tree.Where(go => go.activeInHierarchy == value))
            {
                foreach (var c in go.components.ToList())
                {
                    if (value) c.Activate();
                    else c.Deactivate();
                }
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.Tree()) yield return go;
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (activeInHierarchy) c.Deactivate();
            c.Destroyed();
            components.Remove(c);
        }

        internal void DestroyTree()
        {
            bool wasActive = activeInHierarchy;
            foreach (var go in Tree().Reverse().ToList())
            {
                foreach (var c in go.components.ToList())
                {
                    if (wasActive) c.Deactivate();
                    c.Destroyed();
                }
                go.destroyed = true;
                Host.objects.RemoveAll(x => ReferenceEquals(x, go));
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal virtual void Activate() { }

        internal virtual void Deactivate() { }

        internal virtual void Destroyed() { destroyed = true; }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Enabled();
                else Disabled();
            }
        }

        internal virtual void Enabled() { }

        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.FindMethod(GetType(), methodName);
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Host.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
            Host.coroutines.Remove(routine);
        }

        public void StopCoroutine(string methodName) { Host.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName); }

        public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == (object)this); }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time)); }

        public static void print(object message) { Debug.Log(message); }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Host.SendMessage(this, "Awake");
            }
            if (enabled) Enabled();
        }

        internal override void Deactivate()
        {
            if (enabled) Disabled();
            StopAllCoroutines();
        }

        internal override void Enabled() { Host.SendMessage(this, "OnEnable"); }

        internal override void Disabled() { Host.SendMessage(this, "OnDisable"); }

        internal override void Destroyed()
        {
            if (awoken) Host.SendMessage(this, "OnDestroy");
            base.Destroyed();
            StopAllCoroutines();
            Host.invokes.RemoveAll(i => i.owner == (object)this);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // The world position here is only the sum of the local positions up the parent chain,
            // whereas Unity also applies each parent's rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            position = world;
        }

        public void SetAsLastSibling()
        {
            // A root transform, which has no parent, throws a NullReferenceException here, whereas
            // Unity also reorders root objects among themselves.
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        /// <summary>
        /// The rect here always starts at 0,0 and takes its size from sizeDelta alone, whereas
        /// Unity offsets it by the pivot, for example to -50,-50 for a centred 100 by 100 rect, and
        /// also sizes it from the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    // Copies a GameObject with its children and components the way Unity's Instantiate does:
    // serialized fields are copied, and references to objects inside the copy point at the copy.
    internal static class Cloner
    {
        public static GameObject Clone(GameObject original, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            var clone = CloneTree(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            }
            foreach (var go in clone.Tree().Where(go => go.activeInHierarchy).ToList())
            {
                foreach (var c in go.components.ToList()) c.Activate();
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name);
            if (!original.activeSelf) clone.SetActive(false);
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.SetParent(parent);
            foreach (var c in original.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, out var value)) f.SetValue(to, value);
                }
            }
        }

        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) copy = mapped;
                return true;
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    TryCopy(source.GetValue(i), type.GetElementType(), map, out var item);
                    array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    TryCopy(element, type.GetGenericArguments()[0], map, out var item);
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (JsonUtility.Serializable(type))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return true;
            }
            return false;
        }
    }
}
