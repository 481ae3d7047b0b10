/*
 * Builds a Delaunay triangulation of the circle centres by inserting points one at a time into a
 * doubly connected edge list. Build starts from one large triangle around the bounds, adds each
 * site with AddSite, then unregisters the three outer vertices and runs Cleanup and SanityCheck.
 * Every triangle stores its circumcircle in userData as CircleUserData. AddSite reads those
 * circles to find the triangles the new point invalidates. Circle radii of the sites are ignored.
 */
using Utils.DCEL;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Utils
{
    public class DelaunayTriangulator
    {
        public class CircleUserData
        {
            public MathHelpers.Circle2D circle;
            public CircleUserData(MathHelpers.Circle2D circle)
            {
                this.circle = circle;
            }
        }
        private Rect bounds;
        private DoublyConnectedEdgeList dcel;
        public DoublyConnectedEdgeList DCEL => dcel;


        public DelaunayTriangulator(Rect bounds)
        {
            this.bounds = bounds;
        }

        public void Build(IList<MathHelpers.Circle2D> sites, int maxSteps = -1)
        {
            dcel = new DoublyConnectedEdgeList();
            var boundsCorner = bounds.center;
            // The radius is the bounds' diagonal, e.g. 5 for a 3 by 4 rect; the triangle's
            // inscribed circle then has half that radius and reaches every bounds corner.
            var radius = Mathf.Sqrt(MathHelpers.Square(bounds.width) + MathHelpers.Square(bounds.height));
            var start = new List<Vertex>(3);
            var angle = 2.0f * Mathf.PI / 3.0f;
            for (int i = 0; i < 3; i++)
            {
                // For i = 0, 1, 2 this gives (0, r), (-0.866r, -0.5r), (0.866r, -0.5r) around the
                // centre, which is counterclockwise order.
                start.Add(new Vertex(dcel, boundsCorner + new Vector2(-radius * Mathf.Sin(i * angle), radius * Mathf.Cos(i * angle))));
            }
            var triangle = dcel.CreatePolygon(start);
            triangle.userData = new CircleUserData(CalculateTriangleCircumcircle(triangle));

            var steps = sites.Count;
            // A negative maxSteps inserts every site; otherwise only the first maxSteps, e.g. 3 of
            // 10.
            if (maxSteps >= 0)
            {
                steps = Mathf.Min(maxSteps, steps);
            }
            for (int i = 0; i < steps; i++)
            {
                AddSite(sites[i].center);
            }

            // The outer vertices only enclose the sites, so they are taken out after all
            // insertions.
            for (int i = 0, count = start.Count; i < count; i++)
            {
                dcel.Unregister(start[i]);
            }
            dcel.Cleanup();
            dcel.SanityCheck();

        }

        /// <summary>
        /// The centre is where the perpendicular bisectors of edges p0p1 and p1p2 meet, and the
        /// radius is its distance to p0.
        /// </summary>
        private MathHelpers.Circle2D CalculateTriangleCircumcircle(Polygon triangle)
        {
            var triangleEdge = triangle.firstEdge;
            var edge1 = triangleEdge.next;
            var edge2 = edge1.next;
            var p0 = triangleEdge.vertex.position;
            var p1 = edge1.vertex.position;
            var p2 = edge2.vertex.position;
            var edgeMid1 = 0.5f * (p0 + p1);
            var edgeMid2 = 0.5f * (p1 + p2);

            var line1End = edgeMid1 + triangleEdge.GetLeftPerpendicular();
            var line2End = edgeMid2 + edge1.GetLeftPerpendicular();

            //intersection:
            if ((line1End - edgeMid1).x * (line2End - edgeMid2).y != (line1End - edgeMid1).y * (line2End - edgeMid2).x && MathHelpers.LineLineIntersection(ref edgeMid1, ref line1End, ref edgeMid2, ref line2End) is var denominator)
            {
                var intersectionPoint = Vector2.LerpUnclamped(edgeMid1, line1End, denominator);
                var radius = (intersectionPoint - p0).magnitude;
                return new MathHelpers.Circle2D(intersectionPoint.x, intersectionPoint.y, radius);
            }
            else
            {
                throw new Exception(string.Format("Intersection failed even though bisectors have slopes:{0}, {1}", triangleEdge.GetBisectorSlope(), edge1.GetBisectorSlope()));
            }
        }

        private Vertex AddSite(Vector2 newSite)
        {
            // The triangle containing the point is the seed; neighbours are reached through
            // sibling edges, which are null on the outer boundary.
            var currentPolygon = dcel.FindPolygonForPoint(ref newSite);
            HashSet<Polygon> visited = new HashSet<Polygon>();
            List<Polygon> dirty = new List<Polygon>();
            visited.Add(currentPolygon);
            dirty.Add(currentPolygon);
            for (int i = 0; i < dirty.Count; i++)
            {
                currentPolygon = dirty[i];
                var firstEdge = currentPolygon.firstEdge;
                var e = firstEdge;
                do
                {
                    if (e.sibling is var sibling && sibling != null && !visited.Contains(sibling.polygon))
                    {
                        visited.Add(sibling.polygon);
                        // A neighbour is always marked visited, but the search only spreads
                        // through it if its circumcircle holds the new point. dirty grows while it
                        // is being iterated.
                        if (((CircleUserData)sibling.polygon.userData).circle.Contains(ref newSite))
                        {
                            dirty.Add(sibling.polygon);
                        }
                    }
                    e = e.next;
                } while (e != firstEdge);
            }

            currentPolygon = dirty[0];
            bool joined = false;
            // The invalid triangles merge into one cavity polygon, which is then fanned from the
            // new point.
            for (int i = 1, count = dirty.Count; i < count; i++)
            {
                currentPolygon.Join(dirty[i], ref joined);
            }

            var triangleFan = currentPolygon.ConvertToTriangleFan(ref newSite);
            for (int i = 0, count = triangleFan.edges.Count; i < count; i++)
            {
                var edge = triangleFan.edges[i];
                // Every fan triangle is new, so its circumcircle must be cached before the next
                // insertion looks it up.
                edge.polygon.userData = new CircleUserData(CalculateTriangleCircumcircle(edge.polygon));
            }
            return triangleFan;
        }
    }
}
