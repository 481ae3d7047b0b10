/*
 * Serializable POI event data naming interactables to hide; the graph logic service applies it by
 * type.
 */
using System.Collections.Generic;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Hides interactables (IDs).
    /// </summary>
    [System.Serializable]
    public class RemoveObjectEvent : POIEvent
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<string> objectsToRemove = new List<string>();
    }
}
