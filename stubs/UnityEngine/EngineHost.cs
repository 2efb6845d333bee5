// Stand-in for the Unity engine's player loop: not the engine. A host (the example, the tests)
// registers scenes, runs frames, feeds touches, keys, clicks and contacts, and reads what was drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<Behaviour> _toAwake = new List<Behaviour>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static bool _inFrame;
        private static bool _building;
        private static string _pendingLoad;
        private static Touch[] _nextTouches = new Touch[0];
        private static KeyCode[] _nextKeys = new KeyCode[0];
        private static Vector2? _nextClickPoint;
        private static string _nextClickCaption;

        internal static string persistentDataPath = DefaultDataPath;
        internal static readonly List<string> Layers = new List<string>();
        internal static Vector2? ClickPoint;
        internal static string ClickCaption;

        /// <summary>
        /// What the GUI drew in the last frame.
        /// </summary>
        public static readonly List<GUIDrawn> Drawn = new List<GUIDrawn>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }

        static EngineHost()
        {
            ResetLayers();
        }

        private static string DefaultDataPath { get { return Path.Combine(AppContext.BaseDirectory, "persistent"); } }

        #region Settings

        public static string PersistentDataPath
        {
            get { return persistentDataPath; }
            set
            {
                persistentDataPath = value;
                PlayerPrefs.Forget();
            }
        }

        public static bool IsDebugBuild { set { Debug.isDebugBuild = value; } }
        public static SystemLanguage Language { set { Application.systemLanguage = value; } }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }

        /// <summary>
        /// A user layer, as a project setting names it.
        /// </summary>
        public static void SetLayer(int index, string name) { Layers[index] = name; }

        private static void ResetLayers()
        {
            Layers.Clear();
            Layers.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
            while (Layers.Count < 32) Layers.Add("");
        }

        #endregion

        #region Scenes

        public static void AddScene(string name, Action build)
        {
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index) { return _scenes[index].Key; }

        /// <summary>
        /// Inside a frame the load happens at the frame's end, as in the engine; outside, at once.
        /// </summary>
        internal static void RequestLoad(string name)
        {
            if (_inFrame) _pendingLoad = name;
            else Load(name);
        }

        private static void Load(string name)
        {
            var index = _scenes.FindIndex(scene => scene.Key == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered with the host");
                return;
            }
            Application.isLoadingLevel = true;
            foreach (var go in _objects.ToArray())
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            ProcessDestroys();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            // Every object of the scene exists before any Awake runs, as when the engine loads one.
            _building = true;
            try
            {
                _scenes[index].Value();
            }
            finally
            {
                _building = false;
            }
            var toAwake = _toAwake.ToArray();
            _toAwake.Clear();
            foreach (var behaviour in toAwake) Wake(behaviour);
            Application.isLoadingLevel = false;
        }

        internal static void RequestQuit()
        {
            // Nothing stops here. OnApplicationQuit is broadcast at once, and frames still run if
            // the host calls Frame, while Unity's player ends after sending the message. The host
            // learns of the quit only through QuitRequested.
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
        }

        #endregion

        #region Objects

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static GameObject[] Objects() { return _objects.ToArray(); }

        internal static void Keep(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            var root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.kept = true;
        }

        internal static void ComponentAdded(Component c)
        {
            var behaviour = c as Behaviour;
            if (behaviour == null) return;
            if (_building) _toAwake.Add(behaviour);
            else Wake(behaviour);
        }

        private static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Call(b, "OnEnable", null);
            }
        }

        private static void Sleep(Behaviour b)
        {
            var script = b as MonoBehaviour;
            if (script != null && !b.gameObject.activeInHierarchy) script.coroutines.Clear();
            if (!b.enableSent) return;
            b.enableSent = false;
            Call(b, "OnDisable", null);
        }

        private static IEnumerable<Behaviour> Subtree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour) yield return (Behaviour)c;
            foreach (var child in go.transform.children.ToArray())
                foreach (var b in Subtree(child.gameObject)) yield return b;
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (_building && nowActive) return;
            foreach (var b in Subtree(go).ToArray())
            {
                if (nowActive) Wake(b);
                else Sleep(b);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.enabled) Sleep(b);
            else if (b.awoken && !_building) Wake(b);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (_toDestroy.Count > 0)
            {
                var batch = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var behaviours = go != null ? Subtree(go).ToArray() : obj is Behaviour ? new[] { (Behaviour)obj } : new Behaviour[0];
            foreach (var b in behaviours)
            {
                if (b.destroyed) continue;
                if (b.enableSent)
                {
                    b.enableSent = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken) Call(b, "OnDestroy", null);
                var script = b as MonoBehaviour;
                if (script != null) script.coroutines.Clear();
            }
            if (go == null)
            {
                var c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            _objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// A copy with its children and components, active; public and [SerializeField] fields of
        /// scripts are copied, references inside the copied hierarchy point at the copy.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneTree(source, null, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            // The copy is always made active, even when the original is inactive, while Unity's
            // Instantiate gives an inactive copy of an inactive original.
            clone.SetActive(true);
            if (_building) _toAwake.AddRange(Subtree(clone));
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            if (parent == null) go.SetActive(false);
            else
            {
                go.SetActive(source.activeSelf);
                go.transform.parent = parent;
            }
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    // The engine's own components keep all their state; scripts keep what is serialized.
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        yield return f;
                }
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other reference object, such as an instance of a class without [Serializable],
            // is shared by the original and the copy. Unity does not copy such a field, so in
            // Unity the copy keeps the value that its own field initializer gave.
            return value;
        }

        #endregion

        #region Messages

        private static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!_methods.TryGetValue(type, out byName)) _methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo method;
            if (byName.TryGetValue(name, out method)) return method;
            // The most derived declaration wins, private ones included.
            for (var t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return byName[name] = method;
        }

        /// <summary>
        /// Calls a message on a component; an exception is logged, as the engine does, and the
        /// frame goes on.
        /// </summary>
        internal static object Call(Component target, string name, object value)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException;
                Debug.Write(LogType.Exception, inner.GetType().Name + ": " + inner.Message, inner.StackTrace);
                return null;
            }
        }

        private static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static Behaviour[] AllBehaviours()
        {
            return _objects.ToArray().SelectMany(go => go.components.ToArray().OfType<Behaviour>()).ToArray();
        }

        private static void Send(string message)
        {
            foreach (var b in AllBehaviours())
                if (Runs(b) && b.started) Call(b, message, null);
        }

        private static void Broadcast(string message, object value)
        {
            foreach (var b in AllBehaviours())
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, value);
        }

        private static void RunStarts()
        {
            var any = true;
            while (any)
            {
                any = false;
                foreach (var b in AllBehaviours())
                {
                    if (!Runs(b) || b.started) continue;
                    b.started = true;
                    any = true;
                    // The value Start returns is dropped, so a Start written as an IEnumerator
                    // iterator never runs its body, unlike Unity, which runs such a Start as a
                    // coroutine.
                    Call(b, "Start", null);
                }
            }
        }

        #endregion

        #region Input and contacts

        /// <summary>
        /// The touches of the next frame; each frame takes the touches that were set for it.
        /// </summary>
        public static void SetTouches(params Touch[] touches) { _nextTouches = touches; }

        public static void PressKeys(params KeyCode[] keys) { _nextKeys = keys; }

        /// <summary>
        /// A click in GUI coordinates (pixels, y down) for the next frame's GUI.Button calls.
        /// </summary>
        public static void Click(Vector2 point) { _nextClickPoint = point; }

        /// <summary>
        /// A click on the GUILayout button with this caption in the next frame.
        /// </summary>
        public static void Click(string caption) { _nextClickCaption = caption; }

        public static Touch Touch(int fingerId, TouchPhase phase, Vector2 position, Vector2 deltaPosition = new Vector2())
        {
            return new Touch { fingerId = fingerId, phase = phase, position = position, deltaPosition = deltaPosition };
        }

        /// <summary>
        /// Each of the two objects gets OnTriggerEnter (or Exit) with the other's collider.
        /// </summary>
        public static void Trigger(GameObject a, GameObject b, bool enter = true)
        {
            // No physics finds the overlap: the messages go out only when the host calls this,
            // whatever the colliders, layers or rigidbodies. Unity sends trigger messages only
            // when its physics detects contact and at least one of the two has a rigidbody.
            var message = enter ? "OnTriggerEnter" : "OnTriggerExit";
            a.SendMessage(message, b.collider);
            b.SendMessage(message, a.collider);
        }

        /// <summary>
        /// Each of the two objects gets the message with a Collision naming the other; the normal
        /// points from b toward a as a sees it, and the other way for b.
        /// </summary>
        public static void Collide(GameObject a, GameObject b, Vector3 normalOnA, string message = "OnCollisionEnter")
        {
            // The single contact point is the midpoint of the two transforms' positions, not a
            // point on either surface as Unity's physics reports. For example, objects at x 0 and
            // x 4 touch at x 2 whatever their sizes.
            var at = (a.transform.position + b.transform.position) / 2;
            a.SendMessage(message, new Collision { gameObject = b, contacts = new[] { new ContactPoint { normal = normalOnA, point = at } } });
            b.SendMessage(message, new Collision { gameObject = a, contacts = new[] { new ContactPoint { normal = -normalOnA, point = at } } });
        }

        /// <summary>
        /// The device pausing or resuming the application.
        /// </summary>
        public static void SetApplicationPaused(bool paused) { Broadcast("OnApplicationPause", paused); }

        #endregion

        #region Frames

        /// <summary>
        /// One frame: Start, fixed steps, Update, coroutines, animation and sound, LateUpdate,
        /// OnGUI, then destroys and a requested scene load.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            _inFrame = true;
            try
            {
                Time.frameCount++;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.timeSinceLevelLoad += Time.deltaTime;
                Time.realtimeSinceStartup += deltaTime;
                Input.current = _nextTouches;
                Input.keysDown.Clear();
                Input.keysDown.UnionWith(_nextKeys);
                _nextTouches = new Touch[0];
                _nextKeys = new KeyCode[0];

                RunStarts();
                var frameDelta = Time.deltaTime;
                // Catch-up steps have no cap like the one Unity's Time.maximumDeltaTime gives. A
                // frame of 0.1 seconds runs five fixed steps of 0.02, and a frame of 2 seconds
                // runs a hundred. The 1e-4 slack lets a float sum of steps that falls just short
                // of Time.time still count.
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Send("FixedUpdate");
                    foreach (var go in Objects())
                    {
                        var body = go.GetComponent<Rigidbody>();
                        if (body != null && go.activeInHierarchy) body.Step(Time.fixedDeltaTime);
                    }
                }
                Time.deltaTime = frameDelta;
                RunStarts();
                Send("Update");
                foreach (var b in AllBehaviours())
                {
                    var script = b as MonoBehaviour;
                    if (script == null || script.destroyed || !script.gameObject.activeInHierarchy) continue;
                    foreach (var coroutine in script.coroutines.ToArray())
                    {
                        coroutine.Step();
                        if (coroutine.Done) script.coroutines.Remove(coroutine);
                    }
                }
                foreach (var b in AllBehaviours())
                    if (Runs(b)) b.Tick(Time.deltaTime);
                Send("LateUpdate");

                Drawn.Clear();
                GUI.matrix = Matrix4x4.identity;
                ClickPoint = _nextClickPoint;
                ClickCaption = _nextClickCaption;
                _nextClickPoint = null;
                _nextClickCaption = null;
                // OnGUI is called once per frame, and the click is seen by that one pass, while
                // Unity calls OnGUI several times a frame, once for each GUI event such as layout,
                // repaint and input.
                Send("OnGUI");
                ClickPoint = null;
                ClickCaption = null;

                ProcessDestroys();
            }
            finally
            {
                _inFrame = false;
            }
            if (_pendingLoad != null)
            {
                var name = _pendingLoad;
                _pendingLoad = null;
                Load(name);
            }
        }

        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            for (var elapsed = 0f; elapsed < seconds - 1e-4f; elapsed += deltaTime) Frame(deltaTime);
        }

        /// <summary>
        /// Destroys every object and puts the engine's state back to a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            _objects.Clear();
            _scenes.Clear();
            _toAwake.Clear();
            _toDestroy.Clear();
            _pendingLoad = null;
            _inFrame = false;
            _building = false;
            // The frame count goes on, as the game's statics that remember a frame outlive a reset.
            Time.time = Time.deltaTime = Time.fixedTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            SetScreen(1024, 768, 160);
            Screen.sleepTimeout = 0;
            _nextTouches = Input.current = new Touch[0];
            _nextKeys = new KeyCode[0];
            Input.keysDown.Clear();
            _nextClickPoint = ClickPoint = null;
            _nextClickCaption = ClickCaption = null;
            ResetLayers();
            Application.loadedLevel = 0;
            Application.loadedLevelName = null;
            Application.isLoadingLevel = false;
            Application.logCallback = null;
            Application.systemLanguage = SystemLanguage.English;
            Debug.isDebugBuild = false;
            PersistentDataPath = DefaultDataPath;
            AudioListener.pause = false;
            GUI.matrix = Matrix4x4.identity;
            GUI.skin = new GUISkin();
            Gizmos.color = new Color();
            Random.Seed(0);
            Drawn.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            StandIns.Reset();
        }

        #endregion
    }
}
