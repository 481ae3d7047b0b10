using System.Collections.Generic;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Graph.EventGraph.Goals;

namespace Graph.EventGraph
{
    /// <summary>
    /// One node of an event chain: the goals the player has to reach, what happens when the
    /// event starts, succeeds, fails or is declined, and the events that follow on success
    /// (nextEvent) and on failure (nextFailEvent). A null next event ends the chain.
    /// </summary>
    [System.Serializable]
    public class Event
    {
        /// <summary>
        /// The regions the event may run in.
        /// </summary>
        public TriggerRegion triggerRegion;

        /// <summary>
        /// Seconds the event runs before it fails; negative for no time limit.
        /// </summary>
        public float baseDuration = -1f;

        public List<LocalizationPack> locaPacks = new List<LocalizationPack>();

        /// <summary>
        /// All of them must be fulfilled for the event to succeed.
        /// </summary>
        public List<Goal> goals = new List<Goal>();

        /// <summary>
        /// Run when the player has accepted the event.
        /// </summary>
        public List<Consequence> initialConsequences = new List<Consequence>();

        /// <summary>
        /// Run when the event is solved.
        /// </summary>
        public List<Consequence> consequences = new List<Consequence>();

        /// <summary>
        /// Run when the event is cancelled.
        /// </summary>
        public List<Consequence> failConsequences = new List<Consequence>();

        /// <summary>
        /// Run when the player declines the event.
        /// </summary>
        public List<Consequence> declineConsequences = new List<Consequence>();

        public Event nextEvent;
        public Event nextFailEvent;
    }
}
