// Stand-in for the Unity engine (no rendering): the object model (Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform), coroutines, the host frame loop (PlayerLoop)
// and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Runs OnDisable/OnDestroy at once (the engine defers to the frame's end).</summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // A Transform passed here is only marked destroyed, so it compares equal to null while
            // its object lives on; Unity instead refuses to destroy a Transform and logs an error.
            if (obj is GameObject go) go.DestroyObject();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>The first component of type T on an active object, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in GameObject.all)
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        bool activeCached = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            all.Add(this);
            components.Add(Component.Create(typeof(Transform), this));
            foreach (var t in types) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeCached && !destroyed; } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshActive();
        }

        /// <summary>Applies a change of activeInHierarchy to the whole subtree first, then sends
        /// Awake/OnEnable or OnDisable, parents before children (so Awake sees active children).</summary>
        internal void RefreshActive()
        {
            if (destroyed) return;
            var p = transform.parent;
            var changed = new List<GameObject>();
            Collect(p is null || p.gameObject.activeCached, changed);
            foreach (var g in changed)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) { if (g.activeInHierarchy) b.Activate(); else b.Deactivate(); }
        }

        void Collect(bool parentActive, List<GameObject> changed)
        {
            bool now = activeSelfValue && parentActive;
            if (now == activeCached) return;
            activeCached = now;
            changed.Add(this);
            foreach (var child in transform.children) child.gameObject.Collect(now, changed);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = Component.Create(type, this);
            if (c is Transform nt)
            {
                nt.ReplaceTransform(transform);
                components[0] = nt;
                return nt;
            }
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b) b.Deactivate(true);
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyObject()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyObject();
            for (int i = components.Count - 1; i > 0; i--) RemoveComponent(components[i]);
            destroyed = true;
            transform.SetParent(null, false);
            transform.destroyed = true;
            all.Remove(this);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (c is T t) l.Add(t);
            foreach (var child in transform.children) child.gameObject.Collect(l, includeInactive);
        }

        /// <summary>
        /// The name is compared as a whole, so a name containing slashes never reaches a nested
        /// object; Unity's Find treats such a name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in all) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        static int serialCounter;
        internal int serial;
        GameObject owner;

        internal static Component Create(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            c.serial = ++serialCounter;
            return c;
        }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, started, enableSent;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!value) Deactivate();
                else if (awoken && gameObject.activeInHierarchy) Activate();
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }

        /// <summary>Awake once, then OnEnable if enabled and not sent yet.</summary>
        internal virtual void Activate() { awoken = true; }
        /// <summary>OnDisable if OnEnable was sent; OnDestroy when destroying.</summary>
        internal virtual void Deactivate(bool destroying = false) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, argCount), out var m)) return m;
                for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                methods[(type, name, argCount)] = m;
                return m;
            }
        }

        internal bool Has(string name, int argCount = 0) { return Find(GetType(), name, argCount) != null; }

        /// <summary>Calls a message method by name; an exception is logged, as the engine does.</summary>
        internal void Send(string name, params object[] args)
        {
            var m = Find(GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                if (m.Invoke(this, args) is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                all.Add(this);
                Send("Awake");
            }
            if (enabled && !enableSent && !destroyed && gameObject.activeInHierarchy)
            {
                enableSent = true;
                Send("OnEnable");
            }
        }

        internal override void Deactivate(bool destroying = false)
        {
            if (enableSent)
            {
                enableSent = false;
                Send("OnDisable");
            }
            if (!gameObject.activeInHierarchy || destroying) Coroutine.StopAll(this);
            if (destroying && awoken) { Send("OnDestroy"); all.Remove(this); }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
        public void StopAllCoroutines() { Coroutine.StopAll(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: yield null (next frame), WaitForSeconds (by Time.time), a nested
    /// IEnumerator (run inside) or another Coroutine (waited for).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float waitUntil;
        Coroutine waitFor;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            running.Add(c);
            c.Step();
            return c;
        }

        internal void Stop() { done = true; running.Remove(this); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToArray()) if (c.owner == (object)owner) c.Stop();
        }

        internal static void StepAll()
        {
            foreach (var c in running.ToArray()) if (!c.done) c.Step();
        }

        void Step()
        {
            if (Time.time < waitUntil || (waitFor != null && !waitFor.done)) return;
            waitFor = null;
            while (!done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                var y = stack.Peek().Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                else if (y is Coroutine other) waitFor = other;
                return;
            }
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        protected Transform() { }

        internal void ReplaceTransform(Transform old)
        {
            parentTransform = old.parentTransform;
            if (!(parentTransform is null)) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children = old.children;
            foreach (var c in children) c.parentTransform = this;
            lp = old.lp; lr = old.lr; ls = old.ls;
            old.destroyed = true;
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return parentTransform is null ? lp : parentTransform.TransformPoint(lp); }
            set { lp = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform is null ? lr : parentTransform.rotation * lr; }
            set { lr = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTransform is null ? ls : Vector3.Scale(parentTransform.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p is null ? ws : Divide(ws, p.lossyScale);
            }
            gameObject.RefreshActive();
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var r = lr * Vector3.Scale(ls, p) + lp;
            return parentTransform is null ? r : parentTransform.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(parentTransform is null)) p = parentTransform.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>Centred on the pivot (anchors together, pivot in the middle).</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var s = sizeDelta;
            s[(int)axis] = size;
            sizeDelta = s;
        }
    }

    /// <summary>The host's frame loop (not in the engine's API): the player and tests drive it.</summary>
    public static class PlayerLoop
    {
        // A frame's output at 44.1 kHz: 735 stereo samples.
        static readonly float[] audio = new float[735 * 2];
        internal static float[] AudioBuffer { get { return audio; } }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.started && b.isActiveAndEnabled; }

        /// <summary>Start pending, Update, coroutines, LateUpdate, audio, then Time advances, the
        /// per-frame input clears and a requested quit is carried out.</summary>
        public static void RunFrame()
        {
            var list = MonoBehaviour.all.ToArray();
            var starting = Array.FindAll(list, b => !b.started && b.isActiveAndEnabled);
            Array.Sort(starting, (x, y) => x.serial.CompareTo(y.serial));
            foreach (var b in starting)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Send("Start"); }
            foreach (var b in list) if (Runs(b)) b.Send("Update");
            Coroutine.StepAll();
            foreach (var b in list) if (Runs(b)) b.Send("LateUpdate");
            Array.Clear(audio, 0, audio.Length);
            // Called on this thread once per frame with one frame's 735 stereo samples; Unity
            // calls OnAudioFilterRead on its audio thread in blocks of its own size, independent
            // of the frame rate.
            foreach (var b in list) if (Runs(b) && b.Has("OnAudioFilterRead", 2)) b.Send("OnAudioFilterRead", audio, 2);
            Time.Advance();
            Input.EndFrame();
            if (Application.TakeQuitRequest())
            {
                foreach (var b in MonoBehaviour.all.ToArray()) if (!b.destroyed) b.Send("OnApplicationQuit");
                Application.FinishQuit();
            }
        }

        public static void SendFocus(bool hasFocus) { Send("OnApplicationFocus", hasFocus); }
        public static void SendPause(bool pause) { Send("OnApplicationPause", pause); }

        static void Send(string name, bool value)
        {
            foreach (var b in MonoBehaviour.all.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) b.Send(name, value);
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy), then clears coroutines, input, the
        /// quit state, the loaded XR device and the screen size: the application has ended.</summary>
        public static void DestroyAll()
        {
            foreach (var g in GameObject.all.ToArray())
                if (g.transform.parent is null) Object.Destroy(g);
            GameObject.all.Clear();
            MonoBehaviour.all.Clear();
            Coroutine.running.Clear();
            Input.Reset();
            Application.ResetQuit();
            EventSystems.EventSystem.PointerTarget = null;
            XR.XRSettings.LoadDeviceByName("None");
            XR.XRSettings.enabled = false;
            Screen.SetResolution(1200, 1080, false);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
