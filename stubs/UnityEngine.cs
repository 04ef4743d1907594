// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that the scripts call and what the
// start and the tests need to play the host's part. Engine.Frame runs one scene frame by frame: Start, the 2D trigger
// physics of circle colliders, Update, coroutines (InvokeRepeating among them), then Destroy at the frame's end.
// Left out: rendering (OnBecameInvisible is never sent), sound (an AudioSource records that it played), collision
// response, scale in the transform hierarchy, and pausing the coroutines of inactive objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a GameObject can be passed here, and no OnDestroy is sent when it goes. Unity's
        /// Destroy also takes components and sends OnDestroy.
        /// </summary>
        public static void Destroy(GameObject obj) { Engine.destroying.Add(obj); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = original.Copy(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() => Engine.All<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Engine.All<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent here. Unity calls them as a component is added to an
            // active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A name containing a slash is matched as one whole name, whereas Unity reads it as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        // Makes this object and its children a prefab: kept out of the running scene, for Instantiate to copy.
        public GameObject Prefab()
        {
            Engine.scene.Remove(this);
            foreach (Transform child in transform.children) child.gameObject.Prefab();
            return this;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                // This is a shallow copy. Fields that point at the original object, its components
                // or its children still point at them. Unity's Instantiate points such references
                // at the matching parts of the copy.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // This object first, then up through its parents.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);
        /// <summary>
        /// Only direct children match, and a slash is not read as a path as it is in Unity.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        // Keeps the world position and rotation, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine running = new Engine.Routine { owner = this, body = routine };
            if (running.Advance()) Engine.routines.Add(running);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Repeat(methodName, time, repeatRate));
        }

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Send(methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position => transform.position;
    }

    public class Rigidbody : Component { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true once set, whereas Unity clears it when the clip ends. PlayScheduled
        /// ignores its time and plays at once.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayScheduled(double time) { isPlaying = true; }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Game time stands in here; Unity's dspTime is the audio system's own clock.
        /// </summary>
        public static double dspTime => Time.time;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This stays 0 until a script sets it, whereas in Unity it defaults to the viewport's
        /// width over height.
        /// </summary>
        public float aspect;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// This is always 1920 by 1080, whatever the display.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }

    public struct LayerMask
    {
        // The layer names of the project's settings, by layer number.
        public static string[] layers = new string[32];
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    public enum KeyCode { Alpha1, Alpha2 }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), lastHeld = new HashSet<string>();

        internal static void Hold(string[] names)
        {
            lastHeld = held;
            held = new HashSet<string>(names);
        }

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !lastHeld.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && lastHeld.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() { hasQuit = true; }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    // The host: the running scene and the frame step.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            float resumeAt;
            int frame;

            public bool Due => frame < Time.frameCount && Time.time >= resumeAt;

            public bool Advance()
            {
                if (!body.MoveNext()) return false;
                frame = Time.frameCount;
                resumeAt = body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                return true;
            }
        }

        internal static List<T> All<T>() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

        // One frame of 1/60 s, holding the keys and buttons named (KeyCode names for keys).
        public static void Frame(params string[] held)
        {
            if (SceneManager.next >= 0) Load();
            Input.Hold(held);
            Time.deltaTime = 1 / 60f;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
                if (behaviour.enabled && started.Add(behaviour)) behaviour.Send("Start");
            foreach (Rigidbody2D body in All<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            Triggers();
            foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
                if (behaviour.enabled && started.Contains(behaviour)) behaviour.Send("Update");
            foreach (Routine routine in routines.ToList())
                if (routine.Due && !routine.Advance()) routines.Remove(routine);

            foreach (GameObject g in destroying)
            {
                g.transform.SetParent(null);
                Remove(g);
            }
            destroying.Clear();
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            started.RemoveWhere(b => b.gameObject.destroyed);
        }

        // OnTriggerEnter2D to both objects when two circles begin to overlap and one of them has a Rigidbody2D.
        static void Triggers()
        {
            List<CircleCollider2D> colliders = All<CircleCollider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || destroying.Contains(a.gameObject) || destroying.Contains(b.gameObject)) continue;
                    foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("OnTriggerEnter2D", b);
                    foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("OnTriggerEnter2D", a);
                }
            touching = now;
        }

        static void Remove(GameObject g)
        {
            g.destroyed = true;
            scene.Remove(g);
            foreach (Transform child in g.transform.children) Remove(child.gameObject);
        }

        static void Load()
        {
            foreach (GameObject g in scene) g.destroyed = true;
            scene.Clear();
            destroying.Clear();
            routines.Clear();
            started.Clear();
            touching.Clear();
            SceneManager.active = SceneManager.next;
            SceneManager.next = -1;
            SceneManager.scenes[SceneManager.active]();
        }
    }
}
