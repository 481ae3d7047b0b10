namespace Graph.POIGraph.Data
{
    /// <summary>
    /// Progress of a story item of an expedition. Items start in Initial: not found yet, shown
    /// as unknown.
    /// </summary>
    public enum ItemState
    {
        Initial = 0,

        /// <summary>
        /// Not shown at all.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Found; it can be brought to its interactable.
        /// </summary>
        Active = 2,

        /// <summary>
        /// Found, but it cannot be handed in yet.
        /// </summary>
        NotSubmittable = 3,

        /// <summary>
        /// Handed in.
        /// </summary>
        Completed = 4,
    }
}
