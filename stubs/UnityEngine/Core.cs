// Stand-in for the Unity engine: objects, components, transforms and the frame loop that the
// scripts in src/ run on, with only the members that src/, example/ and tests/ call. Engine is
// the host's part: it runs frames, moves bodies, reports contacts and runs invokes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => Engine.kept.Add(target);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Parts are cloned memberwise, so fields in the copy still refer to the original's
            // objects; Unity points references inside the copied hierarchy at the copies.
            var copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake();
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour behaviour) behaviour.awake = behaviour.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));

        internal void Send(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> parts = new List<Component>();

        /// <summary>Creates an object in the scene; typeof(RectTransform) gives it a RectTransform.</summary>
        public GameObject(string name = "", params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform => (Transform)parts[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake();
        }

        public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type));
            Engine.Wake();
            return component;
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            parts.Add(component);
            return component;
        }

        internal void Message(string method, object arg)
        {
            foreach (var behaviour in parts.OfType<MonoBehaviour>().ToList()) behaviour.Send(method, arg);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.parts = new List<Component>();
            foreach (var part in parts) copy.Attach(part.Copy());
            copy.transform.children = new List<Transform>();
            copy.transform.p = parent;
            parent?.children.Add(copy.transform);
            Engine.objects.Add(copy);
            foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform p;
        internal List<Transform> children = new List<Transform>();
        float angle;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // The parent's rotation and scale are ignored here, unlike Unity, which applies both
            // to the local position.
            get => p == null ? localPosition : p.position + localPosition;
            set => localPosition = p == null ? value : value - p.position;
        }

        public Quaternion rotation
        {
            // Only z is kept and x and y always read as 0, unlike Unity's full 3D rotation.
            get => Quaternion.Euler(0, 0, p == null ? angle : p.rotation.eulerAngles.z + angle);
            set => angle = value.eulerAngles.z - (p == null ? 0 : p.rotation.eulerAngles.z);
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => p;
            set
            {
                var world = position;
                p?.children.Remove(this);
                p = value;
                p?.children.Add(this);
                // Only the world position is kept; the local angle stays, so the world rotation
                // changes with the new parent, while Unity keeps both.
                position = world;
            }
        }

        public Vector3 right => Direction(0);
        public Vector3 up => Direction(90);
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The x and y angles are ignored; Unity turns about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => angle += zAngle;

        public void Rotate(Vector3 eulers) => angle += eulers.z;

        Vector3 Direction(float offset)
        {
            float radians = (rotation.eulerAngles.z + offset) * Mathf.PI / 180;
            return new Vector3(MathF.Cos(radians), MathF.Sin(radians), 0);
        }
    }

    public class RectTransform : Transform { }

    /// <summary>The host's part of the engine.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>(), destroyed = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<(float time, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static float time;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Takes an object out of the scene, to serve as a prefab.</summary>
        public static GameObject Prefab(GameObject obj)
        {
            objects.Remove(obj);
            return obj;
        }

        /// <summary>Empties the scene, the objects kept on load, the invokes and PlayerPrefs.</summary>
        public static void Reset()
        {
            objects.Clear();
            kept.Clear();
            invokes.Clear();
            PlayerPrefs.values.Clear();
            Input.mouseHeld = false;
        }

        /// <summary>Runs frames: Start, Update, FixedUpdate, bodies and contacts, invokes, LateUpdate, then Destroy.</summary>
        public static void Run(int frames = 1)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                time += Time.deltaTime;
                var live = Behaviours();
                foreach (var behaviour in live.Where(b => !b.started && Live(b)))
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                Call(live, "Update");
                // Each runs once a frame, Update first; Unity runs FixedUpdate zero or more times
                // a frame, before Update.
                Call(live, "FixedUpdate");
                Physics();
                foreach (var due in invokes.Where(i => i.time <= time).ToList())
                    if (invokes.Remove(due)) due.target.Send(due.method);
                Call(live, "LateUpdate");
                foreach (var obj in destroyed.ToList()) Remove(obj);
                destroyed.Clear();
                Input.wasHeld = Input.mouseHeld;
            }
        }

        internal static void Wake()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.awake))
            {
                behaviour.awake = true;
                behaviour.Send("Awake");
            }
        }

        /// <summary>Takes an object and its children out of the scene; a kept child stays, at the root.</summary>
        internal static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            invokes.RemoveAll(i => i.target.gameObject == obj);
            obj.transform.parent = null;
            foreach (var child in obj.transform.children.ToList())
                if (kept.Contains(child.gameObject)) child.parent = null;
                else Remove(child.gameObject);
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.parts.OfType<MonoBehaviour>()).ToList();

        static bool Live(Component component) => objects.Contains(component.gameObject) && component.gameObject.activeInHierarchy;

        static void Call(List<MonoBehaviour> live, string method)
        {
            foreach (var behaviour in live.Where(Live)) behaviour.Send(method);
        }

        /// <summary>
        /// Colliders are circles, and only pairs that include a Rigidbody2D's collider are tested;
        /// bodies pass through each other and no exit messages are sent, unlike Unity.
        /// </summary>
        static void Physics()
        {
            var colliders = objects.SelectMany(o => o.parts.OfType<Collider2D>()).Where(Live).ToList();
            foreach (var body in objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null && Live(b)).ToList())
            {
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
                var a = body.GetComponent<Collider2D>();
                if (a == null) continue;
                foreach (var b in colliders.Where(c => c.gameObject != a.gameObject))
                {
                    var d = b.transform.position - a.transform.position;
                    float reach = a.radius + b.radius;
                    if (d.x * d.x + d.y * d.y >= reach * reach) touching.Remove((a, b));
                    else if (Live(a) && Live(b) && touching.Add((a, b)))
                    {
                        if (a.isTrigger || b.isTrigger)
                        {
                            a.gameObject.Message("OnTriggerEnter2D", b);
                            b.gameObject.Message("OnTriggerEnter2D", a);
                        }
                        else
                        {
                            Vector2 point = a.transform.position + d * (a.radius / reach);
                            a.gameObject.Message("OnCollisionEnter2D", new Collision2D(b.gameObject, point));
                            b.gameObject.Message("OnCollisionEnter2D", new Collision2D(a.gameObject, point));
                        }
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>Names the active scene and removes the old scene's objects, but those kept on load.</summary>
        public static void LoadScene(string sceneName)
        {
            // Old objects go at once and nothing new is built; Unity completes the load in the
            // next frame and creates the scene's objects.
            active = new Scene { name = sceneName };
            foreach (var obj in Engine.objects.Where(o => o.transform.parent == null && !Engine.kept.Contains(o)).ToList())
                Engine.Remove(obj);
        }
    }
}
