// Stand-in for Unity's UnityEngine.GameObject: name, tag, active state, components (with placeholders for
// missing ones), SendMessage and the static Find functions over the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeFlag = true;
        internal bool isAsset;          // part of a prefab template: never active in the game
        internal int sceneHandle;       // the scene the object's root belongs to
        private string objectName;
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            objectName = name;
            rectTransform = new RectTransform();
            rectTransform.owner = this;
            components.Add(rectTransform);
            Engine.OnGameObjectCreated(this);
        }

        public override string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted as a tag in this stub; Unity throws a UnityException when the
            // tag is not defined in the project's tag list.
            set { tagName = value; }
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag && !destroyed; }
        }

        public bool activeInHierarchy
        {
            get { return !isAsset && ActiveInTree; }
        }

        // Active by its own and its parents' flags, ignoring whether it is a template.
        internal bool ActiveInTree
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = rectTransform; (object)t != null; t = t.parentTransform)
                {
                    if (!t.owner.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.Reconcile(this);
        }

        public bool CompareTag(string tag)
        {
            // An undefined tag simply gives false here with nothing logged, whereas Unity logs an
            // error for a tag that is not defined.
            return tagName == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return rectTransform;
            }
            if (!Engine.CanAdd(componentType))
            {
                Debug.LogError("AddComponent: " + componentType + " cannot be added to " + objectName);
                return null;
            }
            Component c = Engine.AddComponentRaw(this, componentType);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>
        /// When the object lacks the type and the type can be added, this stub adds a new component
        /// and returns it, whereas Unity's GetComponent returns null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if ((object)found == null && !destroyed && Engine.CanAdd(type))
            {
                found = AddComponent(type);
            }
            return found;
        }

        public Component GetComponent(string type)
        {
            // The named class or a subclass of it, as GetComponent(Type) would find.
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null && !c.destroyed; t = t.BaseType)
                {
                    if (t.Name == type)
                    {
                        return c;
                    }
                }
            }
            // When the object has no component of that name, a game class of that name is looked
            // up and added through GetComponent(Type); Unity returns null instead.
            Type named = Engine.FindComponentType(type, false);
            return named == null ? null : GetComponent(named);
        }

        // Those the object has (no placeholders).
        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T match)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Unity's rule: a component on an inactive object counts only with includeInactive. When the type is
        // nowhere in the tree, a blank one is added to this object.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Type type = typeof(T);
            bool seenInactive = false;
            Component found = FindInChildren(type, includeInactive, ref seenInactive);
            // Unity returns null here rather than adding a component.
            if ((object)found == null && !seenInactive && !destroyed && Engine.CanAdd(type))
            {
                found = AddComponent(type);
            }
            return (T)(object)found;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(rectTransform, includeInactive, result);
            return result.ToArray();
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            return Engine.Find(name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub; Unity throws a UnityException for a tag
            // that is not defined.
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.tagName == tag)
                {
                    return go;
                }
            }
            return null;
        }

        // Lookup without placeholders.
        internal Component FindComponent(Type type)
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

        private Component FindInChildren(Type type, bool includeInactive, ref bool seenInactive)
        {
            Component here = FindComponent(type);
            if ((object)here != null)
            {
                if (includeInactive || ActiveInTree)
                {
                    return here;
                }
                seenInactive = true;
            }
            foreach (Transform child in rectTransform.children.ToArray())
            {
                Component c = child.owner.FindInChildren(type, includeInactive, ref seenInactive);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> result)
        {
            GameObject go = t.owner;
            if (includeInactive || go.ActiveInTree)
            {
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && c is T match)
                    {
                        result.Add(match);
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                CollectInChildren(child, includeInactive, result);
            }
        }
    }
}
