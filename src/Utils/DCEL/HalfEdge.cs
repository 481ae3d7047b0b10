using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.DCEL
{
    /// <summary>
    /// One direction of an edge: it starts at vertex and ends where its next edge starts. The
    /// polygon (if any) lies to its left.
    /// </summary>
    public class HalfEdge : DCELElement
    {
        /// <summary>
        /// Works on one edge of a walk; returning false stops the walk (or, for searches, selects
        /// the edge).
        /// </summary>
        public delegate bool EdgeOperation(HalfEdge edge);

        public Vertex vertex;
        public HalfEdge next;
        public HalfEdge sibling;
        public Polygon polygon;

        public HalfEdge(DoublyConnectedEdgeList dcel, Vertex vertex, Polygon polygon) : base(dcel)
        {
            this.vertex = vertex;
            this.polygon = polygon;
            vertex.edges.Add(this);
            dcel.edges.Add(this);
        }

        /// <summary>
        /// The vertex the edge ends at.
        /// </summary>
        public Vertex EndVertex => sibling != null ? sibling.vertex : next.vertex;

        /// <summary>
        /// From the start to the end of the edge, not normalized.
        /// </summary>
        public Vector2 Direction => EndVertex.position - vertex.position;

        public float GetLength() => Direction.magnitude;

        public float GetSqrLength() => Direction.sqrMagnitude;

        /// <summary>
        /// The point at t along the edge, 0 at the start and 1 at the end.
        /// </summary>
        public Vector2 GetPointAt(float t) => Vector2.LerpUnclamped(vertex.position, EndVertex.position, t);

        /// <summary>
        /// The direction turned 90 degrees counter-clockwise, as long as the edge; it points into
        /// the polygon of a counter-clockwise loop.
        /// </summary>
        public Vector2 GetLeftPerpendicular()
        {
            Vector2 direction = Direction;
            return new Vector2(-direction.y, direction.x);
        }

        /// <summary>
        /// The slope (dz/dx) of the perpendicular bisector of the edge.
        /// </summary>
        public float GetBisectorSlope()
        {
            Vector2 direction = Direction;
            return -direction.x / direction.y;
        }

        /// <summary>
        /// Calls operation for this edge and the following ones around the loop, until the loop is
        /// closed or the operation returns false.
        /// </summary>
        public void ForEachEdgeInLoop(EdgeOperation operation)
        {
            HalfEdge edge = this;
            int steps = 0;
            do
            {
                if (!operation(edge))
                {
                    return;
                }

                edge = edge.next;
            } while (edge != null && edge != this && ++steps <= dcel.edges.Count);
        }

        /// <summary>
        /// The first edge after this one around the loop (this one last) for which condition holds,
        /// or null.
        /// </summary>
        public HalfEdge FindNext(EdgeOperation condition)
        {
            HalfEdge edge = next;
            for (int steps = 0; edge != null && steps <= dcel.edges.Count; steps++)
            {
                if (condition(edge))
                {
                    return edge;
                }

                if (edge == this)
                {
                    break;
                }

                edge = edge.next;
            }

            return null;
        }

        /// <summary>
        /// The squared distance from the point to the edge.
        /// </summary>
        public float SqrDistanceToPoint(ref Vector2 point)
        {
            Vector2 a = vertex.position;
            Vector2 ab = EndVertex.position - a;
            float sqrLength = ab.sqrMagnitude;
            float t = sqrLength > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / sqrLength) : 0f;
            return (a + ab * t - point).sqrMagnitude;
        }

        public float CalculateLoopLength()
        {
            float length = 0f;
            ForEachEdgeInLoop(e =>
            {
                length += e.GetLength();
                return true;
            });
            return length;
        }

        /// <summary>
        /// Where this edge crosses the edges of the loop that starts at loopStart: the loop edge
        /// and the position of the crossing along this edge (0 at the start, 1 at the end).
        /// </summary>
        public List<Tuple<HalfEdge, float>> IntersectEdgeLoop(HalfEdge loopStart)
        {
            var result = new List<Tuple<HalfEdge, float>>();
            Vector2 p = vertex.position;
            Vector2 r = Direction;
            loopStart.ForEachEdgeInLoop(e =>
            {
                Vector2 q = e.vertex.position;
                Vector2 s = e.Direction;
                float denominator = r.x * s.y - r.y * s.x;
                if (denominator != 0f)
                {
                    Vector2 qp = q - p;
                    float t = (qp.x * s.y - qp.y * s.x) / denominator;
                    float u = (qp.x * r.y - qp.y * r.x) / denominator;
                    if (t >= 0f && t <= 1f && u >= 0f && u <= 1f)
                    {
                        result.Add(new Tuple<HalfEdge, float>(e, t));
                    }
                }

                return true;
            });
            return result;
        }

        /// <summary>
        /// The squared distance from the position to the loop that starts here, positive inside the
        /// loop and negative outside; also the closest loop edge and the position of the closest
        /// point along it.
        /// </summary>
        public float SignedSquareDistanceToAndClosestPointOnEdgeLoop(ref Vector2 position, out HalfEdge closestEdge, out float closestEdgeFraction)
        {
            Vector2 point = position;
            HalfEdge bestEdge = null;
            float bestFraction = 0f;
            float bestSqrDistance = float.MaxValue;
            bool inside = false;
            ForEachEdgeInLoop(e =>
            {
                Vector2 a = e.vertex.position;
                Vector2 b = e.EndVertex.position;
                Vector2 ab = b - a;
                float sqrLength = ab.sqrMagnitude;
                float t = sqrLength > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / sqrLength) : 0f;
                float sqrDistance = (a + ab * t - point).sqrMagnitude;
                if (sqrDistance < bestSqrDistance)
                {
                    bestSqrDistance = sqrDistance;
                    bestEdge = e;
                    bestFraction = t;
                }

                if ((a.y > point.y) != (b.y > point.y) && point.x < a.x + (point.y - a.y) / (b.y - a.y) * (b.x - a.x))
                {
                    inside = !inside;
                }

                return true;
            });

            closestEdge = bestEdge;
            closestEdgeFraction = bestFraction;
            return inside ? bestSqrDistance : -bestSqrDistance;
        }

        public float SignedSquareDistanceToEdgeLoop(ref Vector2 position)
        {
            return SignedSquareDistanceToAndClosestPointOnEdgeLoop(ref position, out _, out _);
        }

        /// <summary>
        /// Cuts the edge (and its sibling) in two at t; returns the new vertex in between. This edge
        /// then ends at the new vertex.
        /// </summary>
        public Vertex Split(float t)
        {
            var newVertex = new Vertex(dcel, GetPointAt(t));
            var secondHalf = new HalfEdge(dcel, newVertex, polygon);
            secondHalf.next = next;
            next = secondHalf;

            if (sibling != null)
            {
                HalfEdge oldSibling = sibling;
                var siblingSecondHalf = new HalfEdge(dcel, newVertex, oldSibling.polygon);
                siblingSecondHalf.next = oldSibling.next;
                oldSibling.next = siblingSecondHalf;

                sibling = siblingSecondHalf;
                siblingSecondHalf.sibling = this;
                secondHalf.sibling = oldSibling;
                oldSibling.sibling = secondHalf;
            }

            return newVertex;
        }

        /// <summary>
        /// Cuts the edge into equal pieces no longer than maxLength; returns the new vertices from
        /// the start to the end of the edge.
        /// </summary>
        public List<Vertex> Subdivide(float maxLength)
        {
            var newVertices = new List<Vertex>();
            int segments = maxLength > 0f ? Mathf.CeilToInt(GetLength() / maxLength) : 1;
            HalfEdge current = this;
            for (int remaining = segments; remaining > 1; remaining--)
            {
                newVertices.Add(current.Split(1f / remaining));
                current = current.next;
            }

            return newVertices;
        }

        /// <summary>
        /// Lets the edge start at another vertex.
        /// </summary>
        public void SetVertex(Vertex newVertex)
        {
            vertex.edges.Remove(this);
            vertex = newVertex;
            newVertex.edges.Add(this);
        }

        /// <summary>
        /// Merges the following edge into this one by dissolving the vertex between them; only
        /// possible where nothing else meets at that vertex.
        /// </summary>
        public bool Join(HalfEdge following)
        {
            if (following == null || following != next || following.vertex == vertex)
            {
                return false;
            }

            return following.vertex.Dissolve();
        }

        /// <summary>
        /// Removes the edge and its sibling; the edges around them are linked so that every loop
        /// stays closed.
        /// </summary>
        public void Unregister()
        {
            if (!IsValid())
            {
                return;
            }

            HalfEdge twin = sibling;
            if (twin != null && twin.IsValid())
            {
                HalfEdge beforeThis = Previous();
                HalfEdge beforeTwin = twin.Previous();
                if (beforeThis == twin && beforeTwin == this)
                {
                    // A lone segment: nothing else to relink.
                }
                else if (beforeThis == twin)
                {
                    beforeTwin.next = next;
                }
                else if (beforeTwin == this)
                {
                    beforeThis.next = twin.next;
                }
                else
                {
                    if (beforeThis != null)
                    {
                        beforeThis.next = twin.next;
                    }

                    if (beforeTwin != null)
                    {
                        beforeTwin.next = next;
                    }
                }

                twin.Detach();
            }
            else
            {
                HalfEdge before = Previous();
                if (before != null && before != this)
                {
                    before.next = next;
                }
            }

            Detach();
        }

        /// <summary>
        /// The edge whose next edge is this one.
        /// </summary>
        internal HalfEdge Previous()
        {
            HalfEdge edge = this;
            for (int steps = 0; edge != null && steps <= dcel.edges.Count; steps++)
            {
                if (edge.next == this)
                {
                    return edge;
                }

                edge = edge.next;
            }

            return null;
        }

        /// <summary>
        /// Takes the edge out of its vertex and the edge list without relinking other edges.
        /// </summary>
        internal void Detach()
        {
            if (!IsValid())
            {
                return;
            }

            vertex.edges.Remove(this);
            dcel.edges.Remove(this);
            if (sibling != null && sibling.sibling == this)
            {
                sibling.sibling = null;
            }

            if (polygon != null && polygon.firstEdge == this)
            {
                polygon.firstEdge = next != null && next != this && next.IsValid() && next.polygon == polygon ? next : null;
            }

            MarkUnregistered();
        }
    }
}
