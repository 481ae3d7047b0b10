using System.Collections.Generic;
using UnityEngine;
using Utils.DCEL;

namespace Utils
{
    /// <summary>
    /// Builds the Voronoi diagram of circle centres inside a rectangle as an edge list: one
    /// polygon per site, tagged with a CircleUserData of its circle. Neighbouring cells share
    /// edges (siblings); edges on the rectangle have no sibling.
    /// </summary>
    public class VoronoiGenerator
    {
        public class CircleUserData
        {
            public MathHelpers.Circle2D circle;

            public CircleUserData(MathHelpers.Circle2D circle)
            {
                this.circle = circle;
            }
        }

        /// <summary>
        /// How the border between two sites is placed.
        /// </summary>
        public enum BisectorMetric
        {
            /// <summary>
            /// Halfway between the centres (euclidean distance).
            /// </summary>
            Voronoi,
        }

        private readonly Rect bounds;
        private DoublyConnectedEdgeList dcel;

        public DoublyConnectedEdgeList DCEL => dcel;

        /// <summary>
        /// Euclidean Voronoi is the only metric, so the cells need nothing from it.
        /// </summary>
        public VoronoiGenerator(Rect bounds, BisectorMetric metric)
        {
            this.bounds = bounds;
        }

        public void Build(IList<MathHelpers.Circle2D> sites)
        {
            dcel = new DoublyConnectedEdgeList();
            float tolerance = 1e-4f * Mathf.Max(bounds.width, bounds.height);
            var createdVertices = new List<Vertex>();
            var edgeLookup = new Dictionary<(Vertex, Vertex), HalfEdge>();

            for (int i = 0; i < sites.Count; i++)
            {
                List<Vector2> cell = CalculateCell(sites, i);
                var loopVertices = new List<Vertex>(cell.Count);
                for (int k = 0; k < cell.Count; k++)
                {
                    Vertex vertex = FindOrCreateVertex(cell[k], tolerance, createdVertices);
                    if (loopVertices.Count == 0 || loopVertices[loopVertices.Count - 1] != vertex)
                    {
                        loopVertices.Add(vertex);
                    }
                }

                if (loopVertices.Count > 1 && loopVertices[0] == loopVertices[loopVertices.Count - 1])
                {
                    loopVertices.RemoveAt(loopVertices.Count - 1);
                }

                if (loopVertices.Count < 3)
                {
                    continue;
                }

                Polygon polygon = dcel.CreatePolygon(loopVertices);
                polygon.userData = new CircleUserData(sites[i]);
                polygon.ForEachEdge(e =>
                {
                    Vertex end = e.next.vertex;
                    if (edgeLookup.TryGetValue((end, e.vertex), out HalfEdge opposite))
                    {
                        e.sibling = opposite;
                        opposite.sibling = e;
                    }
                    else
                    {
                        edgeLookup[(e.vertex, end)] = e;
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// The cell of site index: the bounds cut by the border to every other site, counter-
        /// clockwise.
        /// </summary>
        private List<Vector2> CalculateCell(IList<MathHelpers.Circle2D> sites, int index)
        {
            var cell = new List<Vector2>
            {
                new Vector2(bounds.xMin, bounds.yMin),
                new Vector2(bounds.xMax, bounds.yMin),
                new Vector2(bounds.xMax, bounds.yMax),
                new Vector2(bounds.xMin, bounds.yMax),
            };

            Vector2 site = sites[index].center;
            for (int j = 0; j < sites.Count && cell.Count > 0; j++)
            {
                Vector2 other = sites[j].center;
                if (j == index || other == site)
                {
                    continue;
                }

                Vector2 normal = other - site;
                float limit = Vector2.Dot((site + other) * 0.5f, normal);
                cell = ClipByHalfPlane(cell, normal, limit);
            }

            return cell;
        }

        /// <summary>
        /// Keeps the part of the polygon where dot(point, normal) is at most limit.
        /// </summary>
        private static List<Vector2> ClipByHalfPlane(List<Vector2> polygon, Vector2 normal, float limit)
        {
            var result = new List<Vector2>(polygon.Count + 1);
            for (int i = 0; i < polygon.Count; i++)
            {
                Vector2 a = polygon[i];
                Vector2 b = polygon[(i + 1) % polygon.Count];
                float da = Vector2.Dot(a, normal) - limit;
                float db = Vector2.Dot(b, normal) - limit;
                if (da <= 0f)
                {
                    result.Add(a);
                }

                if ((da < 0f && db > 0f) || (da > 0f && db < 0f))
                {
                    result.Add(a + (b - a) * (da / (da - db)));
                }
            }

            return result;
        }

        private Vertex FindOrCreateVertex(Vector2 position, float tolerance, List<Vertex> createdVertices)
        {
            float sqrTolerance = tolerance * tolerance;
            for (int i = 0; i < createdVertices.Count; i++)
            {
                if ((createdVertices[i].position - position).sqrMagnitude <= sqrTolerance)
                {
                    return createdVertices[i];
                }
            }

            var vertex = new Vertex(dcel, position);
            createdVertices.Add(vertex);
            return vertex;
        }
    }
}
