// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
// The frame loop, message methods, Instantiate/Destroy, Invoke, coroutines and scene loading, plus the host's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested;
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(Environment.CurrentDirectory, "SaveData");

        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static string PendingScene;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Component> startQueue = new List<Component>();
        private static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int building;
        private static float fixedAccumulator;

        private class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
        }

        //Host API

        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.template = true;
            return go;
        }

        public static void Load(string scene)
        {
            // An unregistered name throws ArgumentException here, also when it comes through
            // SceneManager.LoadScene at the end of a frame, whereas Unity's LoadScene only logs an
            // error for a scene it cannot find.
            if (!Builders.TryGetValue(scene, out Action build)) throw new ArgumentException("No scene registered as " + scene);
            PendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            Compact();
            FastPoolManager.ClearPools();
            DG.Tweening.DOTween.Clear();
            Physics2D.Clear();
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (Component c in components.ToArray()) Activate(c);
            Log("Scene loaded: " + scene);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            Compact();
            invokes.Clear();
            coroutines.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            FastPoolManager.ClearPools();
            DG.Tweening.DOTween.Clear();
            Physics2D.Clear();
            PendingScene = null;
            QuitRequested = false;
            fixedAccumulator = 0f;
            Time.Reset();
            Screen.ResetState();
            Cursor.ResetState();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds * 60f);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            // Every frame lasts exactly 1/60 s, unlike Unity's measured frame time; with the
            // default fixedDeltaTime of 0.02, FixedUpdate runs on five frames of every six, and
            // Run(0.5) steps 30 frames.
            float dt = 1f / 60f;
            Time.BeginFrame(dt);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                RunStarts();
            }
            Call("Update");
            RunInvokes();
            RunCoroutines();
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Call("LateUpdate");
            EndOfFrame();
        }

        //Objects And Messages

        internal static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed) yield return go;
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.go.activeInHierarchy) yield return c;
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void MarkTemplate(GameObject go)
        {
            go.template = true;
            foreach (Transform child in go.transform.children) MarkTemplate(child.gameObject);
        }

        internal static void Added(Component c)
        {
            components.Add(c);
            if (building == 0) Activate(c);
        }

        internal static void Refresh(GameObject go)
        {
            if (building > 0) return;
            foreach (Component c in go.components.ToArray()) Activate(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        private static bool ShouldRun(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        private static void Activate(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) 
            {
                SetEnabledState(c, false);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            SetEnabledState(c, ShouldRun(c));
        }

        private static void SetEnabledState(Component c, bool state)
        {
            if (c.enabledState == state) return;
            c.enabledState = state;
            if (state)
            {
                Send(c, "OnEnable", null);
                if (!c.started && !c.startQueued)
                {
                    c.startQueued = true;
                    startQueue.Add(c);
                }
            }
            else
            {
                Send(c, "OnDisable", null);
                if (!c.go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb);
            }
        }

        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Component[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (Component c in batch)
                {
                    c.startQueued = false;
                    if (c.started || c.destroyed) continue;
                    if (!ShouldRun(c))
                    {
                        continue;
                    }
                    c.started = true;
                    object result = Invoke(c, Method(c.GetType(), "Start"), null);
                    if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        private static void Call(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && ShouldRun(c)) Send(c, message, null);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && t != typeof(Object) && mi == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        mi = m;
                        break;
                    }
                }
            }
            methods[(type, name)] = mi;
            return mi;
        }

        internal static bool Send(Component c, string message, object arg)
        {
            MethodInfo mi = Method(c.GetType(), message);
            if (mi == null || c.destroyed) return false;
            Invoke(c, mi, arg);
            return true;
        }

        private static object Invoke(Component c, MethodInfo mi, object arg)
        {
            if (mi == null) return null;
            try
            {
                return mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Log("Exception in " + c.GetType().Name + "." + mi.Name + " on " + c.go.name + ": " + e.InnerException);
                return null;
            }
        }

        //Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            SetEnabledState(c, false);
            if (c.awoken) Send(c, "OnDestroy", null);
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        private static void EndOfFrame()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].time <= Time.time)
                {
                    Object obj = destroyQueue[i].obj;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            Compact();
            if (PendingScene != null) Load(PendingScene);
        }

        private static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            startQueue.RemoveAll(c => c.destroyed);
        }

        //Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only GameObjects and components can be copied: any other Object fails this cast,
            // whereas Unity's Instantiate also copies assets such as ScriptableObjects.
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> copied = new List<Component>();
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map, copied);
                copy.name = source.name + "(Clone)";
                foreach (Component c in copied) CopyFields(map[c], c, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    copy.transform.localPosition = source.transform.localPosition;
                    copy.transform.localRotation = source.transform.localRotation;
                }
            }
            finally
            {
                building--;
            }
            Refresh(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> copied)
        {
            GameObject go = new GameObject(source.name);
            if (!source.activeSelf) go.SetActive(false);
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.AddComponent(c.GetType());
                map[copy] = c;
                map[c] = copy;
                copied.Add(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map, copied).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = to.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = to.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    bool userType = t.Assembly != typeof(Engine).Assembly;
                    if (userType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!userType && !engineType) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a [Serializable] class or a dictionary,
            // is shared with the original, whereas Unity gives the copy its own instances of
            // serialized classes and copies no dictionaries.
            return value;
        }

        //Invoke And Coroutines

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.Time > Time.time || !invokes.Contains(entry)) continue;
                if (entry.Repeat > 0f) entry.Time += entry.Repeat;
                else invokes.Remove(entry);
                if (entry.Target == null) 
                {
                    invokes.Remove(entry);
                    continue;
                }
                Send(entry.Target, entry.Method, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { Owner = owner, Routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.Done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Owner == owner) StopCoroutine(co);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.Done && Time.time >= co.Until) Step(co);
            }
        }

        // Runs the routine to its next yield: null goes on next time round, WaitForSeconds after its time.
        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Log("Exception in coroutine on " + co.Owner.name + ": " + e);
                more = false;
            }
            if (more)
            {
                // Only WaitForSeconds delays the routine; any other yielded value, such as a
                // nested IEnumerator, a Coroutine or an AsyncOperation, is treated like null,
                // whereas Unity waits for those to finish.
                if (co.Routine.Current is WaitForSeconds ws) co.Until = Time.time + ws.seconds;
                return;
            }
            co.Done = true;
            coroutines.Remove(co);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal float Until;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        private static float scaledDelta;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        /// <summary>
        /// Unlike Unity's smoothed value, this is the current frame's scaled delta, so it equals
        /// deltaTime outside a fixed step.
        /// </summary>
        public static float smoothDeltaTime { get { return scaledDelta; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledDeltaTime = 0f;
            scaledDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message?.ToString()); }
        /// <summary>
        /// Warnings and errors reach the same Engine.Log sink as plain lines with a text prefix,
        /// where Unity keeps them as separate log types.
        /// </summary>
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Read from the PERSISTENT_DATA_PATH environment variable, else a SaveData folder under
        /// the working directory, instead of Unity's per-platform folder.
        /// </summary>
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        /// <summary>
        /// Unity would end the application; here Quit only sets a flag that makes Run stop stepping
        /// frames until Reset clears it, while Frame ignores it.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Engine.Log("Application quit"); }
        /// <summary>
        /// Opens nothing; the address is only logged.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("Open URL: " + url); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void Register(string name, Action build) { Engine.Builders[name] = build; }
        public static void LoadScene(string sceneName) { Engine.PendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.Log("Loading scene: " + sceneName);
            new GameObject("SceneLoader").AddComponent<AsyncSceneLoad>().Begin(op, sceneName);
            return op;
        }
    }

    // Advances an asynchronous load over a few frames, then loads the scene at the end of a frame.
    internal class AsyncSceneLoad : MonoBehaviour
    {
        private AsyncOperation op;
        private string scene;

        internal void Begin(AsyncOperation operation, string sceneName)
        {
            op = operation;
            scene = sceneName;
        }

        private void Update()
        {
            // Progress goes 0.3, 0.6, 0.9 over this object's first three Updates; on the third,
            // isDone is already true and progress 1 before the scene loads at the end of that
            // frame, unlike Unity, where isDone turns true only once the scene has loaded.
            op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
            if (op.progress >= 0.9f)
            {
                op.isDone = true;
                op.progress = 1f;
                SceneManager.LoadScene(scene);
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, this has no allowSceneActivation or completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
