// Stand-in for the Unity engine core: objects, components, transforms, messages, the frame loop (Host), Time, Resources, PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        internal bool destroying;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) { return IsNull(a) && IsNull(b); }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

        public override int GetHashCode() { return id; }

        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        internal virtual Object Copy()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++nextId;
            c.name = name + "(Clone)";
            return c;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Host.Clone(original, true, position, rotation);
        }

        public static Object Instantiate(Object original) { return Host.Clone(original, false, Vector3.zero, Quaternion.identity); }

        /// <summary>
        /// With no delay the object is destroyed at once in this stub, and it gets OnDisable and
        /// OnDestroy straight away. Unity waits until the end of the current frame before it
        /// destroys the object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) { return; }
            if (t > 0f) { Host.delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
            else { Host.DestroyNow(obj); }
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Host.Objects)
            {
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) { found.Add(go); }
                    found.AddRange(go.components.Where(type.IsInstanceOfType).Cast<Object>());
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        private bool active = true;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; internal set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            if (register)
            {
                transform = new Transform();
                transform.gameObject = this;
                components.Add(transform);
                Host.all.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>True for a live object of the scene (not destroyed, not part of a prefab asset).</summary>
        internal bool InScene
        {
            get
            {
                if (destroyed) { return false; }
                for (var t = transform; t != null; t = t.parent) { if (t.gameObject.asset) { return false; } }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            active = value;
            Host.RefreshTree(this);
        }

        internal void SetActiveRaw(bool value) { active = value; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) { return; }
            found.AddRange(GetComponents<T>());
            foreach (var child in transform.children.ToArray()) { child.gameObject.Collect(found, includeInactive); }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) { return c; }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.requiredComponent) == null) { AddComponent(req.requiredComponent); }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.RefreshTree(this);
            return c;
        }

        public bool CompareTag(string value) { return tag == value; }

        /// <summary>
        /// In this stub a message that no component handles is dropped without a word. Unity's
        /// default SendMessage logs an error saying the message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) { Host.Send(c, methodName, value); }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        /// <summary>
        /// Only the getter is overridden, so setting name on a component writes the base Object
        /// field. The GameObject keeps its old name. In Unity, setting a component's name renames
        /// its GameObject.
        /// </summary>
        public override string name { get { return gameObject.name; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string value) { return gameObject.CompareTag(value); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) { return; }
                isEnabled = value;
                Host.Refresh(this);
            }
        }

        internal void SetEnabledRaw(bool value) { isEnabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, time = Time.time + time, rate = -1f }); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == (object)this); }

        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }

        public bool IsInvoking(string methodName) { return Host.invokes.Any(i => i.target == (object)this && i.method == methodName); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = p;
            if (p != null) { p.children.Add(this); }
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(SafeDiv(scale.x, ps.x), SafeDiv(scale.y, ps.y), SafeDiv(scale.z, ps.z));
            Host.RefreshTree(gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        private static float SafeDiv(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>
        /// This compares only the names of direct children. Unity's Transform.Find also takes a
        /// path such as "a/b" that goes down through more than one level.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(SafeDiv(p.x, localScale.x), SafeDiv(p.y, localScale.y), SafeDiv(p.z, localScale.z));
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) { rotation = Quaternion.LookRotation(dir); }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Time moves only when Host.Frame runs, by exactly fixedDeltaTime each frame. With the
        /// default 0.02, frame 50 gives 50 × 0.02 = 1.0 seconds. Unity measures real elapsed time
        /// instead.
        /// </summary>
        public static float time { get { return frameCount * fixedDeltaTime; } }
        /// <summary>
        /// This stub always returns fixedDeltaTime. In Unity deltaTime is the measured length of
        /// the last frame, and it equals fixedDeltaTime only inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host API: names an asset that Load returns for that path.</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        /// <summary>
        /// The type argument is ignored. A path that was never registered throws
        /// KeyNotFoundException from the dictionary, whereas Unity returns null for a path it
        /// cannot find.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            return assets[path];
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>Host API: the file Save writes and Load reads; null keeps the values in memory only.</summary>
        public static string FilePath;

        public static string GetString(string key, string defaultValue = "") { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        /// <summary>Writes one key and value a line, both escaped.</summary>
        public static void Save()
        {
            if (FilePath == null) { return; }
            File.WriteAllLines(FilePath, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        /// <summary>Host API: replaces the values with those saved in FilePath, when that file exists.</summary>
        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) { return; }
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
            }
        }
    }

    /// <summary>
    /// The host's part of the engine: the scene's objects, message sending, the frame loop and
    /// pending invokes and destroys. Used by the example and tests, never by game code.
    /// </summary>
    public static class Host
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float rate;
        }

        private sealed class RefEq : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static bool loading;

        /// <summary>Exceptions thrown by messages the host sent (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>All live scene GameObjects, in creation order.</summary>
        public static GameObject[] Objects { get { return all.Where(g => g.InScene).ToArray(); } }

        /// <summary>Unloads the scene: every object is destroyed (no messages) and the host starts afresh.</summary>
        public static void Reset()
        {
            foreach (var go in all)
            {
                go.destroyed = true;
                foreach (var c in go.GetComponents<Component>()) { c.destroyed = true; }
            }
            all.Clear();
            invokes.Clear();
            delayedDestroys.Clear();
            Errors.Clear();
            Physics.contacts.Clear();
            Resources.assets.Clear();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.FilePath = null;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Random.InitState(0);
            Time.frameCount = 0;
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.shadowDistance = 50f;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            loading = false;
        }

        /// <summary>Objects made inside build are the scene; they get Awake and OnEnable only once build returns.</summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in all.ToArray()) { RefreshOwn(go); }
        }

        /// <summary>Marks go and its children as an asset: outside the scene, until instantiated.</summary>
        public static void MakePrefab(GameObject go) { go.asset = true; }

        public static void Frame()
        {
            Time.frameCount++;
            foreach (var b in LiveBehaviours())
            {
                if (!b.started && b.live) { b.started = true; Send(b, "Start", null); }
            }
            SendToStarted("FixedUpdate");
            Physics.Step();
            SendToStarted("Update");
            foreach (var inv in invokes.Where(i => i.time <= Time.time + 1e-4f).OrderBy(i => i.time).ToArray())
            {
                if (!invokes.Contains(inv)) { continue; }
                if (inv.rate > 0f) { inv.time += inv.rate; } else { invokes.Remove(inv); }
                if (inv.target.destroyed) { invokes.Remove(inv); }
                else if (inv.target.gameObject.InScene && inv.target.gameObject.activeInHierarchy) { Send(inv.target, inv.method, null); }
            }
            foreach (var b in LiveBehaviours())
            {
                var animator = b as Animator;
                if (animator != null && b.live) { animator.Step(); }
            }
            SendToStarted("LateUpdate");
            foreach (var d in delayedDestroys.Where(d => d.Value <= Time.time + 1e-4f).ToArray())
            {
                delayedDestroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++) { Frame(); }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in LiveBehaviours()) { if (b.awoken && b is MonoBehaviour) { Send(b, "OnApplicationPause", paused); } }
        }

        private static void SendToStarted(string message)
        {
            foreach (var b in LiveBehaviours()) { if (b.live && b.started) { Send(b, message, null); } }
        }

        private static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in all.ToArray())
            {
                if (go.InScene && go.activeInHierarchy) { list.AddRange(go.components.OfType<Behaviour>()); }
            }
            return list;
        }

        /// <summary>Calls the named method (private too, 0 or 1 parameter) if the component's type has one.</summary>
        internal static void Send(Component target, string methodName, object value)
        {
            var key = new KeyValuePair<Type, string>(target.GetType(), methodName);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null) { return; }
            var parameters = method.GetParameters();
            if (parameters.Length == 1 && value == null && parameters[0].ParameterType.IsValueType)
            {
                value = Activator.CreateInstance(parameters[0].ParameterType);
            }
            try { method.Invoke(target, parameters.Length == 0 ? null : new[] { value }); }
            catch (Exception e)
            {
                var error = e is TargetInvocationException ? e.InnerException : e;
                Errors.Add(error);
                if (Environment.GetEnvironmentVariable("UNITY_STUB_LOG") != null) { Console.Error.WriteLine(error); }
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the behaviour's live state changes.</summary>
        internal static void Refresh(Behaviour b)
        {
            bool active = !loading && !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", null);
                active = !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
            }
            bool want = active && b.enabled;
            if (want != b.live && !b.destroying)
            {
                b.live = want;
                Send(b, want ? "OnEnable" : "OnDisable", null);
            }
        }

        private static void RefreshOwn(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray()) { Refresh(b); }
        }

        internal static void RefreshTree(GameObject go)
        {
            RefreshOwn(go);
            foreach (var child in go.transform.children.ToArray()) { RefreshTree(child.gameObject); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.destroying) { return; }
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                go.destroying = true;
                foreach (var b in go.components.OfType<Behaviour>().Where(x => x.live).ToArray()) { b.live = false; Send(b, "OnDisable", null); }
                foreach (var child in go.transform.children.ToArray()) { DestroyNow(child.gameObject); }
                foreach (var c in go.components.ToArray()) { DestroyNow(c); }
                if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
                all.Remove(go);
            }
            else if (component != null)
            {
                component.destroying = true;
                var b = component as Behaviour;
                if (b != null && b.live) { b.live = false; Send(b, "OnDisable", null); }
                if (b != null && b.awoken) { Send(b, "OnDestroy", null); }
                if (!(component is Transform)) { component.gameObject.components.Remove(component); }
                invokes.RemoveAll(i => ReferenceEquals(i.target, component));
            }
            obj.destroyed = true;
        }

        /// <summary>Instantiate: copies a GameObject hierarchy (or a component's GameObject) into the scene.</summary>
        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            var srcComponent = original as Component;
            var srcGo = srcComponent != null ? srcComponent.gameObject : original as GameObject;
            if (srcGo == null)
            {
                return original.Copy();
            }
            var map = new Dictionary<Object, Object>(new RefEq());
            var copy = CopyTree(srcGo, null, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component) { CopyFields((Component)pair.Key, (Component)pair.Value, map); }
            }
            copy.transform.localPosition = place ? position : srcGo.transform.position;
            copy.transform.localRotation = place ? rotation : srcGo.transform.rotation;
            RefreshTree(copy);
            return srcComponent != null ? map[srcComponent] : copy;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActiveRaw(src.activeSelf);
            map[src] = go;
            foreach (var c in src.components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
                if (c is Transform) { go.transform = (Transform)n; }
            }
            if (parent != null) { go.transform.SetParentRaw(parent); }
            all.Add(go);
            foreach (var child in src.transform.children) { CopyTree(child.gameObject, go.transform, map); }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            var srcTransform = src as Transform;
            if (srcTransform != null)
            {
                var t = (Transform)dst;
                t.localPosition = srcTransform.localPosition;
                t.localRotation = srcTransform.localRotation;
                t.localScale = srcTransform.localScale;
            }
            if (src is Behaviour) { ((Behaviour)dst).SetEnabledRaw(((Behaviour)src).enabled); }
            for (var type = src.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) { f.SetValue(dst, Remap(f.GetValue(src), map)); }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : value; }
            var unityEvent = value as Events.UnityEventBase;
            if (unityEvent != null) { return unityEvent.Copy(); }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) { copy.SetValue(Remap(copy.GetValue(i), map), i); }
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) { copy.Add(Remap(item, map)); }
                return copy;
            }
            return value;
        }
    }
}
