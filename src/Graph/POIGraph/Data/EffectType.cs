namespace Graph.POIGraph.Data
{
    /// <summary>
    /// Which part of an interactable's scene state is switched: its lights, its effects or both.
    /// </summary>
    public enum EffectType
    {
        both = 0,
        lights = 1,
        effects = 2
    }
}
