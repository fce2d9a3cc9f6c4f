// Unity engine stand-in: the player loop. It keeps the objects and scenes, calls the scripts'
// callbacks by name as Unity does, runs coroutines, clones prefabs and destroys at the end of the
// frame. host/ drives it: it registers scene builders, assets and resources, sets input, steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    /// <summary>
    /// Objects sit in one list, each tagged with a SceneData, and per-component flags (_awoken,
    /// _isOn, _started, _destroyed) decide which callbacks go out. Refresh turns changes in
    /// activity into Awake, OnEnable and OnDisable. Scene builds and clones raise _suspend to hold
    /// those callbacks back, so they run only once the whole tree exists. Frame first applies
    /// queued scene loads and unloads. It then runs Start until no new script starts, followed by
    /// Update, coroutines, animators, agents, tweens, the trigger phase and end-of-frame
    /// coroutines. Last come the deferred destroys, before the input frame ends.
    /// </summary>
    public sealed class SceneData
    {
        public string name;
    }

    public static class Engine
    {
        /// <summary>Seconds of one frame.</summary>
        public const float Step = 0.02f;

        /// <summary>Where Debug output goes: (level, message).</summary>
        public static Action<string, string> Log = (level, message) => Console.WriteLine($"[{level}] {message}");
        public static bool QuitRequested { get; set; }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        static readonly List<(bool load, string name, AsyncOperation op)> _sceneOps = new List<(bool, string, AsyncOperation)>();
        internal static readonly List<SceneData> _loaded = new List<SceneData>();
        internal static SceneData _active;
        static readonly SceneData _dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        static SceneData _building;
        static int _suspend, _assetDepth;
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (var g in _objects.ToList()) DestroyNow(g);
            _objects.Clear(); _pendingDestroy.Clear(); _coroutines.Clear(); _builders.Clear(); _resources.Clear();
            _sceneOps.Clear(); _loaded.Clear(); _active = null; _building = null; _suspend = 0; _assetDepth = 0;
            QuitRequested = false;
            Time.Reset(); Input.Reset(); DG.Tweening.DOTween.Reset(); RenderSettings.Reset();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
        }

        // ---- registration by host/ ----
        public static void RegisterScene(string name, Action builder) => _builders[name] = builder;
        public static void RegisterResource(string path, Object asset) => _resources[path] = asset;
        internal static Object LoadResource(string path) => _resources.TryGetValue(path, out var o) ? o : null;

        /// <summary>Builds an asset (prefab or ScriptableObject tree): in no scene, no callbacks.</summary>
        public static T Asset<T>(Func<T> build)
        {
            _assetDepth++;
            try { return build(); } finally { _assetDepth--; }
        }

        /// <summary>Loads the first scene at once, as the player does with the build settings' first scene.</summary>
        public static void LoadFirstScene(string name) => DoLoad(name);

        public static IEnumerable<GameObject> LiveObjects() => _objects.Where(g => !g._destroyed && !g._isAsset);

        internal static void Register(GameObject go)
        {
            if (_assetDepth > 0) { go._isAsset = true; return; }
            go._scene = _building ?? ActiveSceneForNew();
            _objects.Add(go);
        }

        internal static SceneData ActiveSceneForNew()
        {
            if (_active == null) { _active = new SceneData { name = "Untitled" }; _loaded.Add(_active); }
            return _active;
        }

        // ---- callbacks ----
        static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var mi)) return mi;
            for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return _methods[(type, name)] = mi;
        }

        /// <summary>Calls a script's method by name; a throwing callback is logged and the frame goes on.</summary>
        internal static void Call(Component c, string method, object arg = null)
        {
            if (!(c is MonoBehaviour) || c._destroyed) return;
            var mi = FindMethod(c.GetType(), method);
            if (mi == null) return;
            try { mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            var site = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Log("Error", $"{e.GetType().Name}: {e.Message} {site}");
        }

        /// <summary>Sends a message to every script on the object (trigger and animation events).</summary>
        internal static void Send(GameObject go, string method, object arg = null)
        {
            foreach (var c in go._components.ToList()) Call(c, method, arg);
        }

        /// <summary>Runs Awake, OnEnable and OnDisable that the object's state now calls for.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go._isAsset || go._destroyed || _suspend > 0) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go._components.ToList())
            {
                if (c._destroyed) continue;
                if (active && !c._awoken) { c._awoken = true; Call(c, "Awake"); }
                if (!(c is Behaviour b)) continue;
                bool on = active && b.enabled && !c._destroyed && !go._destroyed;
                if (on && !c._isOn) { c._isOn = true; Call(c, "OnEnable"); }
                else if (!on && c._isOn) { c._isOn = false; Call(c, "OnDisable"); }
            }
            foreach (var child in go.transform._children.ToList()) Refresh(child.gameObject);
        }

        // ---- object lifetime ----
        internal static void Destroy(Object obj)
        {
            if (Object.Alive(obj) && !_pendingDestroy.Contains(obj)) _pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform._children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g._components.ToList()) DestroyComponent(c);
                g._destroyed = true;
                g.transform._destroyed = true;
                g.transform._parent?._children.Remove(g.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else if (!(obj is Component)) obj._destroyed = true;
        }

        /// <summary>
        /// A destroyed script gets OnDisable if it was on, but this path sends no OnDestroy, unlike
        /// Unity, which calls OnDestroy on scripts whose object had been active.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            if (c._isOn) { c._isOn = false; Call(c, "OnDisable"); }
            c._destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && !go._isAsset) go.transform.root.gameObject._scene = _dontDestroy;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, SceneData scene)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            _suspend++;
            try
            {
                root = CloneTree(src, null, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
                root.transform.localPosition = position ?? src.transform.position;
                root.transform.localRotation = rotation ?? src.transform.rotation;
                if (scene != null) root._scene = scene;
            }
            finally { _suspend--; }
            Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g._activeSelf = src._activeSelf;
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            foreach (var comp in src._components)
            {
                if (comp is Transform || comp._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                copy._gameObject = g;
                if (comp is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                g._components.Add(copy);
                map[comp] = copy;
            }
            foreach (var child in src.transform._children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>Copies the serialized fields, pointing references into the cloned tree at the copies.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) nl.Add(Remap(item, map));
                    return nl;
                // Any other reference, such as a plain class instance or a Dictionary in a copied
                // field, is shared between original and clone here. Public fields count as
                // serialized whatever their type. Unity's Instantiate instead gives the clone
                // fresh copies of serializable class instances and does not copy types it cannot
                // serialize.
                default: return value;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                co.current = co.routine.Current;
                if (co.current is WaitForSecondsRealtime w) co.resumeAt = Time.unscaledTime + w.waitTime;
            }
            catch (Exception e) { co.done = true; LogException(e); }
        }

        static bool Ready(Coroutine co)
        {
            try
            {
                switch (co.current)
                {
                    case WaitUntil w: return w.predicate();
                    case WaitForSecondsRealtime _: return Time.unscaledTime >= co.resumeAt - 1e-4f;
                    case WaitForEndOfFrame _: return false;
                    case AsyncOperation op: return op.isDone;
                    case Coroutine other: return other.done;
                    default: return true;
                }
            }
            catch (Exception e) { co.done = true; LogException(e); return false; }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (!co.done && (co.owner._destroyed || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                if (co.done) continue;
                if (endOfFrame ? co.current is WaitForEndOfFrame : Ready(co)) Advance(co);
            }
            _coroutines.RemoveAll(c => c.done);
        }

        // ---- scenes ----
        internal static AsyncOperation RequestScene(bool load, string name)
        {
            if (load && (name == null || !_builders.ContainsKey(name)))
            {
                Log("Error", $"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            if (!load && !_loaded.Any(s => s.name == name) && !_sceneOps.Any(o => o.load && o.name == name))
            {
                Log("Error", $"Scene to unload is invalid: '{name}'");
                return null;
            }
            var op = new AsyncOperation();
            _sceneOps.Add((load, name, op));
            return op;
        }

        static void DoLoad(string name)
        {
            var scene = new SceneData { name = name };
            _loaded.Add(scene);
            if (_active == null) _active = scene;
            var outer = _building;
            _building = scene;
            _suspend++;
            try { _builders[name](); }
            catch (Exception e) { LogException(e); }
            finally { _suspend--; _building = outer; }
            foreach (var root in LiveObjects().Where(g => g.transform.parent == null && g._scene == scene).ToList()) Refresh(root);
        }

        static void DoUnload(string name)
        {
            var scene = _loaded.FirstOrDefault(s => s.name == name);
            if (scene == null) return;
            foreach (var root in LiveObjects().Where(g => g.transform.parent == null && g._scene == scene).ToList()) DestroyNow(root);
            _loaded.Remove(scene);
            if (_active == scene) _active = _loaded.FirstOrDefault();
        }

        /// <summary>The solid collider at a point, leaving out one object's own (for host/'s map).</summary>
        public static Collider SolidAt(Vector3 point, GameObject except) =>
            Physics.Solids().FirstOrDefault(c => c.gameObject != except && c.Bounds.Contains(point));

        // ---- the frame ----
        /// <summary>Runs one frame at the fixed step.</summary>
        public static void Frame()
        {
            Time.Advance(Step);

            var ops = _sceneOps.ToList();
            _sceneOps.Clear();
            foreach (var (load, name, op) in ops)
            {
                if (load) DoLoad(name); else DoUnload(name);
                op.isDone = true;
            }

            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in Behaviours().Where(c => c._isOn && !c._started).ToList())
                {
                    if (c._destroyed || !c._isOn) continue;
                    c._started = any = true;
                    Call(c, "Start");
                }
            }

            foreach (var c in Behaviours().Where(c => c._isOn && c._started).ToList())
                if (!c._destroyed && c._isOn) Call(c, "Update");

            RunCoroutines(false);
            foreach (var a in Live<Animator>()) a.Tick(Time.deltaTime);
            foreach (var agent in Live<UnityEngine.AI.NavMeshAgent>()) agent.Tick(Time.deltaTime);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            // The trigger phase comes after Update and the coroutines here, whereas Unity runs its
            // physics step, with the trigger messages, before Update.
            Physics.TriggerPhase();
            RunCoroutines(true);

            foreach (var o in _pendingDestroy.ToList()) DestroyNow(o);
            _pendingDestroy.Clear();
            _objects.RemoveAll(g => g._destroyed);
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<MonoBehaviour>());

        /// <summary>Enabled components of the type on active live objects.</summary>
        public static List<T> Live<T>() where T : Component =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>())
                .Where(c => !c._destroyed && (!(c is Behaviour b) || b.enabled)).ToList();
    }
}
