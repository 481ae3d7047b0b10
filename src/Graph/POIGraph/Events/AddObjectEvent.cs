using System.Collections.Generic;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Shows hidden interactables (IDs).
    /// </summary>
    [System.Serializable]
    public class AddObjectEvent : POIEvent
    {
        public List<string> objectsToAdd = new List<string>();
    }
}
