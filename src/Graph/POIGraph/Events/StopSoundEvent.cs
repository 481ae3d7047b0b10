namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Stops the sounds of an interactable (empty for none) and the sound soundToStop (SoundType.None
    /// for none).
    /// </summary>
    [System.Serializable]
    public class StopSoundEvent : POIEvent
    {
        public string interactable;
        public int soundToStop;
    }
}
