// Stand-in for Unity's Component, Behaviour and MonoBehaviour: access to the owning object, enabled,
// coroutines, Invoke by name and print. Lifecycle messages are called by the Engine, found by name.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        // Set by the Engine while it creates a component, so the constructor already sees its object.
        [ThreadStatic]
        internal static GameObject constructingOwner;

        internal GameObject owner;
        internal bool placeholdersFilled;

        public Component()
        {
            owner = constructingOwner;
        }

        internal override bool Alive
        {
            get { return !destroyed && (object)owner != null && !owner.destroyed; }
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return (object)owner == null ? null : owner.rectTransform; }
        }

        public override string name
        {
            get { return (object)owner == null ? base.name : owner.name; }
            set
            {
                if ((object)owner == null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            owner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                // Only a MonoBehaviour is passed on to the Engine. For any other behaviour the
                // flag is just stored, so disabling an AudioSource here leaves isPlaying true. In
                // Unity, a disabled AudioSource stops its sound.
                if (this is MonoBehaviour mb)
                {
                    Engine.ReconcileBehaviour(mb);
                }
            }
        }

        internal bool IsActiveAndEnabled
        {
            get { return m_Enabled && Alive && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool awaking;          // inside its Awake: a reparent there must not enable it yet
        internal bool enableCalled;     // OnEnable ran and OnDisable has not since
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scheduler.StopCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Scheduler.StopCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Scheduler.Invoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Scheduler.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Scheduler.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return Scheduler.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Scheduler.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
