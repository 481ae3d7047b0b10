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

        protected readonly DoublyConnectedEdgeList dcel;
        private bool registered = true;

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
