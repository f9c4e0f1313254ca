// Stand-in for the Unity engine: objects, game objects, components, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives only the name, unlike Unity, which adds the type in parentheses, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Takes effect at the end of the frame, with the children; null does nothing.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed) Engine.s_toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.LiveObjects())
                foreach (Component c in go.components)
                    if (c is T) return (T)(object)c;
            return null;
        }

        public static Object Instantiate(Object original)
        {
            // Anything that is neither a GameObject nor a Component fails this cast, unlike Unity,
            // which also clones assets such as materials.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Copy(source);
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Each component is a new instance made by its constructor, then its fields are copied:
        /// the public ones of scripts, all settings of engine components. References into the
        /// copied hierarchy point at the copies.
        /// </summary>
        static GameObject Copy(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObjects(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            return root;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map,
                                      List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            copy.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(copy.transform);
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = copy.AddComponentInternal(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            Engine.Register(copy);
            foreach (Transform child in source.transform.children.ToList())
                CopyObjects(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                // Private fields of scripts are not copied, unlike Unity, which also copies
                // private fields marked SerializeField.
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly
                            | (engine ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    Object asObject = value as Object;
                    if (!(asObject is null) && map.TryGetValue(asObject, out Object mapped)) value = mapped;
                    else if (value is Material) value = new Material { color = ((Material)value).color };
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal long order;
        [NonSerialized] internal bool inScene;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool joinScene)
        {
            this.name = name;
            transform = (Transform)AddComponentInternal(typeof(Transform));
            if (joinScene) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Deactivating stops the coroutines of the object and its children.</summary>
        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity, which calls them when
            // activity changes.
            activeSelf = value;
            if (!value)
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
                    mb.StopAllCoroutines();
        }

        /// <summary>
        /// Any tag is compared as plain text, unlike Unity, which reports an error for a tag that
        /// is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds the components that RequireComponent names first.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            return AddComponentInternal(type);
        }

        internal Component AddComponentInternal(Type type)
        {
            // Awake and OnEnable are not called, unlike Unity's AddComponent, which calls them at
            // once.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // The name is copied once, unlike Unity, where a component's name is always its
            // object's current name.
            c.name = name;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>Depth first from this object; inactive objects are left out unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public static GameObject Find(string name)
        {
            // A slash is matched as part of the name, unlike Unity, which reads it as a path
            // through the hierarchy.
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        /// <summary>
        /// There is no includeInactive argument here, unlike Unity's overload on Component.
        /// </summary>
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Renderer renderer { get { return owner.renderer; } }
        public GUIText guiText { get { return owner.guiText; } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it calls no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal System.Collections.IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal double resumeAt;
        internal long lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the body at once up to its first yield.</summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.routine == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
