// Stand-in for the Unity engine's player loop: the messages it sends to scripts by name (Awake,
// OnEnable, Start, Update, OnDisable, OnApplicationPause, OnApplicationQuit), coroutines, Invoke,
// scene loads and the frame clock. The host (the example) hands it the scene builder, runs frames
// and presses keys. An exception from a message, a coroutine step, an Invoke or a listener is
// logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// StartCoroutine returns nothing in this stub, unlike Unity, where it returns a Coroutine
        /// handle that can be yielded or passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because " + name + " is inactive");
                return;
            }
            var coroutine = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time });
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.isOn = copy.started = false;
            return copy;
        }
    }

    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int resumeFrame;
            public double resumeTime;
            public bool done;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static double time;
        static int frame;
        static bool loading, loadPending;
        static Action builder;

        /// <summary>The fixed step of each frame, in seconds.</summary>
        public const float Step = 0.02f;

        /// <summary>Every object of the world, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>Ends every object (they get OnDisable) and clears the clock, input and remote settings.</summary>
        public static void Reset()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList()) Destroy(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pressed.Clear();
            keysDown.Clear();
            time = 0;
            frame = 0;
            loadPending = false;
            RemoteSettings.Reset();
            GoogleMobileAds.Api.BannerView.Shown.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            Advertisements.Advertisement.Reset();
        }

        /// <summary>Loads the scene that the builder makes; SceneManager.LoadSceneAsync runs it again.</summary>
        public static void LoadScene(Action sceneBuilder)
        {
            builder = sceneBuilder;
            Load();
        }

        internal static void RequestLoad()
        {
            loadPending = true;
        }

        static void Load()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Destroy(root);
            loading = true;
            try { builder(); }
            finally { loading = false; }
            foreach (var behaviour in behaviours.ToList()) Wake(behaviour);
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>Runs one frame: a pending scene load, Start, Update, coroutines and Invoke.</summary>
        public static void Frame()
        {
            if (loadPending)
            {
                loadPending = false;
                Load();
            }
            frame++;
            time += Step;
            // Time.deltaTime is always the fixed 0.02-second Step in this stub, unlike Unity,
            // where it is the real length of the previous frame and varies.
            Time.deltaTime = Step;
            keysDown = pressed;
            pressed = new HashSet<KeyCode>();

            foreach (var behaviour in behaviours.ToList())
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    // Start is only invoked as a plain method here, so a Start that returns
                    // IEnumerator never runs its body, unlike Unity, which runs such a Start as a
                    // coroutine.
                    Send(behaviour, "Start");
                }
            foreach (var behaviour in behaviours.ToList())
                if (Runs(behaviour) && behaviour.started) Send(behaviour, "Update");
            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.done && frame >= coroutine.resumeFrame && time >= coroutine.resumeTime - 1e-6) Resume(coroutine);
            coroutines.RemoveAll(c => c.done);
            foreach (var invocation in invokes.Where(i => i.due <= time + 1e-6).ToList())
            {
                invokes.Remove(invocation);
                Send(invocation.owner, invocation.method);
            }
            keysDown.Clear();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(double seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        /// <summary>Sends a message such as OnApplicationPause to every running script.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var behaviour in behaviours.ToList())
                if (Runs(behaviour)) Send(behaviour, message, args);
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Resume(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                LogException(e);
                return;
            }
            coroutine.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine in this stub; any other yielded value, such
            // as a nested IEnumerator, resumes it on the next frame, unlike Unity, which waits for
            // a yielded coroutine to finish.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines)
                if (coroutine.owner == owner) coroutine.done = true;
        }

        /// <summary>Awake once, then OnEnable, for a script whose object is active; deferred while a scene loads.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (loading || !behaviour.gameObject.activeInHierarchy) return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.isOn && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.isOn = true;
                Send(behaviour, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour behaviour)
        {
            StopCoroutines(behaviour);
            if (!behaviour.isOn) return;
            behaviour.isOn = false;
            Send(behaviour, "OnDisable");
        }

        /// <summary>An object became active or inactive in the hierarchy: its scripts and its active children's get the messages.</summary>
        internal static void Activated(GameObject gameObject, bool active)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Wake(behaviour);
                else Sleep(behaviour);
            }
            foreach (var child in gameObject.transform.children.ToList())
                if (child.gameObject.activeSelf) Activated(child.gameObject, active);
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            if (gameObject.activeInHierarchy) Activated(gameObject, false);
            MarkDestroyed(gameObject);
            gameObject.transform.parent = null;
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
            {
                behaviours.Remove(behaviour);
                StopCoroutines(behaviour);
                invokes.RemoveAll(i => i.owner == behaviour);
            }
            foreach (var child in gameObject.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Calls a script's method by name, private ones and those of its base classes too.</summary>
        public static bool Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = Find(behaviour.GetType(), message);
            if (method == null) return false;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Select((p, i) => args[i] is string text && p.ParameterType != typeof(string)
                    ? Convert.ChangeType(text, p.ParameterType, CultureInfo.InvariantCulture) : args[i]).ToArray());
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException ? e.InnerException : e);
            }
            return true;
        }

        static MethodInfo Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return messages[(type, name)] = found;
        }

        /// <summary>Logs an exception with the place it was thrown, as the engine's console does.</summary>
        public static void LogException(Exception e)
        {
            var trace = (e.StackTrace ?? "").Split('\n');
            Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + trace[0].TrimEnd());
        }

        /// <summary>The engine's defaults for serialized fields the scene leaves unset: a new UnityEvent, empty arrays and strings.</summary>
        internal static void SetDefaults(object component)
        {
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) != null) continue;
                    if (typeof(UnityEvent).IsAssignableFrom(field.FieldType)) field.SetValue(component, Activator.CreateInstance(field.FieldType));
                    else if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    else if (field.FieldType == typeof(string)) field.SetValue(component, string.Empty);
                }
        }
    }
}
