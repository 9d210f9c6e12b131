/*
 * Stand-in for the Unity engine's player loop: lifecycle messages called by name, the frame loop
 * (Start, FixedUpdate, Update, invokes, coroutines, end of frame), Instantiate, Destroy, scene loading
 * through the host's scene builder, and the blank scene content that stands for unwritten scenes.
 * Stand-in only: the host drives it through Step/LoadSceneNow/PressKey/SetFocus/Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        private const BindingFlags InstanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxBlankDepth = 4;

        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> Invocations = new List<Invocation>();
        private static readonly List<Object> DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<(Object, string)> EmptyFields = new HashSet<(Object, string)>();
        private static int _suspended;
        private static float _fixedTime;
        private static string _pendingScene;

        /// <summary>The host's scene table: builds the named scene's root objects.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Exceptions thrown by the game's code inside engine calls, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        public static Scene ActiveScene { get; private set; }

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        /// <summary>Forgets every object and all engine state (for tests).</summary>
        public static void Reset()
        {
            foreach (var root in Roots.ToList())
                DestroyNow(root);
            Roots.Clear();
            Coroutines.Clear();
            Invocations.Clear();
            DestroyQueue.Clear();
            KeysDown.Clear();
            Errors.Clear();
            EmptyFields.Clear();
            _suspended = 0;
            _fixedTime = 0;
            _pendingScene = null;
            QuitRequested = false;
            ActiveScene = default(Scene);
            Time.Reset();
            PlayerPrefs.Reload();
            SceneManager.ClearHandlers();
        }

        public static IEnumerable<GameObject> RootObjects => Roots.Where(r => !r._destroyed).ToList();

        internal static void AddRoot(GameObject go)
        {
            if (!Roots.Contains(go))
                Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { Roots.Remove(go); }

        // ---- messages -------------------------------------------------------------------------

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(InstanceFlags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            Methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return false;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (var c in go._components.OfType<MonoBehaviour>().ToList())
                received |= Call(c, name, arg);
            if (!received)
                Debug.LogError("SendMessage " + name + " has no receiver on " + go.name);
        }

        // ---- activation -----------------------------------------------------------------------

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform._children.ToList())
                foreach (var g in Subtree(child.gameObject))
                    yield return g;
        }

        internal static void Activate(GameObject root)
        {
            if (_suspended > 0)
                return;
            var nodes = new List<GameObject>();
            _suspended++;
            try
            {
                foreach (var go in Subtree(root))
                {
                    if (!go.activeInHierarchy)
                        continue;
                    if (!go._activatedOnce)
                    {
                        go._activatedOnce = true;
                        FillBlanks(go);
                    }
                    nodes.Add(go);
                }
            }
            finally
            {
                _suspended--;
            }
            foreach (var go in nodes)
                foreach (var c in go._components.OfType<MonoBehaviour>().ToList())
                    Wake(c);
        }

        private static void Wake(MonoBehaviour c)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c._awoken)
            {
                c._awoken = true;
                Call(c, "Awake");
            }
            if (c.enabled && c.gameObject.activeInHierarchy && !c._destroyed)
                Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Subtree(root))
                foreach (var c in go._components.OfType<MonoBehaviour>().ToList())
                {
                    if (c._awoken && c.enabled)
                        Call(c, "OnDisable");
                    StopAllCoroutines(c);
                }
        }

        internal static void ComponentAdded(GameObject go, Component c)
        {
            if (_suspended > 0 || !go.activeInHierarchy || !(c is MonoBehaviour mb))
                return;
            _suspended++;
            try
            {
                FillBlanks(go, mb);
            }
            finally
            {
                _suspended--;
            }
            Activate(go);
            Wake(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb._awoken || !b.gameObject.activeInHierarchy)
            {
                if (b is MonoBehaviour m && !m._awoken && b.gameObject.activeInHierarchy && b.enabled)
                    Wake(m);
                return;
            }
            Call(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        // ---- serialized fields, blanks and clones -----------------------------------------------

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (Fields.TryGetValue(type, out var cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFlags))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        list.Add(f);
                }
            return Fields[type] = list.ToArray();
        }

        /// <summary>A field the scene leaves empty (None in its file): the blank content does not fill it.</summary>
        public static void LeaveEmpty(Component component, string field) { EmptyFields.Add((component, field)); }

        /// <summary>
        /// Unlike Unity, which leaves an unassigned reference null, this fills each empty
        /// serialized field of a concrete UnityEngine.Object type. A GameObject or Component field
        /// gets a new child object named from the field (m_Icon gives Icon, _target gives target),
        /// with the component added when the field needs one. Other types get a new instance from a
        /// parameterless constructor, and fields marked by LeaveEmpty stay null.
        /// </summary>
        private static void FillBlanks(GameObject go, MonoBehaviour only = null)
        {
            foreach (var c in go._components.OfType<MonoBehaviour>().ToList())
            {
                if (only != null && c != only)
                    continue;
                foreach (var f in SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract)
                        continue;
                    var value = f.GetValue(c) as Object;
                    if (value != null || EmptyFields.Contains((c, f.Name)))
                        continue;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        // Blank children nest at most MaxBlankDepth levels, so blank content whose
                        // components ask for further blanks stops instead of growing without end.
                        if (go._blankDepth >= MaxBlankDepth)
                            continue;
                        var child = new GameObject(f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_')) { _blank = true, _blankDepth = go._blankDepth + 1 };
                        child.transform.SetParent(go.transform, false);
                        f.SetValue(c, ft == typeof(GameObject) ? child : ft.IsInstanceOfType(child.transform) ? child.transform : (object) child.AddComponent(ft));
                    }
                    else if (ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            // Only GameObjects and Components are copied here; any other object, such as an asset,
            // comes back as the same instance, whereas Unity's Instantiate clones it.
            if (source == null)
                return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            _suspended++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (var f in SerializedFields(from.GetType()))
                            f.SetValue(pair.Value, CopyValue(f.GetValue(from), map, 0));
                copy.transform.SetParent(parent, false);
            }
            finally
            {
                _suspended--;
            }
            if (copy.activeInHierarchy)
                Activate(copy);
            return (T) map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { _activeSelf = source._activeSelf, _blank = source._blank, _blankDepth = source._blankDepth };
            map[source] = copy;
            // Each transform is taken to be a RectTransform, and only its position, scale,
            // rotation, size and pivot are copied, while Unity copies all of an object's
            // serialized state.
            var from = (RectTransform) source.transform;
            var to = (RectTransform) copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            foreach (var c in source._components.Skip(1))
            {
                if (c._destroyed)
                    continue;
                var cc = (Component) Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform._children)
            {
                if (child.gameObject._destroyed)
                    continue;
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(to, false);
            }
            return copy;
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = v.GetType();
            // Unlike Unity, UnityEvents and values nested more than eight levels deep are shared
            // with the original rather than copied.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8 || v is Events.UnityEventBase)
                return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList) Activator.CreateInstance(t);
                foreach (var item in list)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(t, true);
                foreach (var f in SerializedFields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // ---- finding ---------------------------------------------------------------------------

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (var root in Roots.ToList())
                foreach (var go in Subtree(root))
                {
                    if (!go.activeInHierarchy || go._destroying)
                        continue;
                    if (go is T g)
                        yield return g;
                    foreach (var c in go._components.ToList())
                        if (!c._destroyed && !c._destroying && c is T t)
                            yield return t;
                }
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void Destroy(Object obj)
        {
            if (obj == null || obj._destroying)
                return;
            obj._destroying = true;
            if (obj is GameObject go)
                foreach (var g in Subtree(go))
                    g._destroying = true;
            DestroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                        Call(mb, "OnDisable");
                    if (mb._awoken)
                        Call(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                    CancelInvoke(mb, null);
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                return;
            }
            var go = (GameObject) obj;
            bool active = go.activeInHierarchy;
            foreach (var g in Subtree(go).Reverse())
            {
                foreach (var mb in g._components.OfType<MonoBehaviour>().ToList())
                {
                    if (active && mb._awoken && mb.enabled && g.activeInHierarchy)
                        Call(mb, "OnDisable");
                    if (mb._awoken)
                        Call(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                    CancelInvoke(mb, null);
                }
            }
            foreach (var g in Subtree(go).ToList())
            {
                g._destroyed = true;
                foreach (var comp in g._components)
                    comp._destroyed = true;
            }
            if (go.transform._parent != null)
                go.transform._parent._children.Remove(go.transform);
            Roots.Remove(go);
        }

        // ---- coroutines and invokes ------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { _owner = owner, _routine = routine };
            c._stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            c._frame = Time.frameCount;
            c._wait = null;
            while (!c._done)
            {
                var top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c._done = true;
                    break;
                }
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                        c._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._wait = y;
                if (y is WaitForSeconds w)
                    c._waitUntil = Time.time + w._seconds;
                return;
            }
            Coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c._done || c._owner._destroyed || !c._owner.gameObject.activeInHierarchy)
                return false;
            switch (c._wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= c._waitUntil;
                case Coroutine other:
                    return !endOfFrame && other._done;
                case AsyncOperation op:
                    return !endOfFrame && op.isDone;
                default:
                    return !endOfFrame && c._frame != Time.frameCount;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToList())
                if (Ready(c, endOfFrame))
                    Advance(c);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null)
                return;
            c._done = true;
            Coroutines.Remove(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in Coroutines.Where(c => c._owner == owner && c._routine == routine).ToList())
                StopCoroutine(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in Coroutines.Where(c => c._owner == owner).ToList())
                StopCoroutine(c);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            Invocations.Add(new Invocation { Owner = owner, Method = method, Due = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Invocations.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        private static void RunInvocations()
        {
            foreach (var i in Invocations.ToList())
            {
                if (i.Owner._destroyed)
                {
                    Invocations.Remove(i);
                    continue;
                }
                if (Time.time < i.Due || !i.Owner.gameObject.activeInHierarchy)
                    continue;
                if (i.Repeat > 0)
                    i.Due += i.Repeat;
                else
                    Invocations.Remove(i);
                Call(i.Owner, i.Method);
            }
        }

        // ---- frame loop ------------------------------------------------------------------------

        private static List<MonoBehaviour> Running()
        {
            return FindAll<MonoBehaviour>().Where(b => b.enabled && b._awoken).ToList();
        }

        /// <summary>Runs one frame that lasts <paramref name="deltaTime"/> seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            foreach (var b in Running())
                if (!b._started && !b._destroyed && b.isActiveAndEnabled)
                {
                    b._started = true;
                    Call(b, "Start");
                }
            _fixedTime += deltaTime;
            // Steps run while the carried time reaches Time.fixedDeltaTime: with a fixedDeltaTime
            // of 0.02, a 0.05-second frame runs two steps and carries 0.01 into the next frame.
            // There is no cap like Unity's Time.maximumDeltaTime, so one long frame can run many
            // steps.
            while (_fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Running())
                    if (b._started && b.isActiveAndEnabled)
                        Call(b, "FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            foreach (var b in Running())
                if (b._started && b.isActiveAndEnabled)
                    Call(b, "Update");
            RunInvocations();
            Animation.Tick();
            RunCoroutines(false);
            RunCoroutines(true);
            // A key pressed with PressKey counts as down for this one frame only.
            KeysDown.Clear();
            EndOfFrame();
        }

        /// <summary>Runs frames of <paramref name="frame"/> seconds for <paramref name="seconds"/> seconds of game time.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame)
                Step(Math.Min(frame, seconds - t));
        }

        private static void EndOfFrame()
        {
            while (DestroyQueue.Count > 0)
            {
                var list = DestroyQueue.ToList();
                DestroyQueue.Clear();
                foreach (var o in list)
                    DestroyNow(o);
            }
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                LoadSceneNow(name);
            }
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        /// <summary>Unloads the current scene's objects and builds the named one through the host's scene table.</summary>
        public static void LoadSceneNow(string name)
        {
            var old = ActiveScene;
            foreach (var root in Roots.Where(r => !r._dontDestroy).ToList())
                DestroyNow(root);
            if (old.IsValid())
                SceneManager.RaiseUnloaded(old);
            ActiveScene = new Scene(name);
            var before = new HashSet<GameObject>(Roots);
            _suspended++;
            try
            {
                // The scene's objects come from the host's SceneBuilder, synchronously and with
                // activation held back until it returns; no scene file is read, unlike Unity.
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                _suspended--;
            }
            foreach (var root in Roots.Where(r => !before.Contains(r)).ToList())
                if (root.activeInHierarchy)
                    Activate(root);
            SceneManager.RaiseLoaded(ActiveScene);
        }

        // ---- input and application --------------------------------------------------------------

        /// <summary>Presses a key for the next frame (the host's back key is KeyCode.Escape).</summary>
        public static void PressKey(KeyCode key) { KeysDown.Add(key); }

        internal static bool IsKeyDown(KeyCode key) { return KeysDown.Contains(key); }

        public static void SetFocus(bool focus)
        {
            foreach (var b in FindAll<MonoBehaviour>().Where(b => b._awoken).ToList())
                Call(b, "OnApplicationFocus", focus);
        }

        internal static void Quit()
        {
            // Only the first call has any effect: it sets QuitRequested and sends
            // OnApplicationQuit, but the frame loop keeps running, whereas Unity shuts the player
            // down.
            if (QuitRequested)
                return;
            QuitRequested = true;
            foreach (var b in FindAll<MonoBehaviour>().Where(b => b._awoken).ToList())
                Call(b, "OnApplicationQuit");
        }
    }
}
