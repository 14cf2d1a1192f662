// Stand-in for the Unity engine: its objects, components and the frame loop, with only the members
// that the game's scripts and the example call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        private static readonly List<Object> pending = new List<Object>();

        // A component goes with its object.
        public static implicit operator bool(Object o) { return o != null && !o.destroyed && !(o is Component c && !c.gameObject); }

        // Carried out at the end of the frame, so the object can still be read in this one.
        public static void Destroy(Object obj)
        {
            System.Console.WriteLine("destroyed: " + (obj is Component c ? c.GetType().Name + " of " + c.gameObject.name : obj.name));
            pending.Add(obj);
        }

        internal static void DestroyPending()
        {
            foreach (Object obj in pending)
            {
                obj.destroyed = true;
                // Only this object leaves the scene; its children stay, unlike Unity, which
                // destroys them with it.
                if (obj is GameObject go) GameObject.all.Remove(go);
                else if (obj is Component c) c.gameObject.components.Remove(c);
            }
            pending.Clear();
        }

        // The scenes' prefabs are bare placeholders: the copy takes their name and scale.
        public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.gameObject.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.localScale;
            System.Console.WriteLine("created: " + copy.name + " at " + position);
            return copy.transform;
        }

        public static void DontDestroyOnLoad(Object target) { GameObject.kept.Add((GameObject)target); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            // A RectTransform takes the place of the Transform.
            if (c is Transform t && transform != null)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            (c as MonoBehaviour)?.Call("Awake");
            return c;
        }

        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is ignored in silence, unlike Unity, whose
            // SendMessage by default logs an error when nothing receives it.
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Call(methodName, value);
        }

        public static GameObject Find(string name) { return all.FirstOrDefault(go => go.activeSelf && go.name == name); }

        // Unloads every object but those kept by DontDestroyOnLoad.
        internal static void Unload()
        {
            // Objects are only marked and dropped and no OnDestroy runs, unlike Unity, which calls
            // it when a scene unloads.
            foreach (GameObject go in all.Where(go => !kept.Contains(go))) go.destroyed = true;
            all.RemoveAll(go => go.destroyed);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        internal void Call(string method, params object[] args)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    // The engine's frame loop: Start once before a behaviour's first Update or collision, then Update
    // on each enabled behaviour of each active object; destroys are carried out at the frame's end.
    public static class PlayerLoop
    {
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            StartBehaviours();
            foreach (Behaviour b in Enabled())
            {
                if (b is Animator a) a.time += deltaTime;
                else if (b is MonoBehaviour m) m.Call("Update");
            }
            Input.keysDown.Clear();
            Object.DestroyPending();
        }

        public static void StartBehaviours()
        {
            foreach (MonoBehaviour m in Enabled().OfType<MonoBehaviour>().Where(m => !m.started))
            {
                m.started = true;
                m.Call("Start");
            }
        }

        private static IEnumerable<Behaviour> Enabled()
        {
            return GameObject.all.ToArray()
                .SelectMany(go => go.components.OfType<Behaviour>().ToArray())
                .Where(b => b && b.gameObject.activeSelf && b.enabled);
        }
    }
}
