namespace Graph.EventGraph.Data
{
    /// <summary>
    /// One set of texts (localization hashes) for an event; an event picks one of its packs at
    /// random when it starts. A hash of 0 means the event has no text for that step, and the
    /// step is passed without waiting for the player.
    /// </summary>
    [System.Serializable]
    public class LocalizationPack
    {
        public int title;
        public int acceptance;
        public int intro;
        public int solved;
        public int failed;
    }
}
