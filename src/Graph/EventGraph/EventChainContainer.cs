using System.Collections.Generic;
using Graph.EventGraph.Data;
using Graph.EventGraph.Goals;

namespace Graph.EventGraph
{
    /// <summary>
    /// An event chain as shipped by a mod: its first event (the rest hang off its next links),
    /// when and how often it may be offered, and the goals (filter) the region has to fulfil for
    /// the chain to start there.
    /// </summary>
    [System.Serializable]
    public class EventChainContainer
    {
        /// <summary>
        /// Unique across all mods; saves refer to the chain by it.
        /// </summary>
        public int id;

        public Event firstEvent;

        public TriggerTime triggerTime;
        public EventFlag flags;
        public List<EventFlagData> eventFlagData = new List<EventFlagData>();

        /// <summary>
        /// Goals checked on a region before the chain may start there.
        /// </summary>
        public List<Goal> filter = new List<Goal>();

        /// <summary>
        /// Only one instance of the chain may run at a time.
        /// </summary>
        public bool unique;

        /// <summary>
        /// The chain runs once per game and does not return to the pool when it ends.
        /// </summary>
        public bool oneShot;

        /// <summary>
        /// Seconds before the chain may start again in the region it ended in.
        /// </summary>
        public float cooldown;

        /// <summary>
        /// The chain's goals point the player to the relevant UI (tutorial chains).
        /// </summary>
        public bool enableUIHighlighting;

        /// <summary>
        /// The character (random ID) who presents the chain's events.
        /// </summary>
        public int character;
    }
}
