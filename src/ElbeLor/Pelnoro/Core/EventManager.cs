/*
 * Named events: listeners register under an event name and TriggerEvent calls them all. Stopping
 * a listener that was never added does nothing.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace ElbeLor.Pelnoro.Core
{
    public class EventManager
    {
        private static EventManager instance;
        /// <summary>
        /// One UnityEvent per event name, created by the first StartListening for that name. Names
        /// are case-sensitive keys and are never removed, even after their last listener stops.
        /// </summary>
        private Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent>();

        public static EventManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // A plain object, not a MonoBehaviour, so it and its listeners persist across
                    // scene loads.
                    instance = new EventManager();
                }
                return instance;
            }
        }

        public void StartListening(string eventName, UnityAction listener)
        {
            UnityEvent thisEvent;
            if (!events.TryGetValue(eventName, out thisEvent))
            {
                thisEvent = new UnityEvent();
                events.Add(eventName, thisEvent);
            }
            // Adding the same listener twice makes it run twice per trigger.
            thisEvent.AddListener(listener);
        }

        public void StopListening(string eventName, UnityAction listener)
        {
            UnityEvent thisEvent;
            if (events.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }

        public void TriggerEvent(string eventName)
        {
            UnityEvent thisEvent;
            // An event that never had a listener is ignored. Listeners run synchronously, before
            // TriggerEvent returns.
            if (events.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.Invoke();
            }
        }
    }
}
