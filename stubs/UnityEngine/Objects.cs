// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour): a tree of objects with components, copied by Instantiate, run by SceneHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            if (source == null)
            {
                // Only a GameObject can be copied here. Unity also instantiates a component or
                // another Object, and there a null original throws as well.
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = source.CopyTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                ((Component)pair.Value).CopyFieldsFrom((Component)pair.Key, map);
            }
            copy.Awaken();
            return copy;
        }

        /// <summary>
        /// As in Unity, the object goes at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is ignored, unlike Unity, which removes that component at
            // the end of the frame.
            GameObject go = obj as GameObject;
            if (go != null && !SceneHost.ToDestroy.Contains(go))
            {
                SceneHost.ToDestroy.Add(go);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool alive;
        private readonly RectTransform rectTransform;
        private bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.Attach(this);
            if (live)
            {
                alive = true;
                SceneHost.Objects.Add(this);
            }
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub. Unity also calls OnEnable or OnDisable, and
            // Awake on a first activation.
            active = value;
        }

        /// <summary>
        /// Null when the object has no such component, as in Unity.
        /// </summary>
        public T GetComponent<T>() where T : class
        {
            if (rectTransform is T)
            {
                return rectTransform as T;
            }
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.Attach(this);
            components.Add(component);
            if (alive)
            {
                SceneHost.Awake(component);
            }
            return component;
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.Attach(this);
            components.Add(component);
            return component;
        }

        /// <summary>
        /// The first active live object with this tag, or null.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return SceneHost.Objects.FirstOrDefault(o => o.alive && o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject CopyTree(Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(name, true);
            copy.tag = tag;
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component component in components)
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in transform)
            {
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void Awaken()
        {
            foreach (Component component in components.ToList())
            {
                SceneHost.Awake(component);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Awaken();
            }
        }

        internal void Kill()
        {
            alive = false;
            SceneHost.Objects.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return owner.GetComponent<T>();
        }

        /// <summary>
        /// Copies the fields that a prefab holds; a field that points into the copied tree points to
        /// the copy. Events stay the copy's own, as Unity keeps no runtime listeners.
        /// </summary>
        internal void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Events.UnityEvent).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    object value = field.GetValue(source);
                    object mapped;
                    if (value != null && map.TryGetValue(value, out mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(this, value);
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Transform parent { get { return parentTransform; } }

        public Vector3 position
        {
            // Only the parents' offsets are added. Unity also applies each parent's rotation and
            // scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
        }

        /// <summary>
        /// A '/'-separated path of child names, inactive ones included; null when absent.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the coroutine to its end; a yielded WWW has finished its request already.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // The loop runs every step at once, so any yield takes no time. Unity resumes a
            // coroutine frame by frame after each yield.
            while (routine.MoveNext())
            {
            }
        }
    }
}
