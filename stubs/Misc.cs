// Unity engine stand-in: time, input, logging, resources, rendering and UI odds and ends, the
// inspector attributes and the coroutine yield instructions that the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using EngineStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
        }

        internal static void Reset() { deltaTime = time = unscaledTime = 0f; timeScale = 1f; }
    }

    /// <summary>
    /// Only the keys the scripts use, numbered from zero, so these values differ from Unity's
    /// KeyCode values.
    /// </summary>
    public enum KeyCode { F, Mouse0, LeftShift, KeypadMultiply, Keypad2, Keypad8 }

    /// <summary>Keys and axes as host/ sets them for each frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _held.Contains(key) && !_before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_held.Contains(key) && _before.Contains(key);
        /// <summary>
        /// Returns the value last given to SetAxis as it is, with no smoothing, and 0 for an axis
        /// never set; Unity smooths the standard axes and throws for an axis name it does not
        /// define.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;

        public static void SetKey(KeyCode key, bool held) { if (held) _held.Add(key); else _held.Remove(key); }
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        internal static void EndFrame() => _before = new HashSet<KeyCode>(_held);
        internal static void Reset() { _held.Clear(); _before.Clear(); _axes.Clear(); }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, whereas Unity reports the size of the current window or
        /// display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("Log", message?.ToString());
        public static void LogWarning(object message) => Engine.Log("Warning", message?.ToString());
        public static void LogError(object message) => Engine.Log("Error", message?.ToString());
        /// <summary>Editor only: draws nothing.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Editor only: draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.LoadResource(path) as T;
    }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Color color { get; set; } = new Color(1, 1, 1);
        public Texture mainTexture { get; set; }
        public float GetFloat(string propertyName) => _floats.TryGetValue(propertyName, out var v) ? v : 0f;
        public void SetFloat(string propertyName, float value) => _floats[propertyName] = value;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
        internal static void Reset() { fog = false; fogEndDistance = 300f; skybox = null; }
    }

    public class Renderer : Component
    {
        Material _material;
        /// <summary>Each renderer has its own material instance, as Unity's .material gives.</summary>
        public Material material => _material ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color _color = new Color(1, 1, 1);
        public Color color { get => _color; set => _color = value; }
    }

    /// <summary>
    /// ScreenPointToRay ignores its point and always casts from the camera's position along its
    /// forward axis, while Unity projects the given screen point through the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The screen centre looks along the camera's forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.forward);
    }

    public class Canvas : Behaviour { }

    // ---- coroutines ----
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>Waits on unscaled time.</summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Done in the frame after the request, once the scene has loaded or unloaded.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // ---- inspector attributes (no effect at run time) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
