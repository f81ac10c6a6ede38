// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0>.
// Listeners added while the host builds a scene or prefab count as the editor's persistent listeners:
// Instantiate copies them (retargeted into the copy) and RemoveAllListeners keeps them, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private struct Listener
        {
            public Delegate call;
            public bool persistent;
        }

        private readonly List<Listener> listeners = new List<Listener>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(new Listener { call = call, persistent = Engine.Building });
            }
        }

        protected void RemoveCall(Delegate call)
        {
            // Only the first matching runtime listener is removed, so a delegate added twice needs
            // two calls. Unity's RemoveListener drops every runtime listener with the same target
            // and method.
            int i = listeners.FindIndex(l => !l.persistent && Equals(l.call, call));
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        public void RemoveAllListeners()
        {
            listeners.RemoveAll(l => !l.persistent);
        }

        // Each listener runs in turn, but none whose target object has been destroyed; an exception is
        // logged and the next listener still runs.
        protected void InvokeAll(Action<Delegate> invoke)
        {
            foreach (Listener l in listeners.ToArray())
            {
                if (l.call.Target is Object target && target == null)
                {
                    continue;
                }
                try
                {
                    invoke(l.call);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal UnityEventBase CloneFor(IDictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Listener l in listeners)
            {
                if (l.persistent)
                {
                    copy.listeners.Add(new Listener { call = Retarget(l.call, map), persistent = true });
                }
            }
            return copy;
        }

        // A method on an object of the copied tree moves to its copy; a lambda gets a copy of its captured
        // variables with such objects replaced.
        private static Delegate Retarget(Delegate call, IDictionary<object, object> map)
        {
            object target = call.Target;
            if (target == null)
            {
                return call;
            }
            object mapped;
            if (map.TryGetValue(target, out mapped))
            {
                return Delegate.CreateDelegate(call.GetType(), mapped, call.Method);
            }
            // Unity can store persistent calls only to methods on serialized Objects, so lambdas
            // are never copied by Instantiate there. Here a lambda's captured fields, through a
            // few levels of nested closures, are copied and remapped into the new tree.
            object closure = RetargetClosure(target, map, 0);
            return ReferenceEquals(closure, target) ? call : Delegate.CreateDelegate(call.GetType(), closure, call.Method);
        }

        private static object RetargetClosure(object closure, IDictionary<object, object> map, int depth)
        {
            Type type = closure.GetType();
            if (depth > 4 || !type.IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                return closure;
            }
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object copy = null;
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(closure);
                object replacement;
                if (value == null || !map.TryGetValue(value, out replacement))
                {
                    replacement = value == null ? null : RetargetClosure(value, map, depth + 1);
                }
                if (!ReferenceEquals(replacement, value))
                {
                    if (copy == null)
                    {
                        copy = RuntimeHelpers.GetUninitializedObject(type);
                        foreach (FieldInfo g in fields)
                        {
                            g.SetValue(copy, g.GetValue(closure));
                        }
                    }
                    f.SetValue(copy, replacement);
                }
            }
            return copy ?? closure;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokeAll(d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
