// Stands in for the Unity engine: its objects, the scene's hierarchy and the components that the game's
// scripts use, each doing only the work that those scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = !ReferenceEquals(a, null) && !a.destroyed;
            bool aliveB = !ReferenceEquals(b, null) && !b.destroyed;
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.Clone(map);

            // A field that points into the original's hierarchy points at the clone's own part.
            foreach (Object copy in map.Values)
            {
                for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(copy) as Object;
                        if (!ReferenceEquals(value, null) && map.ContainsKey(value))
                        {
                            field.SetValue(copy, map[value]);
                        }
                    }
                }
            }
            clone.transform.parentTransform = null;
            clone.Awaken();
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here, as a Component fails the cast, where
            // Unity's Destroy also removes a single component.
            Frames.doomed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        // A prefab is kept to be cloned: its own frames don't run.
        public bool isPrefab;
        public Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            all.Add(this);
            transform = Array.IndexOf(components, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        internal bool live
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelf || t.gameObject.isPrefab || t.gameObject.destroyed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is called; Unity also calls OnEnable and OnDisable, which never run here.
            Awaken();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Awaken();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        internal void Awaken()
        {
            if (!live)
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            GameObject clone = (GameObject)MemberwiseClone();
            clone.isPrefab = false;
            clone.components = new List<Component>();
            all.Add(clone);
            map[this] = clone;
            foreach (Component component in components)
            {
                Component copy = component.Copy();
                map[component] = copy;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(map);
                ((Transform)map[transform]).children.Add((Transform)map[child]);
            }
            return clone;
        }

        internal void Remove()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // Adds the parent's position only, ignoring its rotation and scale, which Unity
            // applies to world positions.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // The world position stays, as in Unity.
        public void SetParent(Transform p)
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
            position = world;
        }

        public void Rotate(float x, float y, float z)
        {
            // Adds to the Euler angles, where Unity composes the new turn with the old rotation as
            // quaternions, so the results can differ once more than one axis turns.
            Vector3 angles = localRotation.eulerAngles + new Vector3(x, y, z);
            localRotation = Quaternion.Euler(angles.x % 360f, angles.y % 360f, angles.z % 360f);
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Same as localPosition here, whatever the anchors; in Unity it is measured from the
            // anchor point.
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        List<IEnumerator> routines = new List<IEnumerator>();

        // Found by name, private ones included, as Unity finds them.
        internal void Call(string method)
        {
            MethodInfo found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (found == null)
            {
                return;
            }
            try
            {
                // A Start or other method that returns IEnumerator is invoked and its enumerator
                // dropped, so its body never runs; Unity runs such a method as a coroutine.
                found.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        /// <summary>
        /// Returns nothing, so a routine can't be stopped; Unity returns a Coroutine that
        /// StopCoroutine takes.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        internal void StepRoutines()
        {
            foreach (IEnumerator routine in routines.ToArray())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                WWW www = routine.Current as WWW;
                if (wait != null && (wait.seconds -= Time.deltaTime) > 0 || www != null && !www.isDone)
                {
                    continue;
                }
                if (!Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        bool Advance(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            copy.routines = new List<IEnumerator>();
            return copy;
        }
    }
}
