// Stand-in for UnityEngine.GameObject: name, isStatic, tag, layer, active state, its components
// (AddComponent runs the serializer fill, then Awake/OnEnable at once when the object is active in a
// scene), GetComponent(s)(InChildren), SendMessage and Find.
// Stand-in-only helper: CreatePrefab(name) makes an object outside every scene (a prefab/asset): the
// player loop never calls its components and Find does not see it; Instantiate copies it into the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every GameObject joins a static registry, and its Transform is its first component.
    /// AddComponent first adds missing required components, then creates the instance, fills it and
    /// calls Sync. SetActive and destruction walk the same tree, this object's components before
    /// its children. Destruction runs the destroy callbacks for the whole subtree before it marks
    /// any component destroyed, and then drops the object from the registry. Lookups skip destroyed
    /// components, and Find skips prefabs and inactive objects.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Every live GameObject (scene objects and prefabs), in creation order.
        internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsPrefab;
        internal int m_SceneHandle;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            foreach (Type t in components)
                if (typeof(RectTransform).IsAssignableFrom(t)) rect = true;
            Init(name, rect, false);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool prefab) { Init(name, rect, prefab); }

        void Init(string name, bool rect, bool prefab)
        {
            this.name = name ?? "";
            m_IsPrefab = prefab;
            m_SceneHandle = UnityEngine.SceneManagement.SceneManager.CreationHandle;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_SceneObjects.Add(this);
        }

        /// <summary>Stand-in only: a GameObject outside every scene, as a prefab asset is.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, false, true);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        public bool isStatic { get; set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_Transform.m_Parent;
                return m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        // In a loaded scene (its root is not a prefab) and not destroyed.
        internal bool InScene
        {
            get { return !m_Destroyed && !m_Transform.root.gameObject.m_IsPrefab; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            SyncTree();
        }

        // Brings Awake/OnEnable/OnDisable of this object and its children in line with their state.
        internal void SyncTree()
        {
            if (m_Destroyed) return;
            foreach (Component c in m_Components.ToArray()) c.Sync();
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.SyncTree();
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    Transform.ReplaceWithRect(this);
                return m_Transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Serializer.Fill(c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }

        // The first component whose type has this name.
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == type && !c.m_Destroyed) return c;
            return null;
        }

        public UnityEngine.SceneManagement.Scene scene { get { return new UnityEngine.SceneManagement.Scene(m_SceneHandle); } }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        // The first one, depth first from this object, among the active objects.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            Collect(go, list);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectChildren(child.gameObject, includeInactive, list);
        }

        // ---- messages ----

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Calls the named method (public or private, no parameter or one) on every script of an active object.
        static bool Send(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null
                    : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                PlayerLoop.Invoke(c, m, args);
            }
            return any;
        }

        // ---- finding ----

        // An active scene object by name, or by a path of names ("Root/Child"; a leading '/' means a root).
        public static GameObject Find(string name)
        {
            string path = name.StartsWith("/") ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in s_SceneObjects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy || go.name != first) continue;
                if (slash < 0)
                {
                    if (!name.StartsWith("/") || go.m_Transform.m_Parent == null) return go;
                    continue;
                }
                if (go.m_Transform.m_Parent != null) continue;
                Transform found = go.m_Transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        // ---- destruction ----

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            m_Transform.DetachFromParent();
            DestroyTree();
        }

        void DestroyTree()
        {
            foreach (Component c in m_Components.ToArray()) c.DestroyCallbacks();
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
            }
            m_Destroyed = true;
            s_SceneObjects.Remove(this);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
