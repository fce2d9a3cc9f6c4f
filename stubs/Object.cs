// Unity engine stand-in: the object model (Object with Unity's null semantics, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, ScriptableObject). The frame loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, position, rotation, null);
        public static Object Instantiate(Object original, Scene scene) => Engine.Clone(original, null, null, scene.data);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the instance's Awake
        /// and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public enum PrimitiveType { Cube }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _isAsset;
        internal SceneData _scene;
        internal bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { _gameObject = this };
            _components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject._scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components) if (c is T t && !c._destroyed) return t;
            return default;
        }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        internal IEnumerable<T> GetComponents<T>() => _components.OfType<T>();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!_components.Any(c => req.type.IsInstanceOfType(c) && !c._destroyed)) AddComponent(req.type);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp._gameObject = this;
            _components.Add(comp);
            Engine.Refresh(this);
            return comp;
        }

        /// <summary>
        /// A tag that no object carries gives null, and any string is accepted; Unity throws for a
        /// tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// Adds a BoxCollider and a plain Renderer to an object named after the type; Unity's cube
        /// gets a MeshFilter and a MeshRenderer instead, and a mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<BoxCollider>();
            go.AddComponent<Renderer>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);

        // Callback state kept by the engine.
        internal bool _awoken, _isOn, _started;
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (_gameObject != null) Engine.Refresh(_gameObject); }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        /// <summary>Stops a coroutine that this behaviour started; another behaviour's is left running, as in Unity.</summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Component
    {
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;
        internal Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// Matches the name of a direct child only; Unity's Find also takes a slash-separated path
        /// to a deeper descendant.
        /// </summary>
        public Transform Find(string n) => _children.FirstOrDefault(c => c.name == n && !c._destroyed);

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            // Parents are combined by rotation and position only, as this Transform has no scale;
            // Unity's world position also applies each parent's scale.
            get => _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition;
            set => _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null) { _gameObject._scene = root._gameObject._scene; _parent._children.Remove(this); }
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.Refresh(_gameObject);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
