// Stand-in for the engine side of Unity's object model: creating and parenting objects, the lifecycle
// (Awake/OnEnable/OnDisable/OnDestroy as objects activate, deactivate and are destroyed), finding objects and
// calling game methods by name (messages, SendMessage) with exceptions logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        // ------------------------------------------------------------------ objects and components

        internal static bool Holding
        {
            get { return builds.Count > 0 || suspend > 0; }
        }

        // True while the host's scene or prefab build code runs (UnityEvent listeners added then persist).
        internal static bool Building
        {
            get { return builds.Count > 0; }
        }

        internal static void OnGameObjectCreated(GameObject go)
        {
            if (builds.Count > 0)
            {
                go.isAsset = builds.Peek().asset;
            }
            go.sceneHandle = activeScene.handle;
            if (!go.isAsset)
            {
                AddRoot(go);
            }
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && !typeof(Transform).IsAssignableFrom(t);
        }

        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            Component c;
            GameObject previous = Component.constructingOwner;
            Component.constructingOwner = go;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                Component.constructingOwner = previous;
            }
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (builds.Count > 0)
            {
                builds.Peek().components.Add(c);
            }
            return c;
        }

        // A component added at run time: placeholders first, then it wakes if its object is active.
        internal static void ComponentAdded(Component c)
        {
            if (Holding)
            {
                return;
            }
            Placeholders.Fill(c);
            Reconcile(c.owner);
        }

        // Brings every MonoBehaviour of the tree in line with its object's state: Awake on first activation,
        // then OnEnable / OnDisable as active-and-enabled changes; coroutines stop on inactive objects.
        internal static void Reconcile(GameObject go)
        {
            if (Holding || go.destroyed)
            {
                return;
            }
            for (int i = 0; i < go.components.Count; i++)
            {
                if (go.components[i] is MonoBehaviour mb)
                {
                    ReconcileOne(mb);
                }
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
            {
                if (ReferenceEquals(child.parentTransform, go.rectTransform))
                {
                    Reconcile(child.owner);
                }
            }
        }

        internal static void ReconcileBehaviour(MonoBehaviour mb)
        {
            if (!Holding)
            {
                ReconcileOne(mb);
            }
        }

        private static void ReconcileOne(MonoBehaviour mb)
        {
            GameObject go = mb.owner;
            if (mb.destroyed || (object)go == null || go.destroyed || mb.awaking)
            {
                return;
            }
            if (!mb.awakened)
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                mb.awakened = true;
                mb.awaking = true;
                Call(mb, Messages.For(mb.GetType()).Awake, null);
                mb.awaking = false;
            }
            bool want = go.activeInHierarchy && mb.enabled && !mb.destroyed;
            if (want && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Call(mb, Messages.For(mb.GetType()).OnEnable, null);
            }
            else if (!want && mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, Messages.For(mb.GetType()).OnDisable, null);
            }
            if (!go.activeInHierarchy)
            {
                Scheduler.StopAll(mb);
            }
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if ((object)parent != null && parent.owner.destroyed)
            {
                Debug.LogError("SetParent: the new parent of " + t.owner.name + " has been destroyed");
                return;
            }
            if (ReferenceEquals(t.parentTransform, parent))
            {
                return;
            }
            for (Transform p = parent; (object)p != null; p = p.parentTransform)
            {
                if (ReferenceEquals(p, t))
                {
                    Debug.LogError("SetParent: " + t.owner.name + " cannot become a child of its own descendant");
                    return;
                }
            }
            Vector3 world = t.position;
            Attach(t, parent);
            if (worldPositionStays)
            {
                // Only the world position is restored here; Unity's SetParent with
                // worldPositionStays also keeps the world rotation and scale.
                t.position = world;
            }
            Reconcile(t.owner);
        }

        // Moves t under parent (or to the roots) keeping its local values; no lifecycle.
        internal static void Attach(Transform t, Transform parent)
        {
            GameObject go = t.owner;
            if ((object)t.parentTransform != null)
            {
                RemoveRef(t.parentTransform.children, t);
            }
            else
            {
                RemoveRef(roots, go);
            }
            t.parentTransform = parent;
            if ((object)parent != null)
            {
                parent.children.Add(t);
                SetTreeScene(go, parent.owner.sceneHandle, parent.owner.isAsset);
            }
            else if (!go.isAsset)
            {
                AddRoot(go);
            }
        }

        private static void SetTreeScene(GameObject go, int handle, bool asset)
        {
            go.sceneHandle = handle;
            go.isAsset = asset;
            foreach (Transform child in go.rectTransform.children)
            {
                SetTreeScene(child.owner, handle, asset);
            }
        }

        private static void AddRoot(GameObject go)
        {
            int i = roots.Count;
            while (i > 0 && roots[i - 1].Id > go.Id)
            {
                i--;
            }
            roots.Insert(i, go);
        }

        private static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.owner;
            if ((object)go == null || go.destroyed || go.isAsset)
            {
                return;
            }
            if ((object)go.rectTransform.parentTransform != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SetTreeScene(go, DontDestroyHandle, false);
        }

        // ------------------------------------------------------------------ destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj == null || !obj.Alive)
            {
                return;
            }
            destroys.Add(new PendingDestroy { target = obj, due = gameTime + t });
        }

        private static void ProcessDestroys()
        {
            int i = 0;
            while (i < destroys.Count)
            {
                PendingDestroy d = destroys[i];
                if (d.due <= gameTime + Epsilon)
                {
                    destroys.RemoveAt(i);
                    DestroyNow(d.target);
                }
                else
                {
                    i++;
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj.Alive)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Call(mb, Messages.For(mb.GetType()).OnDisable, null);
                    }
                    if (mb.awakened)
                    {
                        Call(mb, Messages.For(mb.GetType()).OnDestroy, null);
                    }
                    Scheduler.StopAll(mb);
                }
                c.destroyed = true;
                RemoveRef(c.owner.components, c);
            }
            else
            {
                // Objects that are neither GameObjects nor components, such as ScriptableObject
                // instances, only get the flag here; Unity calls their OnDisable and OnDestroy
                // when they are destroyed.
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Call(mb, Messages.For(mb.GetType()).OnDisable, null);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.awakened && !mb.destroyed)
                    {
                        Call(mb, Messages.For(mb.GetType()).OnDestroy, null);
                    }
                }
            }
            Transform t = go.rectTransform;
            if ((object)t.parentTransform != null)
            {
                RemoveRef(t.parentTransform.children, t);
                t.parentTransform = null;
            }
            else
            {
                RemoveRef(roots, go);
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        Scheduler.StopAll(mb);
                    }
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.rectTransform.children)
            {
                CollectTree(child.owner, list);
            }
        }

        // ------------------------------------------------------------------ finding

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                CollectActive(root, list);
            }
            return list;
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (go.destroyed || !go.activeFlag)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.rectTransform.children)
            {
                CollectActive(child.owner, list);
            }
        }

        // "name" anywhere, "a/b" an object a with an active child b, "/a/b" from a root.
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name[0] == '/';
            string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            IEnumerable<GameObject> candidates = rooted
                ? roots.Where(r => !r.destroyed && r.activeFlag).ToArray()
                : ActiveObjects();
            foreach (GameObject go in candidates)
            {
                GameObject found = MatchPath(go, parts);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject MatchPath(GameObject go, string[] parts)
        {
            if (go.name != parts[0])
            {
                return null;
            }
            GameObject current = go;
            for (int i = 1; i < parts.Length && (object)current != null; i++)
            {
                GameObject next = null;
                foreach (Transform child in current.rectTransform.children)
                {
                    if (child.owner.activeFlag && child.owner.name == parts[i])
                    {
                        next = child.owner;
                        break;
                    }
                }
                current = next;
            }
            return current;
        }

        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        // A component class by simple name; game assemblies are searched before this one.
        internal static Type FindComponentType(string name, bool monoBehaviourOnly)
        {
            string key = name + (monoBehaviourOnly ? "#mb" : "");
            Type found;
            if (typesByName.TryGetValue(key, out found))
            {
                return found;
            }
            Assembly engine = typeof(Engine).Assembly;
            IEnumerable<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !IsFrameworkAssembly(a))
                .OrderBy(a => a == engine ? 1 : 0);
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && CanAdd(t)
                        && (!monoBehaviourOnly || typeof(MonoBehaviour).IsAssignableFrom(t)))
                    {
                        typesByName[key] = t;
                        return t;
                    }
                }
            }
            return null;
        }

        private static bool IsFrameworkAssembly(Assembly a)
        {
            string n = a.GetName().Name ?? "";
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib"
                || n.StartsWith("Newtonsoft") || n.StartsWith("xunit") || n.StartsWith("testhost");
        }

        // ------------------------------------------------------------------ messages by name

        internal sealed class Messages
        {
            public MethodInfo Awake;
            public MethodInfo OnEnable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo FixedUpdate;
            public MethodInfo LateUpdate;
            public MethodInfo OnDisable;
            public MethodInfo OnDestroy;

            private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

            public static Messages For(Type t)
            {
                Messages m;
                if (!cache.TryGetValue(t, out m))
                {
                    m = new Messages
                    {
                        Awake = FindParameterless(t, "Awake"),
                        OnEnable = FindParameterless(t, "OnEnable"),
                        Start = FindParameterless(t, "Start"),
                        Update = FindParameterless(t, "Update"),
                        FixedUpdate = FindParameterless(t, "FixedUpdate"),
                        LateUpdate = FindParameterless(t, "LateUpdate"),
                        OnDisable = FindParameterless(t, "OnDisable"),
                        OnDestroy = FindParameterless(t, "OnDestroy")
                    };
                    cache[t] = m;
                }
                return m;
            }

            private static MethodInfo FindParameterless(Type t, string name)
            {
                MethodInfo m = FindMethod(t, name, false);
                return m != null && m.GetParameters().Length == 0 ? m : null;
            }
        }

        private static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache =
            new Dictionary<(Type, string, bool), MethodInfo>();

        // A method of that name taking zero or one parameter, any access, declared on the class or a base.
        internal static MethodInfo FindMethod(Type type, string name, bool preferParameter)
        {
            MethodInfo result;
            if (methodCache.TryGetValue((type, name, preferParameter), out result))
            {
                return result;
            }
            MethodInfo none = null;
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(object) && (none == null && one == null); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance
                    | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 0 && none == null)
                    {
                        none = m;
                    }
                    else if (count == 1 && one == null)
                    {
                        one = m;
                    }
                }
            }
            result = preferParameter ? (one ?? none) : (none ?? one);
            methodCache[(type, name, preferParameter)] = result;
            return result;
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            if (go.destroyed)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = FindMethod(c.GetType(), methodName, hasValue);
                if (m != null)
                {
                    received = true;
                    CallWith(c, m, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls m with value when it takes a parameter, without when it takes none.
        internal static void CallWith(object target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 1 ? new[] { Coerce(value, ps[0].ParameterType) } : null;
            Call(target, m, args);
        }

        private static object Coerce(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && (type.IsPrimitive || type.IsEnum || type == typeof(string)))
            {
                try
                {
                    return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
                }
                catch (Exception)
                {
                    return value;
                }
            }
            return value;
        }

        // Every callback into game code goes through here: an exception is logged and the loop goes on.
        // A method returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
