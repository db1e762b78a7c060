// Stand-in for the Unity engine's player loop: frames, script lifecycle, coroutines, Destroy,
// Instantiate and scene loading. The host program (example/) builds the scenes and calls Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<Component> s_toStart = new List<Component>();
        private static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static string s_pendingLevel;
        private static int s_frame;

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public string Name;
            public object Wait;
            public float Left;
            public int Frame;
        }

        /// <summary>Builds the named scene; called when Application.LoadLevel takes effect.</summary>
        public static Action<string> SceneBuilder { get; set; }

        /// <summary>The scene loaded last.</summary>
        public static string Scene { get; private set; }

        /// <summary>The scene's root objects.</summary>
        public static IList<GameObject> Roots { get { return s_roots.ToArray(); } }

        /// <summary>Where PlayerPrefs.Save writes and where the next start reads.</summary>
        public static string PrefsPath
        {
            get { return PlayerPrefs.s_path; }
            set { PlayerPrefs.s_path = value; PlayerPrefs.s_values = null; }
        }

        /// <summary>A prefab: an object outside the scene that runs no script until instantiated.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            s_roots.Remove(go);
            go.m_asset = true;
            return go;
        }

        /// <summary>Registers what Resources.Load returns for the path.</summary>
        public static void AddResource(string path, Object obj)
        {
            s_resources[path] = obj;
        }

        internal static Object LoadResource(string path)
        {
            Object found;
            s_resources.TryGetValue(path, out found);
            return found;
        }

        internal static T[] LoadAllResources<T>(string path)
        {
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> entry in s_resources)
            {
                if (entry.Key.StartsWith(path + "/") && entry.Value is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>Drops every object, resource and saved preference in memory (tests start here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_roots.ToArray())
            {
                DestroyNow(go);
            }
            s_toStart.Clear();
            s_toDestroy.Clear();
            s_routines.Clear();
            s_resources.Clear();
            s_pendingLevel = null;
            Scene = null;
            PlayerPrefs.s_values = null;
        }

        /// <summary>
        /// One frame: a pending scene load, then Start of new scripts, Update, coroutines waiting on
        /// null or WaitForSeconds, coroutines waiting for the end of the frame, and Destroy.
        /// </summary>
        public static void Step(float deltaTime)
        {
            s_frame++;
            Time.deltaTime = deltaTime;
            if (s_pendingLevel != null)
            {
                LoadLevel();
            }
            // A step has no FixedUpdate, LateUpdate, OnGUI or rendering, unlike Unity's frame;
            // scripts see only Awake, OnEnable, Start, Update, OnDisable and coroutine resumes.
            RunStarts();
            foreach (GameObject root in s_roots.ToArray())
            {
                Update(root);
            }
            Resume(false);
            Resume(true);
            while (s_toDestroy.Count > 0)
            {
                Object obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void RequestLevel(string name)
        {
            s_pendingLevel = name;
        }

        private static void LoadLevel()
        {
            string name = s_pendingLevel;
            s_pendingLevel = null;
            foreach (GameObject go in s_roots.ToArray())
            {
                if (!go.m_persistent)
                {
                    DestroyNow(go);
                }
            }
            Scene = name;
            // The scene is built by SceneBuilder, not loaded from data; with no builder set, the
            // new scene holds only the persistent objects.
            SceneBuilder?.Invoke(name);
        }

        private static void RunStarts()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (Component c in s_toStart.ToArray())
                {
                    if (c.m_destroyed)
                    {
                        s_toStart.Remove(c);
                    }
                    else if (((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
                    {
                        s_toStart.Remove(c);
                        object result = Call(c, "Start");
                        if (result is IEnumerator routine)
                        {
                            StartCoroutine((MonoBehaviour)c, routine, null);
                        }
                        started = true;
                    }
                }
            }
        }

        private static void Update(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour b && b.enabled && !b.m_destroyed && !s_toStart.Contains(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Transform child in go.transform)
            {
                Update(child.gameObject);
            }
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            return c;
        }

        /// <summary>Awake once, then OnEnable, then Start before the next frame.</summary>
        internal static void Awaken(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            if (!c.m_awake)
            {
                c.m_awake = true;
                if (c is MonoBehaviour)
                {
                    s_toStart.Add(c);
                }
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.m_destroyed && c.gameObject.activeInHierarchy)
            {
                Call(c, "OnEnable");
            }
        }

        /// <summary>Applies a change and tells each script whose object turned active or inactive.</summary>
        internal static void ChangeActive(GameObject go, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy && !g.IsAsset);
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy && !tree[i].IsAsset;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component c in tree[i].m_components.ToArray())
                {
                    if (now)
                    {
                        Awaken(c);
                    }
                    else
                    {
                        Disable(c);
                    }
                }
            }
        }

        private static void Subtree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform)
            {
                Subtree(child.gameObject, tree);
            }
        }

        /// <summary>OnDisable, and its coroutines stop, as when its object turns inactive.</summary>
        private static void Disable(Component c)
        {
            if (c.m_awake && c is Behaviour b && b.enabled)
            {
                Call(c, "OnDisable");
            }
            s_routines.RemoveAll(r => r.Owner == (object)c);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !s_toDestroy.Contains(obj))
            {
                s_toDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            // No OnDestroy runs for a destroyed script here, unlike Unity; only OnDisable is
            // called, and only when the object was active.
            if (obj is Component component)
            {
                if (component.gameObject.activeInHierarchy)
                {
                    Disable(component);
                }
                component.gameObject.m_components.Remove(component);
                obj.m_destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform)
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Disable(c);
                }
                c.m_destroyed = true;
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.m_children.Remove(go.transform);
            }
            s_roots.Remove(go);
            go.m_destroyed = true;
        }

        /// <summary>Calls a method of the script's class or of a base class, whatever its access.</summary>
        internal static object Call(Component c, string methodName, object argument = null)
        {
            MethodInfo method;
            if (!s_methods.TryGetValue((c.GetType(), methodName), out method))
            {
                for (Type t = c.GetType(); t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length <= 1)
                        {
                            method = m;
                        }
                    }
                }
                s_methods[(c.GetType(), methodName)] = method;
            }
            if (method == null)
            {
                return null;
            }
            // An exception thrown by a script propagates out of Step and ends the frame there;
            // Unity logs such an exception and goes on with the other scripts.
            return method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            // The routine is dropped without a message when its owner is destroyed or inactive;
            // Unity logs an error for an inactive object.
            if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
            {
                return;
            }
            Routine routine = new Routine { Owner = owner, Body = body, Name = name };
            s_routines.Add(routine);
            Advance(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            s_routines.RemoveAll(r => r.Owner == (object)owner && r.Name == name);
        }

        private static void Advance(Routine routine)
        {
            if (!routine.Body.MoveNext())
            {
                s_routines.Remove(routine);
                return;
            }
            routine.Wait = routine.Body.Current;
            routine.Frame = s_frame;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, a nested
            // IEnumerator included, waits one frame here; Unity waits for a yielded coroutine to
            // finish.
            WaitForSeconds seconds = routine.Wait as WaitForSeconds;
            routine.Left = seconds == null ? 0 : seconds.m_seconds;
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in s_routines.ToArray())
            {
                if (!s_routines.Contains(routine) || (routine.Wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame && routine.Frame >= s_frame)
                {
                    continue;
                }
                routine.Left -= endOfFrame ? 0 : Time.deltaTime;
                if (routine.Left <= 0)
                {
                    Advance(routine);
                }
            }
        }

        /// <summary>
        /// Copies the hierarchy with its components: each copy is built with its constructor and
        /// field initialisers, then gets the serialized fields of the original (public or
        /// [SerializeField]). Lists, arrays and [Serializable] classes are copied; references to
        /// objects inside the copied hierarchy point at their copies.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            ChangeActive(copy, () => copy.m_active = source.m_active);
            return (Object)map[original];
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_active = false;
            copy.transform.position = source.transform.position;
            copy.transform.parent = parent;
            copy.m_active = parent != null && source.m_active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform))
                {
                    map[c] = CreateComponent(c.GetType(), copy);
                }
            }
            foreach (Transform child in source.transform)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            if (source is Behaviour b)
            {
                ((Behaviour)copy).enabled = b.enabled;
            }
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclaredFields(t, source, copy, map);
            }
        }

        private static void CopyDeclaredFields(Type t, object source, object copy, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Public readonly fields are copied here as well, though Unity's serializer skips
                // readonly fields.
                bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
                if (serialized && IsSerializable(f.FieldType))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
                }
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                Array copyArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copyArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copyArray;
            }
            if (value is IList list)
            {
                IList copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copyList.Add(CopyValue(item, map));
                }
                return copyList;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            for (Type t = value.GetType(); t != null; t = t.BaseType)
            {
                CopyDeclaredFields(t, value, copy, map);
            }
            return copy;
        }
    }
}
