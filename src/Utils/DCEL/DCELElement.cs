namespace Utils.DCEL
{
    /// <summary>
    /// Common part of vertices, half-edges and polygons: the edge list they are registered in and
    /// data the user attaches to them.
    /// </summary>
    public abstract class DCELElement
    {
        /// <summary>
        /// Selects half-edges, e.g. the ones to draw.
        /// </summary>
        public delegate bool FilterCondition(HalfEdge edge);

        // Saved with the element (the sector DCEL is part of a savegame), so that a loaded element
        // still knows its edge list and whether it is registered there.
        [UnityEngine.SerializeField] protected readonly DoublyConnectedEdgeList dcel;
        [UnityEngine.SerializeField] private bool registered = true;

        public object userData;

        protected DCELElement(DoublyConnectedEdgeList dcel)
        {
            this.dcel = dcel;
        }

        public DoublyConnectedEdgeList GetDCEL()
        {
            return dcel;
        }

        /// <summary>
        /// False once the element was removed from its edge list.
        /// </summary>
        public bool IsValid()
        {
            return registered;
        }

        internal void MarkUnregistered()
        {
            registered = false;
        }
    }
}
