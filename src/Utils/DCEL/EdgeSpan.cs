using System.Collections.Generic;

namespace Utils.DCEL
{
    /// <summary>
    /// A run of edges: from end1 along the next edges up to end2, whose start vertex is the last
    /// vertex of the run. Two spans are equal when they link the same two vertices, in either
    /// direction.
    /// </summary>
    public class EdgeSpan : IEqualityComparer<EdgeSpan>
    {
        public HalfEdge end1;
        public HalfEdge end2;

        public EdgeSpan(HalfEdge end1, HalfEdge end2)
        {
            this.end1 = end1;
            this.end2 = end2;
        }

        public bool HasEnd(HalfEdge edge)
        {
            return edge != null && (edge == end1 || edge == end2);
        }

        /// <summary>
        /// Calls operation for each edge of the run until it returns false; with collectLastVertex
        /// it is also called for end2, so the last vertex is visited too.
        /// </summary>
        public void ForEachEdge(HalfEdge.EdgeOperation operation, bool collectLastVertex = false)
        {
            HalfEdge edge = end1;
            int limit = end1 == null ? 0 : end1.GetDCEL().edges.Count;
            for (int steps = 0; edge != null && steps <= limit; steps++)
            {
                if (edge == end2)
                {
                    if (collectLastVertex)
                    {
                        operation(edge);
                    }

                    return;
                }

                if (!operation(edge))
                {
                    return;
                }

                edge = edge.next;
            }
        }

        public List<Vertex> GetVertexList(bool collectLastVertex = false)
        {
            var result = new List<Vertex>();
            ForEachEdge(e =>
            {
                result.Add(e.vertex);
                return true;
            }, collectLastVertex);
            return result;
        }

        public List<HalfEdge> GetEdgeList(bool collectLastEdge = false)
        {
            var result = new List<HalfEdge>();
            ForEachEdge(e =>
            {
                result.Add(e);
                return true;
            }, collectLastEdge);
            return result;
        }

        /// <summary>
        /// The number of edges from end1 to end2.
        /// </summary>
        public int GetSegmentCount()
        {
            int count = 0;
            ForEachEdge(e =>
            {
                count++;
                return true;
            });
            return count;
        }

        public float GetLength()
        {
            float length = 0f;
            ForEachEdge(e =>
            {
                length += e.GetLength();
                return true;
            });
            return length;
        }

        /// <summary>
        /// The point at normalizedPosition (0..1) of the run's length: the edge it lies on and how
        /// far along that edge it is (0..1). A run without length leaves both as they are.
        /// </summary>
        public void GetPositionOnEdgeAt(float normalizedPosition, ref HalfEdge edge, ref float normalizedDist)
        {
            float target = normalizedPosition * GetLength();
            float walked = 0f;
            HalfEdge foundEdge = null;
            float foundDist = 0f;
            ForEachEdge(e =>
            {
                float edgeLength = e.GetLength();
                foundEdge = e;
                if (walked + edgeLength >= target)
                {
                    foundDist = edgeLength > 0f ? (target - walked) / edgeLength : 0f;
                    return false;
                }

                // past the last edge through rounding: the end of the last edge
                foundDist = 1f;
                walked += edgeLength;
                return true;
            });

            if (foundEdge != null)
            {
                edge = foundEdge;
                normalizedDist = foundDist;
            }
        }

        public bool Equals(EdgeSpan a, EdgeSpan b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a == null || b == null || a.end1 == null || a.end2 == null || b.end1 == null || b.end2 == null)
            {
                return false;
            }

            return (a.end1.vertex == b.end1.vertex && a.end2.vertex == b.end2.vertex)
                || (a.end1.vertex == b.end2.vertex && a.end2.vertex == b.end1.vertex);
        }

        public int GetHashCode(EdgeSpan span)
        {
            int hash1 = span?.end1?.vertex?.GetHashCode() ?? 0;
            int hash2 = span?.end2?.vertex?.GetHashCode() ?? 0;
            return hash1 ^ hash2;
        }
    }
}
