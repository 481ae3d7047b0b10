/*
 * Holds the runtime record of an event running from an event chain, with one class per scope:
 * map-wide, sector, zone and single zone entity. Each subclass adds one id and passes the rest to
 * its base constructor. The base constructor asks the event service for a duration stored for this
 * chain and event, and falls back to the event's baseDuration when that value is negative. The
 * running and goal-check timers start at zero. eventCompletion and the IsSolved, IsDeclined,
 * IsCancelled and IsNotCompleted properties built on it record how the event ended.
 */
using Graph.EventGraph;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Graph.EventGraph.Goals;
using Framework.Services;
using Newtonsoft.Json;
using Service.EventService;
using Service.EventService.Events;
using Service.UI;
using UnityEngine;
using Event = Graph.EventGraph.Event;

namespace Service.EventService.Events
{
    /// <summary>
    /// Represents a general event on the map. This object is needed, since the game can build several sector-events, while only one general-event is running.
    /// </summary>
    [System.Serializable]
    public class GeneralEvent
    {
        /// <summary>
        /// Not serialized, so it is null after loading; the serialized currentEventChainIndex is
        /// kept alongside it.
        /// </summary>
        [System.NonSerialized]
        public Event currentEvent;

        public int currentEventChainIndex;

        public EventChain parentChain;

        /// <summary>
        /// Holds all localized textes, in all loaded languages
        /// </summary>
        [System.NonSerialized]
        public LocalizationPack currenLocalizationPack;

        /// <summary>
        /// Holds the index of the local localization pack for this chain.
        /// </summary>
        public int localizationPackIndex;

        public EventState eventState;

        public float duration;

        public float timeRunning; // time the event runs in seconds

        /// <summary>
        /// Reset to zero by the constructor, like timeRunning.
        /// </summary>
        public float timeSinceLastGoalCheck;

        /// <summary>
        /// Not set by the constructor, so it stays false until assigned elsewhere.
        /// </summary>
        public bool successOnTimeout;

        /// <summary>
        /// Not set by the constructor and defaults to the zero vector.
        /// </summary>
        public Vector3 worldPosition;

        public enum EventCompletion
        {
            NotSet,
            Solved,
            Declined,
            Cancelled

        }

        /// <summary>
        /// Starts as NotSet, the default enum value, because the constructor does not assign it, so
        /// IsNotCompleted is true for a new event.
        /// </summary>
        public EventCompletion eventCompletion;

        /// <summary>
        /// Return whether the event is cancelled
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return eventCompletion == EventCompletion.Cancelled;
            }
           
        }

        public bool IsDeclined
        {
            get
            {
                return eventCompletion == EventCompletion.Declined;
            }  
        }

        /// <summary>
        /// Return whether the event is solved
        /// </summary>
        public bool IsSolved
        {
            get
            {
                return eventCompletion == EventCompletion.Solved;
            }         
        }

        /// <summary>
        /// Return whether the event is not completed
        /// </summary>
        public bool IsNotCompleted
        {
            get
            {
                return eventCompletion == EventCompletion.NotSet;
            }
        }

        /// <summary>
        /// The event service is used only for the duration lookup and is not stored.
        /// </summary>
        public GeneralEvent(IEventService eventService, Event currentEvent, int eventIndex, EventChain parentChain, LocalizationPack localizationPack, int localizationPackIndex)
        {
            this.currentEvent = currentEvent;
            this.currentEventChainIndex = eventIndex;
            this.parentChain = parentChain;
            this.currenLocalizationPack = localizationPack;
            this.localizationPackIndex = localizationPackIndex;

            // Any negative result is replaced by the event's baseDuration, so -1 yields
            // baseDuration, while zero or positive values are kept as they are.
            duration = eventService.GetEventDuration(parentChain, currentEvent);
            if (duration < 0)
            {
                duration = currentEvent.baseDuration;
            }
            
            timeRunning = 0;
            timeSinceLastGoalCheck = 0;
        }
    }

    /// <summary>
    /// Adds only the sector id; all other state comes from GeneralEvent.
    /// </summary>
    public class SectorEvent : GeneralEvent
    {
        public int sectorId;

        public SectorEvent(IEventService eventService, int sectorId, Event currentEvent, int eventIndex, EventChain parentChain, LocalizationPack localizationPack, int localizationPackIndex) : base(eventService, currentEvent, eventIndex, parentChain, localizationPack, localizationPackIndex)
        {
            this.sectorId = sectorId;
        }
    }

    /// <summary>
    /// Derives from SectorEvent, so a zone event also carries its sector id.
    /// </summary>
    public class ZoneEvent : SectorEvent
    {
        public int zoneId;

        public ZoneEvent(IEventService eventService, int zoneId, int sectorId, Event currentEvent, int eventIndex, EventChain parentChain, LocalizationPack localizationPack, int localizationPackIndex) : base(eventService, sectorId, currentEvent, eventIndex, parentChain, localizationPack, localizationPackIndex)
        {
            this.zoneId = zoneId;
        }
    }

    /// <summary>
    /// Adds the entity id to the zone and sector ids; the constructor takes them in the order
    /// entity, zone, sector.
    /// </summary>
    public class ZoneEntityEvent : ZoneEvent
    {
        public int entity;

        public ZoneEntityEvent(IEventService eventService, int entity, int zoneId, int sectorId, Event currentEvent, int eventIndex, EventChain parentChain, LocalizationPack localizationPack, int localizationPackIndex) : base(eventService, zoneId, sectorId, currentEvent, eventIndex, parentChain, localizationPack, localizationPackIndex)
        {
            this.entity = entity;
        }
    }
}
