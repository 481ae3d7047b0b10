using Graph.POIGraph.Data;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Switches an interactable's lights and/or effects to the scene state at index.
    /// </summary>
    [System.Serializable]
    public class SetEffectSceneEvent : POIEvent
    {
        public string interactable;
        public EffectType effectType;
        public int index;
    }
}
