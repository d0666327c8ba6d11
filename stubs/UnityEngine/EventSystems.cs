// Stands in for UnityEngine.EventSystems: EventTrigger and its entries.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
        Drag
    }

    /// <summary>Entries the host's Trigger invokes by eventID.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();
    }
}
