using Graph.EventGraph;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Service.Audio;
using Service.Building;
using Framework;
using Framework.Services;
using Newtonsoft.Json;
using Service.UI;
using Service.Zone;
using UnityEngine;
using Event = Graph.EventGraph.Event;

namespace Service.EventService.Events
{
    /// <summary>
    /// Holds an EventChain and data for it's events.
    /// </summary>
	[System.Serializable]
    public class EventChain
    {
        // The event data assigned to this object. 
        public EventChainContainer eventChainData;

        /// <summary>
        /// The events are not saved. They are rebuilt from eventChainData by InitNonSerializedData,
        /// which has to run after loading before any index lookup.
        /// </summary>
        [System.NonSerialized]
        private List<Event> events;

        public EventCategory category;

        /// <summary>
        /// Storage for arbitrary data for each event node
        /// </summary>
        [UnityEngine.SerializeField]
        private Dictionary<int, Dictionary<string, object>> valueStorageForEventIndex;

        public bool readdAfterComplete = true;

        /// <summary>
        /// Holds an EventChain and data for it's events
        /// </summary>
        public EventChain(EventChainContainer eventChainData, EventCategory category)
        {
            this.eventChainData = eventChainData;
            this.category = category;
            this.valueStorageForEventIndex = new Dictionary<int, Dictionary<string, object>>();

            InitNonSerializedData();
        }

        public void InitNonSerializedData()
        {
            this.events = new List<Event>();

            // The order of extraction fixes each event's index. Node values and saved durations
            // are keyed by that index, so changing the traversal order breaks saved data.
            ExtractEvents(eventChainData.firstEvent, ref events);
        }

        [OnDeserialized]
        private void OnDeserialized()
        {
            // Older saves may lack this storage. It is recreated so GetValue and SetValue never
            // meet a null dictionary.
            if(valueStorageForEventIndex == null)
            {
                valueStorageForEventIndex = new Dictionary<int, Dictionary<string, object>>();
            }
        }

        /// <summary>
        /// Gets the nodeIndex of the specified event;
        /// </summary>
        public int GetEventIndex(Event requestedEvent)
        {
            // Returns -1 when the event is not part of this chain.
            return events.IndexOf(requestedEvent);
        }

        /// <summary>
        /// Gets the event at the given index.
        /// </summary>
        public Event GetEvent(int index)
        {
            // Out-of-range indices give null instead of throwing.
            if (events.Count <= index || index < 0)
                return null;

            return events[index];
        }

        /// <summary>
        /// Recursively extracts all events from the given event and its next events.
        /// </summary>
        private void ExtractEvents(Event eventToAdd, ref List<Event> extractedEvents)
        {
            // This guard stops loops in the graph, and it keeps an event reached by both the
            // success and the fail branch at its first index.
            if (extractedEvents.Contains(eventToAdd))
                return;

            extractedEvents.Add(eventToAdd);

            // The success branch is walked before the fail branch, depth first.
            if (eventToAdd.nextEvent != null)
            {
                ExtractEvents(eventToAdd.nextEvent, ref extractedEvents);
            }

            if (eventToAdd.nextFailEvent != null)
            {
                ExtractEvents(eventToAdd.nextFailEvent, ref extractedEvents);
            }

        }

        /// <summary>
        /// Retrieves a value stored for a specific node/index
        /// </summary>
        public object GetValue(int nodeIndex, string name)
        {
            Dictionary<string, object> storage;
            if (valueStorageForEventIndex.TryGetValue(nodeIndex, out storage))
            {
                object v;
                // A missing name leaves v null, so a stored null and a missing entry look the same
                // to the caller.
                storage.TryGetValue(name, out v);
                return v;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Sets a value for a specific node index
        /// </summary>
        public void SetValue(int nodeIndex, string name, object value)
        {
            Dictionary<string, object> storage;
            if (!valueStorageForEventIndex.TryGetValue(nodeIndex, out storage))
            {
                // The inner dictionary is created on first write, so reads never need one to
                // exist.
                valueStorageForEventIndex[nodeIndex] = storage = new Dictionary<string, object>();
            }

            storage[name] = value;
        }
    }
}
