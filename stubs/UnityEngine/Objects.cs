// Stand-in for the Unity engine: objects, components and scripts, as far as the game's scripts use
// them. A destroyed object compares equal to null, and Find sees only objects in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame, with the object's children.</summary>
        public static void Destroy(Object target)
        {
            if (!(target is null))
            {
                Engine.pendingDestroy.Add(target);
            }
        }

        public static void DestroyImmediate(Object target) => Engine.DestroyNow(target);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Engine.Clone(original, position, rotation, parent);
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        /// <summary>Returns an array of that very type, so that callers may cast it.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.SceneObjects().SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        /// <summary>False for prefabs, which are never found or updated.</summary>
        [NonSerialized] internal bool inScene = true;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>With typeof(RectTransform) among the components, a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // The other types in components are never added in this stub, unlike Unity, whose
            // constructor adds a component of each type.
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type, true));
            if (inScene && !Engine.building)
            {
                Engine.Awake(component);
            }
            return component;
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponentsInChildren<T>() => Engine.Tree(this).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>Calls the named method, of any access, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(script, methodName, value);
            }
        }

        /// <summary>Finds an object by its name, or by a path of names such as "Enemy/Body".</summary>
        public static GameObject Find(string name)
        {
            var path = name.Split('/', 2);
            return Engine.SceneObjects().Where(o => o.name == path[0])
                .Select(o => path.Length == 1 ? o.transform : o.transform.Find(path[1])).FirstOrDefault(t => t != null)?.gameObject;
        }

        public static GameObject FindWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(o => o.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }

        internal override bool Alive => !destroyed && !owner.destroyed;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
    }

    /// <summary>A child's position follows its parent's (translation only).</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPosition;

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var keep = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void DetachChildren()
        {
            foreach (var child in children.ToArray())
            {
                child.parent = null;
            }
        }

        public void Rotate(Vector3 eulers) => rotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        /// <summary>Finds a descendant by a path of names such as "Body/Head".</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                if ((found = found.children.Find(c => c.name == part)) is null)
                {
                    return null;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so setting it runs no code; in Unity, enabled is a
        /// property whose change calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>Calls the named method after that many seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Engine.Schedule(this, time, 0, () => Engine.Call(this, methodName, null));

        /// <summary>Runs to the first yield now; resumes a frame later, or after a WaitForSeconds.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
