// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): only what the game calls, plus the host's handle MonoBehaviour.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        // Textures and sprites are left to the garbage collector.
        public static void Destroy(Object o) { }

        public static T FindObjectOfType<T>() {
            return GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (value == activeSelf) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            activeSelf = value;
            if (parentActive) Activate(value);
        }

        void Activate(bool on) {
            foreach (var m in components.OfType<MonoBehaviour>().ToList()) {
                if (on) m.Wake(); else m.Call("OnDisable");
            }
            foreach (var child in transform.children.ToList()) {
                if (child.gameObject.activeSelf) child.gameObject.Activate(on);
            }
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() {
            // Inactive children are searched too, unlike Unity, which by default skips components
            // on inactive objects.
            return new[] { GetComponent<T>() }.Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
        }

        public void SendMessage(string methodName) {
            // A message that no component handles is silently dropped, unlike Unity's default,
            // which logs an error when there is no receiver.
            foreach (var m in components.OfType<MonoBehaviour>().ToList()) m.Call(methodName);
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 position;

        public Transform parent {
            get { return _parent; }
            set {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        bool awoken, started;
        readonly List<IEnumerator> routines = new List<IEnumerator>();

        internal void Wake() {
            if (!awoken) {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        // Unity calls its messages by name, private ones too; an exception is logged and the frame goes on.
        internal void Call(string message) {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m == null) continue;
                try { m.Invoke(this, null); } catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return;
            }
        }

        public void StartCoroutine(IEnumerator routine) {
            if (Step(routine)) routines.Add(routine);
        }

        // One step of a coroutine: a WWW it yielded holds it until done; false when it has ended.
        static bool Step(IEnumerator routine) {
            if (routine.Current is WWW www && !www.isDone) return true;
            try { return routine.MoveNext(); } catch (Exception e) { Debug.LogError(e); return false; }
        }

        // The host's handle: one frame (Start, FixedUpdate, Update, coroutine steps). True while a coroutine runs.
        public static bool RunFrame() {
            var live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var m in live.Where(m => !m.started)) {
                m.started = true;
                m.Call("Start");
            }
            // Update and FixedUpdate run even on components whose enabled is false, unlike Unity.
            foreach (var m in live.Where(m => m.gameObject.activeInHierarchy)) {
                m.Call("FixedUpdate");
                m.Call("Update");
            }
            Input.keyUp = KeyCode.None;
            bool pending = false;
            foreach (var m in GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) {
                // Coroutines keep stepping on inactive objects, unlike Unity, which stops them
                // when their GameObject is deactivated.
                foreach (var r in m.routines.ToList()) if (!Step(r)) m.routines.Remove(r);
                pending |= m.routines.Count > 0;
            }
            return pending;
        }
    }
}
