// Stand-in for the Unity engine, not the engine: objects, game objects, components and transforms,
// with the lifetime rules the game's scripts rely on.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        public string name;

        // A destroyed object equals null at once, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed;
            bool bNull = b is null || b.m_destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Marks the object (for a GameObject: its components and children too) destroyed now; it
        /// leaves the scene at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is null || o.m_destroyed)
                return;
            o.m_destroyed = true;
            GameObject go = o as GameObject ?? (o as Transform)?.gameObject;
            if (go is not null)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
                foreach (Transform child in go.transform.m_children)
                    Destroy(child.gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            go.m_scene = SceneManager.DontDestroyOnLoadHandle;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies a GameObject's components with their field values, its position and scale; the
        /// copy is active and its components are awoken once all are attached.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component k = (Component)c.MemberwiseClone();
                k.m_id = ++s_nextId;
                k.m_awoken = false;
                if (k is MonoBehaviour m)
                    m.m_started = false;
                copy.Attach(k, false);
            }
            foreach (Component c in copy.m_components.ToArray())
                Host.Awake(c);
            return copy as T;
        }

        /// <summary>
        /// The live, active objects of the type; for Transform the result is a real Transform[].
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_prefab;
        internal int m_scene;
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            m_prefab = prefab;
            m_scene = SceneManager.NewObjectHandle;
            if (!prefab)
                Host.s_objects.Add(this);
            transform = new Transform();
            Attach(transform, false);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        internal bool activeInHierarchy
        {
            get { return m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c, bool awake)
        {
            c.gameObject = this;
            m_components.Add(c);
            if (!m_prefab)
                Host.s_components.Add(c);
            if (awake)
                Host.Awake(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c, true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                    return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.m_children)
            {
                if (child.gameObject.m_active)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                        return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Activating an object for the first time awakes its components.
        /// </summary>
        public void SetActive(bool value)
        {
            m_active = value;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                    Host.Awake(c);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.s_objects)
            {
                if (!go.m_destroyed && go.activeInHierarchy && go.name == name)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool m_awoken;
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        /// <summary>
        /// Calls the named method after the delay, in scaled time, unless this is destroyed first.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Host.s_invokes.Add(new Host.PendingInvoke { target = this, method = methodName, due = Time.s_time + time });
        }
    }

    /// <summary>
    /// Position, scale and rotation are world values; the parent only shapes the hierarchy.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }
    }
}
