/*
 * Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
 * MonoBehaviour, Transform, RectTransform) with Unity's observable behaviour; the engine's work is done
 * by StandIn (Engine.cs). Only the members the game's scripts call, plus what the host needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        internal bool _destroying;
        private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o._destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && _destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return StandIn.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return StandIn.Clone(original, parent); }

        public static void Destroy(Object obj) { StandIn.Destroy(obj); }

        /// <summary>
        /// Given an object under a parent, this stub flags that object's root instead. Unity
        /// documents this call only for root objects, or components on root objects, and logs a
        /// warning for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return StandIn.FindAll<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return StandIn.FindAll<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _activatedOnce;
        internal bool _dontDestroy;
        internal bool _blank;
        internal int _blankDepth;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, UI or not. A GameObject made in Unity gets a
            // plain Transform, so in this stub a cast of transform to RectTransform never fails
            // where in Unity it can.
            var t = new RectTransform();
            Attach(t);
            StandIn.AddRoot(this);
        }

        public Transform transform => (Transform) _components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy)
                StandIn.Activate(this);
            else if (was && !activeInHierarchy)
                StandIn.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { require.m_Type0, require.m_Type1 })
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            var c = (Component) Activator.CreateInstance(type, true);
            Attach(c);
            StandIn.ComponentAdded(this, c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            // When _blank is set, asking for a missing concrete component type adds one and
            // returns it. Unity's GetComponent only looks and gives null.
            if (_blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                return AddComponent(type);
            return null;
        }

        public T GetComponent<T>() { return (T) (object) GetComponent(typeof(T)); }

        /// <summary>Finds a component without the blank object's adding (for the host).</summary>
        public bool TryGetComponent<T>(out T component)
        {
            component = _components.Where(c => !c._destroyed).OfType<T>().FirstOrDefault();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go._destroyed || (!includeInactive && !go.activeInHierarchy))
                return;
            foreach (var c in go._components)
                if (!c._destroyed && c is T t)
                    list.Add(t);
            foreach (var child in go.transform._children.ToList())
                Collect(child.gameObject, includeInactive, list);
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;

        public Transform transform => _go?.transform;

        public override string name { get { return _go?.name; } set { _go.name = value; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return _go.GetComponent(type); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                StandIn.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return StandIn.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { StandIn.StopCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { StandIn.StopCoroutine(this, routine); }

        public void StopAllCoroutines() { StandIn.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { StandIn.Invoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { StandIn.Invoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { StandIn.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { StandIn.CancelInvoke(this, methodName); }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        [SerializeField] private Vector3 m_LocalEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Transform GetChild(int index) { return _children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (_parent == newParent)
                return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent._children.Remove(this);
            else
                StandIn.RemoveRoot(gameObject);
            _parent = newParent;
            if (newParent != null)
                newParent._children.Add(this);
            else
                StandIn.AddRoot(gameObject);
            // Only the world position is kept on reparenting. Unity also keeps world rotation and
            // scale by adjusting the local values, which this stub leaves untouched.
            if (worldPositionStays)
                position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now)
                StandIn.Activate(gameObject);
            else if (was && !now)
                StandIn.Deactivate(gameObject);
        }

        /// <summary>
        /// Root objects report index 0 and SetSiblingIndex ignores them. Unity orders root objects
        /// within their scene.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }

        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            // The world position scales the local offset by the parent's lossy scale but never
            // rotates it, so a parent's rotation has no effect here, unlike in Unity. lossyScale
            // likewise ignores rotation.
            get { return _parent == null ? m_LocalPosition : _parent.position + Vector3.Scale(_parent.lossyScale, m_LocalPosition); }
            set
            {
                if (_parent == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                Vector3 s = _parent.lossyScale;
                Vector3 d = value - _parent.position;
                m_LocalPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Vector3 eulerAngles
        {
            // World angles are the component-wise sum of the Euler angles along the parent chain.
            // There is no quaternion composition as in Unity, and no wrapping into 0 to 360
            // degrees.
            get { return _parent == null ? m_LocalEulerAngles : _parent.eulerAngles + m_LocalEulerAngles; }
            set { m_LocalEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector2 anchoredPosition
        {
            // There are no anchors. anchoredPosition is just localPosition, and rect takes
            // sizeDelta as the full size; in Unity both hold only when anchorMin and anchorMax are
            // equal and lie at the parent's pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal object _wait;
        internal float _waitUntil;
        internal int _frame;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute(int lines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
