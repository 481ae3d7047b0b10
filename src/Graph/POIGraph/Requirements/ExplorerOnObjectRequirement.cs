namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// An explorer stands on an interactable (ID), or with hasToBeOn off, none does.
    /// </summary>
    [System.Serializable]
    public class ExplorerOnObjectRequirement : Requirement
    {
        public string targetObject;
        public bool hasToBeOn;

        /// <summary>
        /// Explorers walk on and off without anything dropping the cached results.
        /// </summary>
        public override bool Cachable => false;
    }
}
