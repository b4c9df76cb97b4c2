// Stand-in for Unity's GameObject (components, active state, layers, tags, lookups); written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] private Transform m_Transform;

        public int layer;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform), false);
            Engine.AddRoot(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>Creates an asset object (a prefab template) that lives outside the scene.</summary>
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            isAsset = asset;
            AddComponentInternal(transformType ?? typeof(Transform), false);
            if (!asset)
            {
                Engine.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            Engine.HierarchyActivationChanged(this, before);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_Transform.SelfAndDescendants())
            {
                t.gameObject.SetActive(state);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return m_Transform;
            }
            Component component = AddComponentInternal(componentType, true);
            return component;
        }

        internal Component AddComponentInternal(Type componentType, bool live)
        {
            if (componentType.IsAbstract || componentType.IsInterface)
            {
                throw new ArgumentException("Cannot add a component of abstract type " + componentType);
            }
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            AttachComponent(component);
            if (live)
            {
                Engine.ComponentAdded(component);
            }
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            if (component is Transform t)
            {
                m_Transform = t;
                components.Insert(0, component);
            }
            else
            {
                components.Add(component);
            }
        }

        private void ReplaceTransform(RectTransform rect)
        {
            Transform old = m_Transform;
            rect.m_GameObject = this;
            rect.CopyFrom(old);
            components[0] = rect;
            m_Transform = rect;
            old.destroyed = true;
        }

        internal void RemoveComponent(Component component)
        {
            components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(m_Transform, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && !go.IsActiveForSearch())
            {
                return;
            }
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, type, includeInactive, found);
            }
        }

        /// <summary>Asset templates answer searches as if active, the way prefab assets do.</summary>
        internal bool IsActiveForSearch()
        {
            if (isAsset)
            {
                return activeSelfFlag || m_Transform.parent == null;
            }
            return activeInHierarchy;
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.IsActiveForSearch())
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= Messages.Send(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name == rootName && root.activeInHierarchy)
                    {
                        if (slash < 0)
                        {
                            return root;
                        }
                        Transform found = root.transform.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject root in Engine.Roots())
            {
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    if (t.gameObject.name == name && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
