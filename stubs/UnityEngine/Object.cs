// Stand-in for the Unity engine: Object (fake null, Instantiate, Destroy), Component, Behaviour, GameObject and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return ReferenceEquals(this, other);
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
            Engine.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy even when the target sits lower down; Unity honours
            // DontDestroyOnLoad only for root objects and warns otherwise.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation.eulerAngles);
        }

        // Keeps the original's world position and angles.
        public static Object Instantiate(Object original)
        {
            Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return t == null ? Clone(original, Vector3.zero, Vector3.zero) : Clone(original, t.position, t.eulerAngles);
        }

        // A copy of the object, or of the whole hierarchy of a GameObject or component: references inside the
        // hierarchy point to the copy's own objects. Awake/OnEnable run once the copy is complete.
        static Object Clone(Object original, Vector3 position, Vector3 angles)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other kind of object gets a shallow copy of every field, so reference-typed
            // fields such as lists stay shared with the original; Unity copies only the serialized
            // data.
            if (source == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            Engine.building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map, pairs);
                clone.name = source.name + "(Clone)";
                clone.transform.localPosition = position;
                clone.transform.localEulerAngles = angles;
                foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            }
            finally
            {
                Engine.building--;
            }
            Engine.RefreshTree(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.activeSelfValue = source.activeSelfValue;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localScale = s.localScale;
            t.localEulerAngles = s.localEulerAngles;
            if (parent != null) t.Attach(parent);
            map[source] = go;
            map[s] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                CopyDeclaredFields(type, from, to, map);
            }
        }

        static void CopyDeclaredFields(Type type, object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Every instance field is copied, private ones included, unless it is marked
                // [NonSerialized]; Unity copies only serialized fields (public or
                // [SerializeField]) and leaves the others at the clone's own initial values.
                if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // As Unity serializes it, a plain [Serializable] class of the project's is the clone's own instance.
            Type plain = value?.GetType();
            if (plain != null && plain.IsClass && plain.IsDefined(typeof(SerializableAttribute), false) && plain.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(plain, true);
                for (Type type = plain; type != null; type = type.BaseType) CopyDeclaredFields(type, value, copy, map);
                return copy;
            }
            // Null stays null here, and values that are not serialized, such as dictionaries, are
            // shared by reference; Unity gives a null [Serializable] field an empty instance and
            // leaves an unserialized field at the clone's own value.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            owner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            owner.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            owner.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.owner = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Refresh(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        // As Unity's default (includeInactive = false): only objects active in the hierarchy are searched.
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in _transform.children) child.gameObject.CollectInChildren(list);
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(this, methodName, false, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.Send(this, methodName, false, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.Send(this, methodName, true, value, options);
        }
    }

    // World values compose the parents' offsets and scales; rotation is kept as Euler angles and does not turn children.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get; set; }

        public Vector3 localEulerAngles { get; set; }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        /// <summary>
        /// lossyScale here and root below are internal, while Unity makes both public on Transform.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale); }
        }

        internal Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Mul(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        // As Unity's parent setter: the world position, scale and angles stay.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale, worldAngles = eulerAngles;
                Attach(value);
                position = worldPosition;
                localScale = _parent == null ? worldScale : Div(worldScale, _parent.lossyScale);
                eulerAngles = worldAngles;
                Engine.RefreshTree(gameObject);
            }
        }

        internal void Attach(Transform newParent)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
