// The Unity stand-in: a plain replacement for the parts of the Unity engine that src/ calls, so the
// game's scripts build and run here. Members marked HOST are for the host (example/, the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dying;

        public string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }

        public static GameObject Instantiate(GameObject original) => Engine.Instantiate(original);

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array here, while
        /// Unity returns the matching GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return Engine.SceneObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool placed;
        internal bool keep;
        internal bool active = true;

        /// <summary>
        /// HOST: a prefab stays out of the scene (no messages, not found) and is only cloned.
        /// </summary>
        public bool IsPrefab;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        // HOST
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene => transform.parent == null ? !IsPrefab : transform.parent.gameObject.InScene;

        // HOST: adds the component and the ones it requires; it wakes at once on a running active object.
        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (placed && activeInHierarchy)
                Engine.Wake(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (placed && was != activeInHierarchy)
                Engine.Activated(this, value);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            var own = includeInactive || activeInHierarchy ? components.OfType<T>() : Enumerable.Empty<T>();
            return own.Concat(transform.children.SelectMany(c => c.gameObject.InChildren<T>(includeInactive)));
        }

        // HOST: calls the named message on every component of an active object, disabled ones too.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component component in components.ToList())
                Engine.Send(component, methodName, value);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.InChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => gameObject.InChildren<T>(false).ToArray();

        // HOST: sets a serialized field, private ones too, as a scene file does.
        public void SetField(string fieldName, object value)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
                t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(this, value);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
    }

    public class Transform : Component
    {
        Vector3 rightAxis = new Vector3(1, 0, 0);
        internal readonly List<Transform> children = new List<Transform>();

        // HOST
        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // Parent rotation and scale are ignored, so the world position is the plain sum of
            // local positions up the chain, for example (2,0,0) plus (1,1,0) giving (3,1,0); Unity
            // also applies the parent's rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 right
        {
            get => rightAxis;
            set => rightAxis = value.normalized;
        }

        // HOST: keeps the world position.
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation)
        {
            Vector3 up = new Vector3(-rightAxis.y, rightAxis.x, 0);
            position += rightAxis * translation.x + up * translation.y + new Vector3(0, 0, translation.z);
        }
    }
}
