using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.DCEL
{
    /// <summary>
    /// A point of the edge list; edges holds the half-edges that start here.
    /// </summary>
    public class Vertex : DCELElement
    {
        public Vector2 position;
        public readonly List<HalfEdge> edges = new List<HalfEdge>();

        public Vertex(DoublyConnectedEdgeList dcel, Vector2 position) : base(dcel)
        {
            this.position = position;
            dcel.vertices.Add(this);
        }

        /// <summary>
        /// Whether an edge connects this vertex and the other one.
        /// </summary>
        public bool IsAdjacentTo(Vertex other)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].EndVertex == other)
                {
                    return true;
                }
            }

            for (int i = 0; i < other.edges.Count; i++)
            {
                if (other.edges[i].EndVertex == this)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the vertex, every edge that touches it and every polygon that has such an edge.
        /// Edges of removed polygons stay without a polygon until the edge list is cleaned up.
        /// </summary>
        public void Unregister()
        {
            if (!IsValid())
            {
                return;
            }

            var outgoing = new List<HalfEdge>(edges);
            var incomingBorderEdges = new List<HalfEdge>();
            for (int i = 0; i < outgoing.Count; i++)
            {
                HalfEdge edge = outgoing[i];
                if (edge.sibling == null)
                {
                    HalfEdge before = edge.Previous();
                    if (before != null && before != edge && before.sibling == null)
                    {
                        incomingBorderEdges.Add(before);
                    }
                }
            }

            for (int i = 0; i < outgoing.Count; i++)
            {
                HalfEdge edge = outgoing[i];
                if (!edge.IsValid())
                {
                    continue;
                }

                edge.polygon?.Remove();
                edge.sibling?.polygon?.Remove();
                edge.Unregister();
            }

            for (int i = 0; i < incomingBorderEdges.Count; i++)
            {
                incomingBorderEdges[i].polygon?.Remove();
                incomingBorderEdges[i].Unregister();
            }

            edges.Clear();
            dcel.vertices.Remove(this);
            MarkUnregistered();
        }

        /// <summary>
        /// Removes a vertex that only links two edges, merging them into one edge between its
        /// neighbours. Returns false when other edges meet here.
        /// </summary>
        public bool Dissolve()
        {
            if (edges.Count == 2 && edges[0].sibling != null && edges[1].sibling != null)
            {
                HalfEdge toFirst = edges[0];
                HalfEdge toSecond = edges[1];
                HalfEdge fromFirst = toFirst.sibling;
                HalfEdge fromSecond = toSecond.sibling;
                if (fromFirst.vertex == fromSecond.vertex)
                {
                    return false;
                }

                // fromFirst ran to this vertex and went on along toSecond; it now runs on to the
                // second neighbour and continues with what followed toSecond (at a dead end that
                // is fromSecond, which then runs back). The same holds for fromSecond.
                fromFirst.next = toSecond.next;
                fromSecond.next = toFirst.next;

                if (toFirst.polygon != null && toFirst.polygon.firstEdge == toFirst)
                {
                    toFirst.polygon.firstEdge = fromSecond;
                }

                if (toSecond.polygon != null && toSecond.polygon.firstEdge == toSecond)
                {
                    toSecond.polygon.firstEdge = fromFirst;
                }

                toFirst.Detach();
                toSecond.Detach();
                fromFirst.sibling = fromSecond;
                fromSecond.sibling = fromFirst;
            }
            else if (edges.Count == 1 && edges[0].sibling == null)
            {
                // A vertex on a border loop: the edge that ends here takes over the outgoing one.
                HalfEdge outgoing = edges[0];
                HalfEdge before = outgoing.Previous();
                if (before == null || before == outgoing || before.sibling != null)
                {
                    return false;
                }

                before.next = outgoing.next;
                if (outgoing.polygon != null && outgoing.polygon.firstEdge == outgoing)
                {
                    outgoing.polygon.firstEdge = before;
                }

                outgoing.Detach();
            }
            else
            {
                return false;
            }

            edges.Clear();
            dcel.vertices.Remove(this);
            MarkUnregistered();
            return true;
        }

        public void SortEdgesCounterClockwise()
        {
            SortEdgesCounterClockwise(Vector2.right, null);
        }

        /// <summary>
        /// Sorts the edges counter-clockwise by their angle from the x axis; angles, when given,
        /// receives the sorted angles in radians (0 to 2 pi).
        /// </summary>
        public void SortEdgesCounterClockwise(float[] angles)
        {
            SortEdgesCounterClockwise(Vector2.right, angles);
        }

        /// <summary>
        /// Sorts the edges counter-clockwise by their angle from startDirection; angles, when
        /// given, receives the sorted angles in radians (0 to 2 pi).
        /// </summary>
        public void SortEdgesCounterClockwise(Vector2 startDirection, float[] angles)
        {
            float startAngle = Mathf.Atan2(startDirection.y, startDirection.x);
            var keyed = new List<KeyValuePair<float, HalfEdge>>(edges.Count);
            for (int i = 0; i < edges.Count; i++)
            {
                Vector2 direction = edges[i].Direction;
                float angle = Mathf.Atan2(direction.y, direction.x) - startAngle;
                while (angle < 0f)
                {
                    angle += 2f * Mathf.PI;
                }

                while (angle >= 2f * Mathf.PI)
                {
                    angle -= 2f * Mathf.PI;
                }

                keyed.Add(new KeyValuePair<float, HalfEdge>(angle, edges[i]));
            }

            keyed.Sort((a, b) => a.Key.CompareTo(b.Key));
            for (int i = 0; i < keyed.Count; i++)
            {
                edges[i] = keyed[i].Value;
                if (angles != null && i < angles.Length)
                {
                    angles[i] = keyed[i].Key;
                }
            }
        }
    }
}
