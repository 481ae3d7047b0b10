namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A condition of a POI event or interaction point. Its check lives in the graph logic
    /// service, which picks it by the requirement's type.
    /// </summary>
    [System.Serializable]
    public abstract class Requirement
    {
        /// <summary>
        /// Whether a result may be kept until the expedition drops its cached results (which it
        /// does after every interaction and when something moves). Requirements on state that
        /// changes in between are not cachable.
        /// </summary>
        public virtual bool Cachable => true;
    }
}
