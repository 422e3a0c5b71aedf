// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Transform,
// MonoBehaviour): a plain in-process version that lets the game's scripts run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for GameObject gives an empty array here,
            // unlike Unity, which returns the active GameObjects.
            var found = GameObject.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[]) Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        /// <summary>Deep copy of a GameObject's hierarchy; references inside the copy point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = new Dictionary<Object, Object>();
            source.CloneTree(map);
            foreach (var pair in map)
            {
                if (pair.Value is Component component && !(component is Transform))
                {
                    // Only public fields are copied, and after Awake has already run on each clone
                    // in CloneTree, unlike Unity, which also copies serialized private fields and
                    // calls Awake after they are set.
                    for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        {
                            object value = field.GetValue(pair.Key);
                            Object mapped;
                            if (value is Object o && map.TryGetValue(o, out mapped))
                            {
                                value = mapped;
                            }
                            field.SetValue(component, value);
                        }
                    }
                }
            }
            return (T) map[original];
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Destruction happens at once here, whereas Unity destroys the object at the end of
            // the current frame.
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                go.transform.parent = null;
                GameObject.all.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
            else
            {
                ((Component) obj).gameObject.components.Remove((Component) obj);
            }
            obj.destroyed = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object) a == null || a.destroyed;
            bool bNull = (object) b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform) components[0]; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here: OnEnable and OnDisable are not called, as they are in
            // Unity.
            active = value;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            // Inactive children are included here, whereas Unity's default leaves them out.
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // Awake runs even on an inactive object here; Unity waits until the object is first
            // activated.
            component.Invoke("Awake");
        }

        /// <summary>Calls the method of that name on every behaviour of this object (the host's click).</summary>
        public void SendMessage(string methodName)
        {
            // A method name no component has is silently ignored here, whereas Unity's default
            // logs an error for a message with no receiver.
            foreach (var component in components.ToArray())
            {
                component.Invoke(methodName);
            }
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which adds "(Clone)".
            var copy = new GameObject(name);
            copy.active = active;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Skip(1))
            {
                var clone = (Component) Activator.CreateInstance(component.GetType());
                map[component] = clone;
                copy.Attach(clone);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.CloneTree(map).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal void Invoke(string methodName)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                // Local position and scale stay as they are, unlike Unity, where setting parent
                // keeps the world position.
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its end at once; each yielded routine or download is waited for in order.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A yielded null or WaitForSeconds does not wait a frame here, unlike Unity.
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    StartCoroutine(inner);
                }
                else if (routine.Current is WWW www)
                {
                    www.Wait();
                }
            }
            return new Coroutine();
        }
    }

    /// <summary>
    /// The stand-in's host loop, doing what the engine's player loop does for a frame: Start once,
    /// then Update, on each enabled behaviour of each active object, and the clock moves on.
    /// </summary>
    public static class Host
    {
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                foreach (var go in GameObject.all.ToArray().Where(g => g.activeInHierarchy))
                {
                    foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (!behaviour.enabled || behaviour.destroyed)
                        {
                            continue;
                        }
                        if (!behaviour.started)
                        {
                            behaviour.started = true;
                            behaviour.Invoke("Start");
                        }
                        behaviour.Invoke("Update");
                    }
                }
                Time.time += Time.deltaTime;
            }
        }

        /// <summary>Unloads the scene: every object is destroyed.</summary>
        public static void Clear()
        {
            foreach (var go in GameObject.all.ToArray())
            {
                Object.Destroy(go);
            }
        }
    }
}
