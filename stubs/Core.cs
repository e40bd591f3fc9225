// Stand-in for the Unity engine's core: not Unity, only the members that src/ and its host call.
// Engine is the stand-in's own frame loop, which the host steps in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !Alive(a ?? b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, Time.time + t));
        internal virtual void DestroyNow() => destroyed = true;

        // Copies the object with its components and children; references inside the copy point at the copy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(null, copies);
            foreach (Component c in copies.Values.OfType<Component>())
                foreach (FieldInfo f in Engine.Fields(c))
                    if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject()
        {
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's scripts,
        /// which this stub never calls.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Gives null for any tag with no active match, undefined tags included, unlike Unity,
        /// which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        // Lists, arrays and UnityEvents that Unity serializes start empty, as its serializer leaves them.
        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which calls Awake and OnEnable as a component is added, this stub
            // never calls either; the script's first call is Start in the next Engine.Step.
            var component = new T { gameObject = this };
            foreach (FieldInfo f in Engine.Fields(component))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(component) == null
                    && (f.FieldType.IsArray || f.FieldType == typeof(UnityEvent) || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(component, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Reaches scripts on inactive objects too and stays silent when none has the method; Unity
        /// sends nothing to inactive objects and logs an error when a message finds no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, methodName, value);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject { tag = tag, active = active };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in components)
            {
                var clone = (Component)c.Clone();
                clone.gameObject = copy;
                clone.started = false;
                copy.components.Add(clone);
                copies[c] = clone;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Copy(copy.transform, copies);
            return copy;
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            Engine.scene.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyNow();
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal object Clone() => MemberwiseClone();

        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once; the loop resumes it when its WaitForSeconds is over.
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.routine == routine);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                (Vector3 p, Quaternion r) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // There is no scale here: a parent's position and rotation carry over to its children,
            // but unlike Unity no scale does.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.FromToRotation(Vector3.forward, worldPosition - position);
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s, Unity's default, but unlike Unity deltaTime equals it in every frame,
        /// so Update and FixedUpdate each run exactly once a step.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime;
        public static float time => Engine.frame * fixedDeltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { } // no renderer
    }

    public enum KeyCode { E = 101 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    // The host's side of the stand-in. One fixed step a frame: Start, FixedUpdate, the physics step
    // (no gravity, no collision solving: the host sends contacts with SendMessage), Update,
    // coroutines, delayed Destroy. Inactive and destroyed objects are skipped.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static int frame;

        // A fresh scene at time 0, with the input actions read anew.
        public static void Reset()
        {
            SceneManager.LoadScene(0);
            doomed.Clear();
            keysDown.Clear();
            routines.Clear();
            frame = 0;
            InputSystem.InputSystem.Reload();
        }

        // Takes a prefab out of the scene, as an asset that only Instantiate copies.
        public static GameObject Prefab(GameObject prefab)
        {
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform.children) Prefab(child.gameObject);
            return prefab;
        }

        // Input.GetKeyDown(key) is true in the next frame.
        public static void Press(KeyCode key) => keysDown.Add(key);

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Step();
        }

        public static void Step()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && b.started)) Call(b, "FixedUpdate");
            foreach (Rigidbody2D body in Live<Rigidbody2D>()) body.Step();
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && b.started)) Call(b, "Update");
            foreach (var r in routines.Where(r => r.at <= Time.time).ToList())
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
            {
                doomed.Remove(d);
                d.obj.DestroyNow();
            }
            keysDown.Clear();
            frame++;
        }

        internal static void Clear()
        {
            foreach (GameObject g in scene.ToList()) g.DestroyNow();
        }

        static IEnumerable<T> Live<T>() where T : Component =>
            scene.ToList().SelectMany(g => g.components.ToList()).OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy);

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner && owner.gameObject.activeInHierarchy && routine.MoveNext())
                routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        // Unity finds message methods by name, whatever their access, with the value or no parameter.
        internal static void Call(MonoBehaviour behaviour, string message, object value = null)
        {
            MethodInfo m = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        internal static IEnumerable<FieldInfo> Fields(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }
}
