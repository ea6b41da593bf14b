// Stand-in for the Unity engine, not the engine: the objects, components, frame loop, plain physics
// and input that the game's scripts call, written from those calls so the scripts run in a terminal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Casts to GameObject, so passing a component throws here, whereas Unity's Destroy can
        /// also remove a single component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Engine.clock + t * 1000));

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var live = Engine.objects.Where(o => includeInactive || o.activeInHierarchy).ToList();
            return live.Cast<Object>().Concat(live.SelectMany(o => o.components)).OfType<T>().ToArray();
        }

        /// <summary>Copies the object with its children and components; fields that point into the
        /// original hierarchy point at the copy's own part.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, null, position - original.transform.position, map);
            copy.name += "(Clone)";
            copy.transform.rotation = rotation;
            foreach (var (from, to) in map.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
                for (var type = from.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(from);
                        field.SetValue(to, value != null && map.TryGetValue(value, out var own) ? own : value);
                    }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Vector3 offset, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position + offset;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            foreach (var child in original.transform.children.ToList())
                Copy(child.gameObject, copy.transform, offset, map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string other) => tag == other;

        /// <summary>
        /// Matches the whole name only, whereas Unity reads a name containing '/' as a path through
        /// parents.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>Calls the method, public or private, on each script of the object; Unity logs
        /// an error when none has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!Deliver(methodName, value))
                Debug.Write("SendMessage " + methodName + " has no receiver!", LogType.Error);
        }

        internal bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) received |= Engine.Invoke(script, methodName, value);
            return received;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine handle. As in Unity, the routine runs
        /// to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    /// <summary>Children keep their own position; rotation composes with the parent's.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Camera : Component { }
    /// <summary>
    /// Has no shape and raises no trigger or collision messages of its own, unlike Unity's
    /// colliders; here only a SendMessage call delivers them.
    /// </summary>
    public class Collider : Component { }
    public class Collision { }

    /// <summary>Moves by its velocity every frame; stops on the floor and reports the contact once.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        bool onFloor;

        internal void Simulate(float deltaTime)
        {
            if (useGravity) velocity.y -= 9.81f * deltaTime;
            var next = transform.position + velocity * deltaTime;
            bool landed = Engine.OverFloor(next) && transform.position.y >= 0 && next.y <= 0;
            if (landed)
            {
                next.y = 0;
                velocity = Vector3.zero;
            }
            transform.position = next;
            if (landed && !onFloor) gameObject.Deliver("OnCollisionEnter", new Collision());
            onFloor = landed;
        }
    }

    /// <summary>A 2-unit-tall controller: it stands with its transform at y = 1 over the floor.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var next = transform.position + motion;
            isGrounded = Engine.OverFloor(next) && transform.position.y >= 1 && next.y <= 1;
            if (isGrounded) next.y = 1;
            transform.position = next;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a script adds nothing else, whereas Unity adds the
        /// required component along with it.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    /// <summary>Stand-in only: the engine's frame loop, which the host drives.</summary>
    public static class Engine
    {
        const int StepMs = 20;
        public const float Step = StepMs / 1000f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject target, double at)> destroys = new List<(GameObject, double)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, double at)> coroutines = new List<(MonoBehaviour, IEnumerator, int, double)>();
        // Scaled and unscaled clocks in milliseconds, so that waits fall on whole frames.
        internal static double clock, unscaledClock;
        static int frame;

        /// <summary>Runs that many seconds of frames at the fixed step.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Step); n > 0; n--) Frame();
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            clock += StepMs * (double)Time.timeScale;
            unscaledClock += StepMs;
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Simulate(Time.deltaTime);
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy))
            {
                script.started = true;
                Invoke(script, "Start");
            }
            foreach (var script in scripts.Where(s => s.started && s.gameObject.activeInHierarchy)) Invoke(script, "Update");
            foreach (var c in coroutines.ToList().Where(c => c.frame < frame && c.at <= clock))
            {
                coroutines.Remove(c);
                if (!c.owner.gameObject.destroyed) Resume(c.owner, c.routine);
            }
            foreach (var d in destroys.Where(d => d.at <= clock).ToList())
            {
                destroys.Remove(d);
                d.target.transform.SetParent(null);
                Remove(d.target);
            }
            Input.pressedButtons.Clear();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            Call(() => more = routine.MoveNext());
            if (more) coroutines.Add((owner, routine, frame, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0) * 1000));
        }

        static void Remove(GameObject target)
        {
            target.destroyed = true;
            objects.Remove(target);
            foreach (var child in target.transform.children) Remove(child.gameObject);
        }

        /// <summary>Destroys every object at once, for a scene load.</summary>
        internal static void Clear()
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        internal static bool OverFloor(Vector3 p) => Math.Abs(p.x) <= 50 && Math.Abs(p.z) <= 50;

        /// <summary>Calls the script's method of that name, public or private, with the value if it
        /// takes one; false when the script has no such method.</summary>
        internal static bool Invoke(MonoBehaviour script, string methodName, object value = null)
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Call(() => method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value }));
            return method != null;
        }

        /// <summary>As in the engine, a script's exception is logged and the frame goes on.</summary>
        internal static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.Write((e.InnerException ?? e).ToString(), LogType.Exception); }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledTime => (float)(Engine.unscaledClock / 1000);
    }

    /// <summary>
    /// Only five keys, numbered as in Unity's much larger enum.
    /// </summary>
    public enum KeyCode { A = 97, D = 100, E = 101, S = 115, W = 119 }

    public static class Input
    {
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static KeyCode? pressed;
        internal static readonly HashSet<string> pressedButtons = new HashSet<string>();

        /// <summary>
        /// Returns the held value at once, or 0 for any other name. Unity smooths keyboard axes and
        /// throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetButtonDown(string buttonName) => pressedButtons.Contains(buttonName);
        /// <summary>
        /// True from Press until Release, across any number of frames, whereas Unity's is true only
        /// in the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed == key;

        // Stand-in only: the host's keyboard and mouse.
        public static void Hold(string name, float value)
        {
            pressedButtons.Add(name);
            held[name] = value;
        }
        public static void Press(KeyCode key) => pressed = key;
        public static void Release()
        {
            held.Clear();
            pressed = null;
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public enum LogType { Error, Warning, Log, Exception }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        public static event Action quitting;
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Only raises quitting; unlike a Unity player, the process does not end here.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        internal static void Report(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);

        internal static void Write(object message, LogType type)
        {
            Console.WriteLine(message);
            Application.Report(message.ToString(), type);
        }
    }
}
