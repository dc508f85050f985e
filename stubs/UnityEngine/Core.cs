// Stand-in for the Unity engine (UnityEngine): objects, components, the GameObject/Transform hierarchy,
// the behaviour lifecycle, coroutines and invokes, and the host's frame loop (Engine.RunFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model and frame loop so that game code can run outside the engine.
    /// Every GameObject adds itself to Engine.AllObjects when it is built. Its components are
    /// woken, enabled, disabled and destroyed through Activate, Deactivate and CallDestroy, which
    /// find lifecycle methods such as Awake and OnEnable by reflection through Engine.FindMethod.
    /// Engine.RunFrame advances Time, then calls Start, FixedUpdate, Update, invokes, coroutines,
    /// LateUpdate, OnPreCull and end-of-frame coroutines, and finally carries out queued
    /// destruction. Instantiate copies a hierarchy through Cloner and remaps references inside it
    /// to the copies, and Engine.Reset clears all of this shared static state between runs.
    /// </summary>
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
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

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            // Unity always delays the actual destruction until after the current Update loop.
            // Here, a destroy with no delay that is made outside Engine.RunFrame takes effect at
            // once. Inside a frame, or with a delay, the object is queued, and RunFrame destroys
            // it after the frame's end-of-frame coroutines once its time is due.
            if (t > 0f || Engine.InFrame)
            {
                Engine.ScheduleDestroy(obj, t);
            }
            else
            {
                DestroyImmediate(obj);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyNow();
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
                // to destroy a Transform component and logs an error instead.
                if (c is Transform)
                {
                    c.gameObject.DestroyNow();
                    return;
                }
                c.gameObject.RemoveComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // The root of the object's hierarchy is marked, so passing a child keeps its whole
                // tree alive across scene loads; Unity acts only on root objects and logs a
                // warning when given a child.
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Clone(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Clone(original, parent, false);
            Transform t = clone is GameObject ? ((GameObject)(Object)clone).transform : ((Component)(Object)clone).transform;
            // The position and rotation are set after the clone's tree has been activated, so
            // Awake and OnEnable on the clone still see the original's transform; Unity applies
            // them before Awake runs.
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false);
        }

        private static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // With all set, every instance field is copied except static, readonly and
                // NonSerialized ones, private fields included, and delegate fields come out null.
                // Unity's Instantiate copies only serialized fields.
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Cloner.CopyFields(pair.Key, pair.Value, map, false);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldStays);
            }
            clone.ActivateTree();
            return map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.AllObjects.ToList())
            {
                if (go.activeInHierarchy)
                {
                    // Only components are examined, so asking for GameObject gives an empty array
                    // here, while Unity returns the active GameObjects.
                    foreach (Component c in go.m_Components)
                    {
                        if (c is T && (!(c is Behaviour) || ((Behaviour)c).enabled))
                        {
                            found.Add((T)(Object)c);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    internal static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            Transform st = source.transform;
            Transform ct;
            if (st is RectTransform)
            {
                ct = clone.ReplaceTransform(new RectTransform());
                RectTransform sr = (RectTransform)st, cr = (RectTransform)ct;
                cr.sizeDelta = sr.sizeDelta;
                cr.pivot = sr.pivot;
                cr.anchorMin = sr.anchorMin;
                cr.anchorMax = sr.anchorMax;
            }
            else
            {
                ct = clone.transform;
            }
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            map[st] = ct;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = clone;
                clone.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cchild = CloneHierarchy(child.gameObject, map);
                cchild.transform.m_Parent = ct;
                ct.m_Children.Add(cchild.transform);
            }
            return clone;
        }

        private static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly)
            {
                return false;
            }
            if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) ||
                f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour))
            {
                return false;
            }
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map, bool all)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = all || t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, engineType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map, engineType));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map, bool engineType)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array src = (Array)value;
                Array copy = Array.CreateInstance(value.GetType().GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    copy.SetValue(Remap(src.GetValue(i), map, engineType), i);
                }
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map, engineType));
                }
                return copy;
            }
            if (engineType && value is Delegate)
            {
                return null;
            }
            // A [Serializable] class or struct of the game's is serialized by value: the copy gets its
            // own instance, with its fields copied as a component's are.
            Type vt = value == null ? null : value.GetType();
            if (vt != null && vt.IsDefined(typeof(SerializableAttribute), false) && vt.Assembly != typeof(object).Assembly
                && vt.Assembly != typeof(Object).Assembly && !vt.IsEnum && !(value is Delegate))
            {
                object copy = vt.IsValueType ? value : (vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt));
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Serialized(f, false))
                    {
                        f.SetValue(copy, Remap(f.GetValue(value), map, false));
                    }
                }
                return copy;
            }
            // Anything else, such as a Dictionary or another collection that is not a List, is
            // copied by reference, so the clone shares it with the original. Unity does not
            // serialize such types, so its clone keeps the field's own initial value.
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        private Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.AllObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform p = m_Transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t)
        {
            // Any string is compared as given. Unity reports an error for a tag that is not
            // defined in its tag settings, and the tag setter and the tag searches here also
            // accept undefined tags.
            return tag == t;
        }

        internal Transform ReplaceTransform(Transform t)
        {
            t.m_GameObject = this;
            t.m_Parent = m_Transform.m_Parent;
            t.m_Children.AddRange(m_Transform.m_Children);
            foreach (Transform c in t.m_Children)
            {
                c.m_Parent = t;
            }
            if (t.m_Parent != null)
            {
                int i = t.m_Parent.m_Children.IndexOf(m_Transform);
                t.m_Parent.m_Children[i] = t;
            }
            t.m_LocalPosition = m_Transform.m_LocalPosition;
            t.m_LocalRotation = m_Transform.m_LocalRotation;
            t.m_LocalScale = m_Transform.m_LocalScale;
            m_Components[m_Components.IndexOf(m_Transform)] = t;
            m_Transform.m_Destroyed = true;
            m_Transform = t;
            return t;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return m_Transform is RectTransform ? m_Transform : ReplaceTransform(new RectTransform());
            }
            if (type == typeof(Transform))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy)
            {
                c.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                c.Deactivate();
            }
            c.CallDestroy();
            m_Components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(m_Components.OfType<T>());
            foreach (Transform child in m_Transform.m_Children.ToList())
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way to the root are searched too; Unity's overload without
            // includeInactive finds only components on active objects.
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            ActiveChanged(wasActive);
        }

        // After a change that may move the object into or out of the active hierarchy.
        internal void ActiveChanged(bool wasActive)
        {
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive)
            {
                ActivateTree();
            }
            else if (wasActive && !nowActive)
            {
                DeactivateTree();
            }
        }

        // Awake then OnEnable for every component of the now active subtree, as Unity does.
        internal void ActivateTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components.ToList())
            {
                if (!c.m_Destroyed && activeInHierarchy)
                {
                    c.Activate();
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToList())
            {
                child.gameObject.ActivateTree();
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component c in m_Components.ToList())
            {
                c.Deactivate();
            }
            foreach (Transform child in m_Transform.m_Children.ToList())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        internal void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                DeactivateTree();
            }
            DestroyTree();
            m_Transform.SetParentRaw(null);
        }

        private void DestroyTree()
        {
            foreach (Transform child in m_Transform.m_Children.ToList())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in m_Components.ToList())
            {
                c.CallDestroy();
            }
            m_Destroyed = true;
            Engine.AllObjects.Remove(this);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Components get the message even when the object is inactive; Unity does not send
            // messages to inactive objects.
            foreach (Component c in m_Components.ToList())
            {
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m != null)
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string rootName = path.Split('/')[0];
                foreach (GameObject go in Engine.AllObjects.ToList())
                {
                    if (go.transform.parent == null && go.name == rootName && go.activeInHierarchy)
                    {
                        Transform t = path.Length > rootName.Length ? go.transform.Find(path.Substring(rootName.Length + 1)) : go.transform;
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return Engine.AllObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.AllObjects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Enabled;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        // A component's name is its object's name, as in Unity.
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return m_GameObject.CompareTag(t);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        internal virtual bool IsEnabledFlag
        {
            get { return true; }
        }

        // Called when the component's object becomes active in the hierarchy (or the component is
        // added to an active object, or enabled).
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                if (!(this is Transform))
                {
                    Engine.Live.Add(this);
                }
                Engine.Call(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (IsEnabledFlag && !m_Enabled)
            {
                m_Enabled = true;
                Engine.Call(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                Engine.Call(this, "OnDisable");
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
            }
        }

        internal void CallDestroy()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_Enabled)
            {
                m_Enabled = false;
                Engine.Call(this, "OnDisable");
            }
            if (m_Awoken)
            {
                Engine.Call(this, "OnDestroy");
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool m_EnabledFlag = true;

        internal override bool IsEnabledFlag
        {
            get { return m_EnabledFlag; }
        }

        public bool enabled
        {
            get { return m_EnabledFlag; }
            set
            {
                if (m_EnabledFlag == value)
                {
                    return;
                }
                m_EnabledFlag = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Activate();
                }
                else if (m_Enabled)
                {
                    m_Enabled = false;
                    Engine.Call(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_Until; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal bool m_Done;
        internal double m_WaitUntil = -1;
        internal bool m_WaitEndOfFrame;
        internal Coroutine m_WaitFor;
        internal object m_WaitObject;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_WaitEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (m_WaitFor != null)
            {
                return m_WaitFor.m_Done;
            }
            if (m_WaitUntil >= 0f)
            {
                return Time.timeAsDouble >= m_WaitUntil;
            }
            IEnumerator custom = m_WaitObject as IEnumerator;
            if (custom != null)
            {
                return !custom.MoveNext();
            }
            // A yield of null, of WaitForFixedUpdate or of any other value is ready at the next
            // coroutine pass. For a coroutine started before that pass, for example from Update,
            // that pass is in the same frame. Unity resumes a null yield after the next frame's
            // Update, and WaitForFixedUpdate after FixedUpdate.
            return true;
        }

        // Runs the routine until its next yield; nested enumerators run on the same stack.
        internal void Step()
        {
            m_WaitUntil = -1f;
            m_WaitEndOfFrame = false;
            m_WaitFor = null;
            m_WaitObject = null;
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext())
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds)
                {
                    m_WaitUntil = Time.timeAsDouble + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    m_WaitEndOfFrame = true;
                }
                else if (y is Coroutine)
                {
                    m_WaitFor = (Coroutine)y;
                }
                else if (y is CustomYieldInstruction || y is WWW || y is AsyncOperation)
                {
                    m_WaitObject = y;
                }
                else if (y is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)y);
                    continue;
                }
                return;
            }
            m_Done = true;
        }
    }

    public class AsyncOperation : YieldInstruction, IEnumerator
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Progress is only 0 or 1 here, while Unity reports values in between while an
            // operation loads.
            get { return isDone ? 1f : 0f; }
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !isDone;
        }

        void IEnumerator.Reset()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.InvokeEntry> m_Invokes = new List<Engine.InvokeEntry>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            if (co.m_Done)
            {
                m_Coroutines.Remove(co);
            }
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null)
            {
                co.m_MethodName = methodName;
            }
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.Where(c => c.m_Root == routine).ToList())
            {
                StopCoroutine(co);
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_Coroutines.Where(c => c.m_MethodName == methodName).ToList())
            {
                StopCoroutine(co);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_Done = true;
                m_Coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines)
            {
                co.m_Done = true;
            }
            m_Coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Engine.InvokeEntry { Method = methodName, Due = Time.timeAsDouble + Math.Max(0f, time), Rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new Engine.InvokeEntry { Method = methodName, Due = Time.timeAsDouble + Math.Max(0f, time), Rate = repeatRate });
        }

        public void CancelInvoke()
        {
            m_Invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_Invokes.RemoveAll(i => i.Method == methodName);
        }

        public bool IsInvoking()
        {
            return m_Invokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return m_Invokes.Any(i => i.Method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public static class Time
    {
        // Kept in double, as Unity does, so that long runs do not drift.
        public static double timeAsDouble { get; internal set; }
        public static double unscaledTimeAsDouble { get; internal set; }

        public static float time
        {
            get { return (float)timeAsDouble; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeAsDouble; }
        }

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }

        public static float realtimeSinceStartup
        {
            // This follows the frame time summed by Engine.RunFrame rather than the wall clock
            // that Unity reads, so WaitForSecondsRealtime also ends only as frames are run.
            get { return unscaledTime; }
        }
    }

    // The host's side of the engine: runs frames, owns the live objects.
    public static partial class Engine
    {
        internal class InvokeEntry
        {
            public string Method;
            public double Due;
            public float Rate;
        }

        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        private static readonly HashSet<Component> Started = new HashSet<Component>();
        private static readonly List<KeyValuePair<Object, double>> PendingDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> MethodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised at the start of every frame, before Start and Update (the main thread's queue).</summary>
        public static event Action BeforeUpdate;

        public static bool InFrame { get; private set; }

        private static double s_FixedTime;

        public static IEnumerable<GameObject> Objects
        {
            get { return AllObjects.ToList(); }
        }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return AllObjects.Where(g => g.transform.parent == null).ToList(); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo m;
            if (!MethodCache.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                MethodCache[key] = m;
            }
            return m;
        }

        internal static void Call(Component c, string method)
        {
            Call(c, FindMethod(c.GetType(), method));
        }

        private static void Call(Component c, MethodInfo m)
        {
            if (m != null && m.GetParameters().Length == 0)
            {
                try
                {
                    m.Invoke(c, null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        private static bool Runs(Component c)
        {
            return !c.m_Destroyed && c.m_Enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
        }

        // One of the frame's messages to each started component of the list that has the method and
        // still runs (only those on a camera's object when cameraOnly); the cheap method lookup comes first.
        private static void CallStarted(List<Component> live, string method, bool cameraOnly)
        {
            foreach (Component c in live)
            {
                MethodInfo m = FindMethod(c.GetType(), method);
                if (m != null && Runs(c) && Started.Contains(c) && (!cameraOnly || c.GetComponent<Camera>() != null))
                {
                    Call(c, m);
                }
            }
        }

        /// <summary>Runs one frame: time moves by dt, then Start, Update, invokes, coroutines,
        /// LateUpdate, end-of-frame coroutines and delayed destruction, in Unity's order.</summary>
        public static void RunFrame(float dt)
        {
            InFrame = true;
            try
            {
                Time.unscaledDeltaTime = dt;
                // dt is used as given, without a cap. Unity caps Time.deltaTime at
                // Time.maximumDeltaTime, so a large dt here gives a longer step, and more
                // FixedUpdate calls in one frame, than Unity would.
                Time.deltaTime = dt * Time.timeScale;
                Time.unscaledTimeAsDouble += dt;
                Time.timeAsDouble += Time.deltaTime;
                Time.timeSinceLevelLoad += Time.deltaTime;
                Time.frameCount++;
                SceneManagement.SceneManager.ProcessPending();
                if (BeforeUpdate != null)
                {
                    BeforeUpdate();
                }
                Live.RemoveAll(c => c.m_Destroyed);
                List<Component> live = Live.ToList();
                foreach (Component c in live)
                {
                    if (Runs(c) && Started.Add(c))
                    {
                        Call(c, "Start");
                    }
                }
                // FixedUpdate runs once for each fixed step the frame's time covers, before Update.
                s_FixedTime += Time.deltaTime;
                for (; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
                {
                    CallStarted(live, "FixedUpdate", false);
                }
                CallStarted(live, "Update", false);
                RunInvokes();
                RunCoroutines(false);
                CallStarted(live, "LateUpdate", false);
                // Rendering: each camera's scripts get OnPreCull before it draws.
                CallStarted(live, "OnPreCull", true);
                RunCoroutines(true);
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
            }
            foreach (KeyValuePair<Object, double> pair in PendingDestroy.ToList())
            {
                if (pair.Value <= Time.timeAsDouble)
                {
                    PendingDestroy.Remove(pair);
                    Object.DestroyImmediate(pair.Key);
                }
            }
        }

        public static void RunFrames(int count, float dt)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(dt);
            }
        }

        /// <summary>Runs frames of dt until the given seconds of game time have passed.</summary>
        public static void RunSeconds(float seconds, float dt)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            RunFrames(frames, dt);
        }

        private static void RunInvokes()
        {
            foreach (Component c in Live.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                foreach (InvokeEntry inv in mb.m_Invokes.ToList())
                {
                    if (inv.Due <= Time.timeAsDouble + 1e-5 && mb.m_Invokes.Contains(inv))
                    {
                        if (inv.Rate > 0f)
                        {
                            inv.Due += inv.Rate;
                        }
                        else
                        {
                            mb.m_Invokes.Remove(inv);
                        }
                        MethodInfo m = FindMethod(mb.GetType(), inv.Method);
                        if (m != null)
                        {
                            m.Invoke(mb, null);
                        }
                    }
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Component c in Live.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                foreach (Coroutine co in mb.m_Coroutines.ToList())
                {
                    if (!co.m_Done && co.Ready(endOfFrame))
                    {
                        co.Step();
                    }
                    if (co.m_Done)
                    {
                        mb.m_Coroutines.Remove(co);
                    }
                }
            }
        }

        /// <summary>Destroys every object and resets time, input and scenes: a fresh engine for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllObjects.ToList())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            AllObjects.Clear();
            Live.Clear();
            Started.Clear();
            PendingDestroy.Clear();
            BeforeUpdate = null;
            Time.timeAsDouble = Time.unscaledTimeAsDouble = 0;
            Time.deltaTime = Time.unscaledDeltaTime = Time.timeSinceLevelLoad = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            s_FixedTime = 0;
            Input.Clear();
            SceneManagement.SceneManager.ResetScenes();
        }

        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in AllObjects.ToList())
            {
                if (go.transform.parent == null && !go.m_DontDestroy)
                {
                    go.DestroyNow();
                }
            }
        }
    }
}
