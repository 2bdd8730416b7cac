// Stand-in for the Unity engine's object model (not Unity's code): Object, GameObject, Component,
// Behaviour, MonoBehaviour and the Transform hierarchy, run by the stand-in host in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        // A destroyed object equals null and is false as a bool, as in the engine.
        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of the current (or next) frame.</summary>
        public static void Destroy(Object obj) => Host.QueueDestroy(obj);

        /// <summary>No scene is ever unloaded in the stand-in, so every object already outlives loads.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Clones a GameObject under parent, keeping its local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => Host.Clone(original as GameObject, parent) as T;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            t._gameObject = this;
            _components.Add(t);
            Host.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => (Transform)_components[0];
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null) AddComponent(require.type);

            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) && !(transform is RectTransform) ? transform.ReplaceWithRect() : transform;

            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Awaken();
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault(c => !(c as Object)._destroyed);
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (before != activeInHierarchy) Propagate(activeInHierarchy);
        }

        internal void Propagate(bool active)
        {
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour._destroyed) continue;
                if (active && !behaviour._awoken) behaviour.Awaken();
                else if (behaviour._awoken && behaviour.enabled) behaviour.Send(active ? "OnEnable" : "OnDisable");
            }
            foreach (var child in transform._children.ToList())
                if (child.gameObject._activeSelf) child.gameObject.Propagate(active);
        }

        /// <summary>Calls the named method, if any, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToList())
                if (!behaviour._destroyed) behaviour.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour behaviour && behaviour._awoken && !_destroyed && gameObject.activeInHierarchy)
                    behaviour.Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal void Awaken()
        {
            _awoken = true;
            Send("Awake");
            if (enabled && !_destroyed) Send("OnEnable");
        }

        /// <summary>Finds a message by name in this class or its bases, private ones included, and calls it.</summary>
        internal void Send(string message, object argument = null)
        {
            var key = (GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                _messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // The engine logs an exception thrown by a message and goes on with the frame.
                Debug.LogException(e.InnerException);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localEulerAngles;

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Kept within 0 to 360 like the engine's.</summary>
        public Vector3 localEulerAngles
        {
            get { return _localEulerAngles; }
            set { _localEulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        static float Wrap(float angle) => angle - 360f * (float)Math.Floor(angle / 360f);

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>World position from the parents' positions and scales (rotation is not modelled).</summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                var scale = _parent.lossyScale;
                var offset = value - _parent.position;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        static float Divide(float value, float scale) => scale == 0 ? 0 : value / scale;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            _parent?._children.Remove(this);
            _parent = newParent;
            _parent?._children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>Turns this Transform into a RectTransform, as adding a UI component does in the engine.</summary>
        internal RectTransform ReplaceWithRect()
        {
            var rect = new RectTransform { _gameObject = _gameObject, _parent = _parent };
            rect.localPosition = localPosition;
            rect.localScale = localScale;
            rect._localEulerAngles = _localEulerAngles;
            rect._children.AddRange(_children);
            foreach (var child in _children) child._parent = rect;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = rect;
            _gameObject._components[0] = rect;
            _destroyed = true;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>The anchors sit on the parent's pivot, so the anchored position is the local x, y.</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal object _waiting;
        internal int _frame;
        internal bool _done;

        /// <summary>Runs the routine up to its next yield (null, a WaitWhile once it lets go, or a Coroutine once it has ended).</summary>
        internal void Advance()
        {
            _frame = Time.frameCount;
            if (_waiting is CustomYieldInstruction instruction && instruction.keepWaiting) return;
            if (_waiting is Coroutine inner && !inner._done) return;
            if (!_routine.MoveNext()) { _done = true; return; }
            _waiting = _routine.Current;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }
}
