namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Plays an animation on an interactable, or on the explorer when animatedObject is empty.
    /// </summary>
    [System.Serializable]
    public class PlayAnimationEvent : POIEvent
    {
        public string animatedObject;
        public int animation;
        public bool loop;

        /// <summary>
        /// Animation played after it.
        /// </summary>
        public int nextAnimation;
    }
}
