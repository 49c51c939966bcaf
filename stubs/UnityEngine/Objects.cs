// Stand-in for the Unity engine: objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;
        static int nextId;
        [NonSerialized] internal readonly int id = ++nextId;

        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => name;

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Copies the whole tree with its components; references inside the tree point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object =>
            (T)(Object)Engine.Clone((GameObject)(Object)original, null, null);
        /// <summary>
        /// Both overloads cast the original to GameObject, so passing a component throws
        /// InvalidCastException here. Unity accepts a component, clones its whole object and
        /// returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);

        /// <summary>Carried out at the end of the frame, or t scaled seconds later.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (!obj) return;
            if (t > 0) Engine.timers.Add(new Engine.Timer(null, t, () => Destroy(obj)));
            else Engine.pendingDestroy.Add(obj);
        }

        /// <summary>The components of type T on the active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : class =>
            Engine.InScene().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The default name here is "GameObject", where Unity's parameterless constructor names the
        /// object "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Attach(transform = new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !transform.root.gameObject.prefab && !destroyed;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Awaken(this);
        }

        public T GetComponent<T>() where T : class =>
            components.FirstOrDefault(c => c is T && !c.destroyed) as T;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>Awake runs at once when the object is active in the scene.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour b) Engine.Awaken(b);
            return c;
        }

        /// <summary>
        /// Any tag string is accepted and an unknown one just gives an empty array. Unity throws
        /// for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.InScene().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so switching it sends no OnEnable or OnDisable, which Unity
        /// does for a MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>Calls the method of that name after time scaled seconds, on a later frame.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.timers.Add(new Engine.Timer(this, time, () => Engine.Send(this, methodName)));

        /// <summary>Runs to the first yield now; null resumes next frame, WaitForSeconds after its scaled time.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Children follow their parent's position and rotation; scale is kept but not passed on.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 v) => position += rotation * v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
    }
}
