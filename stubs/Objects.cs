// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with the lifecycle, messages and coroutines that the
// game's scripts rely on. The frame loop itself is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This marks the root of whatever hierarchy the target sits in, so a call on a child
            // keeps the whole tree. Unity only warns for an object that is not a root and keeps
            // nothing.
            go.transform.root.gameObject.keep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<Object> found = type == typeof(GameObject)
                ? Engine.objects.Where(g => g.activeInHierarchy)
                : Engine.components.Where(c => c.gameObject.activeInHierarchy && type.IsInstanceOfType(c));
            List<Object> list = found.ToList();
            Array array = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return (Object[])array;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            bool rect = components.Contains(typeof(RectTransform));
            AddComponentOfType(rect ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponentOfType(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponentOfType(typeof(T));

        internal Component AddComponentOfType(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // A script's public strings and arrays start empty, never null, as Unity serializes them.
            if (c is MonoBehaviour)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (f.GetValue(c) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : "");
            components.Add(c);
            Engine.components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Only components of active objects, as Unity does by default.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform) child.gameObject.Collect(list);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                    received |= b.Receive(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name match is found here, so a path such as "Parent/Child" finds nothing.
        /// Unity accepts such slash-separated paths.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that no active object carries gives null here. Unity does the same only for a tag
        /// defined in the Tag Manager, and throws for one that is not.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);

        internal bool awoken, started;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour b)
                    b.Receive(value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        /// <summary>
        /// The empty body cancels nothing. Unity's CancelInvoke stops every pending Invoke and
        /// InvokeRepeating call on this behaviour.
        /// </summary>
        public void CancelInvoke() { }

        // Calls a message method by name, public or private, with no or one argument; a method
        // returning IEnumerator starts as a coroutine.
        internal bool Receive(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1)
                ?? (value == null ? null : Engine.FindMethod(GetType(), methodName, 0));
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            object result = Engine.Invoke(this, m, args);
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int readyFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles => localRotation.eulerAngles;

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (gameObject.activeInHierarchy != was) Engine.ActivationChanged(gameObject, !was);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Both are plain fields that neither move nor size anything. In Unity, setting
        /// anchoredPosition moves the transform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
