using System.Collections.Generic;
using UnityEngine;

namespace Utils.DCEL
{
    /// <summary>
    /// A face of the edge list, bounded by the loop of edges that starts at firstEdge.
    /// </summary>
    public class Polygon : DCELElement
    {
        public HalfEdge firstEdge;

        public Polygon(DoublyConnectedEdgeList dcel) : base(dcel)
        {
            dcel.polygons.Add(this);
        }

        public void ForEachEdge(HalfEdge.EdgeOperation operation)
        {
            firstEdge?.ForEachEdgeInLoop(operation);
        }

        /// <summary>
        /// Whether the point lies inside the polygon (even-odd rule).
        /// </summary>
        public bool ContainsPoint(ref Vector2 point)
        {
            if (firstEdge == null)
            {
                return false;
            }

            Vector2 p = point;
            bool inside = false;
            ForEachEdge(e =>
            {
                Vector2 a = e.vertex.position;
                Vector2 b = e.EndVertex.position;
                if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) / (b.y - a.y) * (b.x - a.x))
                {
                    inside = !inside;
                }

                return true;
            });
            return inside;
        }

        /// <summary>
        /// The bounding box of the polygon: x and y hold the minimum, z and w the maximum corner.
        /// </summary>
        public Vector4 CalculateBounds()
        {
            var bounds = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            ForEachEdge(e =>
            {
                Vector2 p = e.vertex.position;
                bounds.x = Mathf.Min(bounds.x, p.x);
                bounds.y = Mathf.Min(bounds.y, p.y);
                bounds.z = Mathf.Max(bounds.z, p.x);
                bounds.w = Mathf.Max(bounds.w, p.y);
                return true;
            });
            return bounds;
        }

        /// <summary>
        /// The distance from the point to the closest edge of the polygon.
        /// </summary>
        public float DistanceToNearestEdge(Vector2 point)
        {
            float best = float.MaxValue;
            ForEachEdge(e =>
            {
                best = Mathf.Min(best, e.SqrDistanceToPoint(ref point));
                return true;
            });
            return best == float.MaxValue ? float.MaxValue : Mathf.Sqrt(best);
        }

        /// <summary>
        /// Adds the polygons that share an edge with this one to the list (each once).
        /// </summary>
        public void GetAdjacentPolygons(List<Polygon> adjacentPolygons)
        {
            ForEachEdge(e =>
            {
                Polygon other = e.sibling?.polygon;
                if (other != null && other != this && !adjacentPolygons.Contains(other))
                {
                    adjacentPolygons.Add(other);
                }

                return true;
            });
        }

        /// <summary>
        /// Merges a neighbouring polygon into this one: the edges between them are removed and the
        /// other polygon's edges become this polygon's. Returns false (and changes nothing) when the
        /// two do not share an edge; joined is set once a merge happened.
        /// </summary>
        public bool Join(Polygon other, ref bool joined)
        {
            if (other == null || other == this || !other.IsValid() || firstEdge == null)
            {
                return false;
            }

            var shared = new List<HalfEdge>();
            HalfEdge keptEdge = null;
            ForEachEdge(e =>
            {
                if (e.sibling != null && e.sibling.polygon == other)
                {
                    shared.Add(e);
                }
                else if (keptEdge == null)
                {
                    keptEdge = e;
                }

                return true;
            });

            if (shared.Count == 0)
            {
                return false;
            }

            other.ForEachEdge(e =>
            {
                if (keptEdge == null && e.sibling?.polygon != this)
                {
                    keptEdge = e;
                }

                e.polygon = this;
                return true;
            });

            var touchedVertices = new List<Vertex>();
            for (int i = 0; i < shared.Count; i++)
            {
                touchedVertices.Add(shared[i].vertex);
                touchedVertices.Add(shared[i].EndVertex);
                shared[i].Unregister();
            }

            for (int i = 0; i < touchedVertices.Count; i++)
            {
                if (touchedVertices[i].IsValid() && touchedVertices[i].edges.Count == 0)
                {
                    touchedVertices[i].Unregister();
                }
            }

            firstEdge = keptEdge;
            other.firstEdge = null;
            dcel.polygons.Remove(other);
            other.MarkUnregistered();
            joined = true;
            return true;
        }

        /// <summary>
        /// Connects a new vertex at the site with every vertex of the polygon, turning the polygon
        /// into a fan of triangles (this polygon becomes the first of them). Returns the new vertex;
        /// each of its edges belongs to one of the triangles.
        /// </summary>
        public Vertex ConvertToTriangleFan(ref Vector2 site)
        {
            var loop = new List<HalfEdge>();
            ForEachEdge(e =>
            {
                loop.Add(e);
                return true;
            });

            var center = new Vertex(dcel, site);
            int count = loop.Count;
            var toCenter = new HalfEdge[count];
            var fromCenter = new HalfEdge[count];
            for (int i = 0; i < count; i++)
            {
                Polygon triangle = i == 0 ? this : new Polygon(dcel);
                HalfEdge outer = loop[i];
                HalfEdge following = loop[(i + 1) % count];
                toCenter[i] = new HalfEdge(dcel, following.vertex, triangle);
                fromCenter[i] = new HalfEdge(dcel, center, triangle);
                outer.polygon = triangle;
                outer.next = toCenter[i];
                toCenter[i].next = fromCenter[i];
                fromCenter[i].next = outer;
                triangle.firstEdge = outer;
            }

            for (int i = 0; i < count; i++)
            {
                HalfEdge partner = fromCenter[(i + 1) % count];
                toCenter[i].sibling = partner;
                partner.sibling = toCenter[i];
            }

            return center;
        }

        /// <summary>
        /// Cuts the polygon into triangles (ear clipping); this polygon becomes the last of them.
        /// </summary>
        public void Triangulate()
        {
            var loop = new List<HalfEdge>();
            ForEachEdge(e =>
            {
                loop.Add(e);
                return true;
            });

            float area = 0f;
            for (int i = 0; i < loop.Count; i++)
            {
                Vector2 a = loop[i].vertex.position;
                Vector2 b = loop[(i + 1) % loop.Count].vertex.position;
                area += a.x * b.y - b.x * a.y;
            }

            float orientation = area >= 0f ? 1f : -1f;
            int guard = loop.Count * loop.Count;
            while (loop.Count > 3 && guard-- > 0)
            {
                bool clipped = false;
                for (int i = 0; i < loop.Count; i++)
                {
                    HalfEdge incoming = loop[i];
                    HalfEdge outgoing = loop[(i + 1) % loop.Count];
                    Vector2 a = incoming.vertex.position;
                    Vector2 b = outgoing.vertex.position;
                    Vector2 c = outgoing.EndVertex.position;
                    if (Cross(b - a, c - b) * orientation <= 0f || AnyPointInTriangle(loop, a, b, c, i))
                    {
                        continue;
                    }

                    // Cut off the ear a-b-c with a diagonal from c back to a.
                    HalfEdge following = loop[(i + 2) % loop.Count];
                    var ear = new Polygon(dcel);
                    var diagonalInEar = new HalfEdge(dcel, outgoing.EndVertex, ear);
                    var diagonalInRest = new HalfEdge(dcel, incoming.vertex, this);
                    diagonalInEar.sibling = diagonalInRest;
                    diagonalInRest.sibling = diagonalInEar;
                    HalfEdge before = loop[(i - 1 + loop.Count) % loop.Count];
                    outgoing.next = diagonalInEar;
                    diagonalInEar.next = incoming;
                    incoming.polygon = ear;
                    outgoing.polygon = ear;
                    ear.firstEdge = incoming;
                    before.next = diagonalInRest;
                    diagonalInRest.next = following;
                    firstEdge = diagonalInRest;

                    loop[i] = diagonalInRest;
                    loop.RemoveAt((i + 1) % loop.Count == 0 ? 0 : i + 1);
                    clipped = true;
                    break;
                }

                if (!clipped)
                {
                    break;
                }
            }
        }

        internal void Remove()
        {
            if (!IsValid())
            {
                return;
            }

            ForEachEdge(e =>
            {
                if (e.polygon == this)
                {
                    e.polygon = null;
                }

                return true;
            });
            dcel.polygons.Remove(this);
            MarkUnregistered();
        }

        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        private static bool AnyPointInTriangle(List<HalfEdge> loop, Vector2 a, Vector2 b, Vector2 c, int earIndex)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                if (i == earIndex || i == (earIndex + 1) % loop.Count || i == (earIndex + 2) % loop.Count)
                {
                    continue;
                }

                Vector2 p = loop[i].vertex.position;
                float d1 = Cross(b - a, p - a);
                float d2 = Cross(c - b, p - b);
                float d3 = Cross(a - c, p - c);
                bool hasNegative = d1 < 0f || d2 < 0f || d3 < 0f;
                bool hasPositive = d1 > 0f || d2 > 0f || d3 > 0f;
                if (!(hasNegative && hasPositive))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
