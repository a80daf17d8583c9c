// Stand-in for the Unity engine's player loop (UnityEngine): scene building and loading, Awake,
// OnEnable, Start, Update, coroutines, plain box physics, LateUpdate and end-of-frame destroys, plus
// the calls a host makes to drive it (Engine.RegisterScene, Start, Frame, PressKey, SetTilt, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool building;
        internal static string activeScene = "", pendingScene;
        internal static int frame;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every exception a script threw while the engine called it.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Destroys every object and starts over with the PlayerPrefs kept in the given file.</summary>
        public static void Reset(string prefsFile)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); destroyQueue.Clear(); touching.Clear(); Errors.Clear();
            pendingScene = null; activeScene = ""; frame = 0; QuitRequested = false;
            Time.timeScale = 1f; Time.deltaTime = 0f; AudioListener.pause = false;
            Input.acceleration = Vector3.zero; Input.down.Clear(); Input.pressed.Clear();
            PlayerPrefs.Open(prefsFile);
        }

        /// <summary>Builds the first scene at once.</summary>
        public static void Start(string scene)
        {
            Build(scene);
        }

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);
        public static void SetTilt(float x) => Input.acceleration = new Vector3(x, 0f, 0f);

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.activeInHierarchy && g.transform.parent == null).ToList();

        /// <summary>Runs one frame of the given length in seconds of real time.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();

            StartPending();
            Call("Update");
            // Physics runs once per frame here, after Update, and no FixedUpdate message is ever
            // sent. Unity instead steps physics on a fixed timestep before Update, zero or more
            // times per frame, and calls FixedUpdate on each step.
            if (Time.timeScale > 0f) Physics();
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c) || c.readyFrame > frame) continue;
                c.wait -= Time.deltaTime;
                if (c.wait <= 0f) Step(c);
            }
            Call("LateUpdate");
            Input.down.Clear();

            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
                Build(scene);
            }
        }

        // Start for each active behaviour that has not started yet, and for those that these activate.
        static void StartPending()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Running(false))
                {
                    if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    again = true;
                    MethodInfo m = FindMethod(b.GetType(), "Start", 0);
                    if (m != null && Invoke(b, m, null) is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
        }

        static List<MonoBehaviour> Running(bool started) => components.OfType<MonoBehaviour>()
            .Where(b => b.awoken && b.started == started && b.enabled && b.gameObject.activeInHierarchy).ToList();

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Running(true))
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    MethodInfo m = FindMethod(b.GetType(), message, 0);
                    if (m != null) Invoke(b, m, null);
                }
        }

        static void Build(string scene)
        {
            if (!builders.TryGetValue(scene, out Action builder))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            activeScene = scene;
            int first = components.Count;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (Component c in components.Skip(first).ToList())
                if (!c.awoken && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void LoadScene(string scene) => pendingScene = scene;

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour b)
            {
                b.Receive("Awake", null);
                if (b.enabled && b.gameObject.activeInHierarchy) b.Receive("OnEnable", null);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToList())
                {
                    if (nowActive)
                    {
                        if (!c.awoken) Wake(c);
                        else if (c is MonoBehaviour b && b.enabled) b.Receive("OnEnable", null);
                    }
                    else if (c is MonoBehaviour b && c.awoken)
                    {
                        if (b.enabled) b.Receive("OnDisable", null);
                        coroutines.RemoveAll(r => r.owner == b);
                    }
                }
        }

        // The object and those of its descendants whose own active flags are on.
        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // Destroying a lone component here sends it neither OnDisable nor OnDestroy and
                // leaves its coroutines running. Unity sends OnDisable to an enabled behaviour,
                // then OnDestroy, and stops its coroutines.
                if (obj is Component c && c) { c.destroyed = true; components.Remove(c); c.gameObject.components.Remove(c); }
                return;
            }
            if (go.activeInHierarchy) ActivationChanged(go, false);
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            // No behaviour gets OnDestroy here, neither through Destroy nor through a scene
            // change. Unity calls OnDestroy on every awoken behaviour of a destroyed object and
            // its children.
            foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
            coroutines.RemoveAll(r => r.owner.gameObject == go);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Step(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); }
            if (!more) { coroutines.Remove(c); return; }
            c.readyFrame = frame + 1;
            // Any yielded value other than WaitForSeconds resumes the routine on the next frame.
            // That includes a Coroutine, another IEnumerator or WaitForEndOfFrame. Unity instead
            // waits for a yielded coroutine or enumerator to finish, and resumes WaitForEndOfFrame
            // after rendering in the same frame.
            c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0f;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        /// <summary>
        /// Calls a public method as a UI control wired to it would, after the Start of every object
        /// that became active, as Unity's event system does; what it throws is printed as Unity's console does.
        /// </summary>
        public static object Press(object target, MethodInfo method, object[] args)
        {
            StartPending();
            return Invoke(target, method, args);
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            building = wasBuilding;
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1)) map[c] = copy.AddComponentOfType(c.GetType());
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies the public fields, as Unity copies the serialized ones, pointing references into
        // the copied hierarchy at their copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly) continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object copy): return copy;
                case Array a:
                    Array arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    IList copyList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copyList.Add(Remap(item, map));
                    return copyList;
                default: return value;
            }
        }

        static void Physics()
        {
            // Only BoxCollider components take part. Unity tests every kind of collider.
            List<BoxCollider> colliders = components.OfType<BoxCollider>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            HashSet<Collider> live = new HashSet<Collider>(colliders);
            bool[] body = colliders.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (!body[i] && !body[j])) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)).ToList()) Contact(a, b, "Enter");
            // A pair that stops touching because a collider was turned off or removed sends nothing.
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p)).ToList())
                if (live.Contains(a) && live.Contains(b)) Contact(a, b, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase, new Collision(b), SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollision" + phase, new Collision(a), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
