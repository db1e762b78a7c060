// Stand-in for the Unity engine (UnityEngine): objects, game objects and components, with the
// lifecycle the game's scripts rely on. It is not the engine; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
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
        /// Equality here is by reference only, so a destroyed object does not Equal null even
        /// though == says it is null; Unity's Equals keeps the same null rule as ==.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // A child object marks its whole root as persistent here; Unity keeps only root
            // objects and warns when given a child.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.Root.gameObject.m_persistent = true;
        }

        public static Object Instantiate(Object original)
        {
            return Host.Instantiate(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Host.Instantiate(original);
            (copy as GameObject ?? ((Component)copy).gameObject).transform.position = position;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;
        internal bool m_persistent;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_gameObject = this;
            m_components.Add(transform);
            Host.s_roots.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Objects under a prefab made by Host.CreatePrefab live outside the scene.</summary>
        internal bool IsAsset { get { return transform.Root.gameObject.m_asset; } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds what [RequireComponent] names first; Awake runs at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_type) == null)
                {
                    AddComponent(require.m_type);
                }
            }
            Component component = Host.CreateComponent(type, this);
            if (activeInHierarchy && !IsAsset)
            {
                Host.Awaken(component);
            }
            return component;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>Components of this object and its children, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, found);
            }
        }

        public void SetActive(bool value)
        {
            if (m_active != value)
            {
                Host.ChangeActive(this, () => m_active = value);
            }
        }

        /// <summary>Calls the named method on every script of an active object.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            // A message that no script handles passes silently here; Unity's SendMessage logs an
            // error by default when it finds no receiver.
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Host.Call(c, methodName);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awake;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != value)
                {
                    Host.ChangeActive(gameObject, () => Reparent(value));
                }
            }
        }

        private void Reparent(Transform value)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                Host.s_roots.Remove(gameObject);
            }
            m_parent = value;
            if (value != null)
            {
                value.m_children.Add(this);
            }
            else
            {
                Host.s_roots.Add(gameObject);
            }
        }

        internal Transform Root { get { return m_parent == null ? this : m_parent.Root; } }

        public int childCount { get { return m_children.Count; } }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        /// <summary>OnEnable and OnDisable follow the flag on an active object.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_awake && gameObject.activeInHierarchy)
                {
                    Host.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Both StartCoroutine overloads return nothing here, where Unity returns a Coroutine
        /// handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts the named method; StopCoroutine with the same name stops it.</summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            object routine = Host.Call(this, methodName, value);
            Host.StartCoroutine(this, (IEnumerator)routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Host.StopCoroutines(this, methodName);
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>No sound here: the clip's name is printed.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // The clip is not played, only its name is printed; Unity plays it from a temporary
            // object at the position.
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string name)
        {
            this.name = name;
        }
    }
}
