using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Utils.DCEL
{
    /// <summary>
    /// A doubly connected edge list on the ground plane: vertices, half-edges and polygons.
    /// A half-edge starts at its vertex and ends at the vertex of its next edge; its sibling runs
    /// the other way and is null on a border. Polygons lie to the left of their edges, so closed
    /// loops run counter-clockwise. Graphs without polygons (roads) use the same structure: the
    /// next pointers then walk around the graph, turning at dead ends onto the sibling.
    /// </summary>
    public class DoublyConnectedEdgeList
    {
        public readonly List<Vertex> vertices = new List<Vertex>();
        public readonly List<HalfEdge> edges = new List<HalfEdge>();
        public readonly List<Polygon> polygons = new List<Polygon>();

        /// <summary>
        /// Creates a polygon with new vertices at the points; its edges have no siblings.
        /// </summary>
        public Polygon CreatePolygon(Vector2[] points)
        {
            var loopVertices = new List<Vertex>(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                loopVertices.Add(new Vertex(this, points[i]));
            }

            return CreatePolygon(loopVertices);
        }

        /// <summary>
        /// Creates a polygon through the given vertices, in order; its edges have no siblings.
        /// </summary>
        public Polygon CreatePolygon(List<Vertex> loopVertices)
        {
            var polygon = new Polygon(this);
            HalfEdge first = null;
            HalfEdge previous = null;
            for (int i = 0; i < loopVertices.Count; i++)
            {
                var edge = new HalfEdge(this, loopVertices[i], polygon);
                if (previous != null)
                {
                    previous.next = edge;
                }
                else
                {
                    first = edge;
                }

                previous = edge;
            }

            if (previous != null)
            {
                previous.next = first;
            }

            polygon.firstEdge = first;
            return polygon;
        }

        /// <summary>
        /// The first polygon that contains the point, or null.
        /// </summary>
        public Polygon FindPolygonForPoint(ref Vector2 point)
        {
            for (int i = 0; i < polygons.Count; i++)
            {
                if (polygons[i].ContainsPoint(ref point))
                {
                    return polygons[i];
                }
            }

            return null;
        }

        public void Unregister(Vertex vertex)
        {
            vertex.Unregister();
        }

        /// <summary>
        /// Removes what is left after polygons were removed: edges that no longer belong to a
        /// polygon (their siblings become border edges) and vertices without edges.
        /// </summary>
        public void Cleanup()
        {
            for (int i = edges.Count - 1; i >= 0; i--)
            {
                var edge = edges[i];
                if (edge.polygon == null)
                {
                    edge.Detach();
                }
            }

            for (int i = vertices.Count - 1; i >= 0; i--)
            {
                if (vertices[i].edges.Count == 0)
                {
                    vertices[i].Unregister();
                }
            }
        }

        /// <summary>
        /// Checks the links of every element and logs each broken one.
        /// </summary>
        public void SanityCheck()
        {
            for (int i = 0; i < edges.Count; i++)
            {
                var edge = edges[i];
                if (edge.next == null || !edge.next.IsValid())
                {
                    Debug.LogError($"DCEL: edge {i} has no valid next edge");
                }

                if (edge.sibling != null && edge.sibling.sibling != edge)
                {
                    Debug.LogError($"DCEL: edge {i} and its sibling do not point at each other");
                }

                if (!edge.vertex.IsValid() || !edge.vertex.edges.Contains(edge))
                {
                    Debug.LogError($"DCEL: edge {i} is not listed at its vertex");
                }

                if (edge.polygon != null && !edge.polygon.IsValid())
                {
                    Debug.LogError($"DCEL: edge {i} belongs to a removed polygon");
                }
            }

            for (int i = 0; i < polygons.Count; i++)
            {
                var polygon = polygons[i];
                var edge = polygon.firstEdge;
                int steps = 0;
                do
                {
                    if (edge == null || edge.polygon != polygon)
                    {
                        Debug.LogError($"DCEL: the edge loop of polygon {i} leaves the polygon");
                        break;
                    }

                    edge = edge.next;
                    steps++;
                } while (edge != polygon.firstEdge && steps <= edges.Count);

                if (steps > edges.Count)
                {
                    Debug.LogError($"DCEL: the edge loop of polygon {i} does not close");
                }
            }
        }

        /// <summary>
        /// Removes every element.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i].MarkUnregistered();
            }

            for (int i = 0; i < edges.Count; i++)
            {
                edges[i].MarkUnregistered();
            }

            for (int i = 0; i < polygons.Count; i++)
            {
                polygons[i].MarkUnregistered();
            }

            vertices.Clear();
            edges.Clear();
            polygons.Clear();
        }

        /// <summary>
        /// A Blender Python script that adds the edge list as a mesh object (x and z of the world
        /// become x and y), with its polygons as faces when fillPolygons is set.
        /// </summary>
        public string CreateBlenderPyScript(string objectName, bool fillPolygons, bool hideObject, string collectionName)
        {
            var text = new StringBuilder();
            var indices = new Dictionary<Vertex, int>(vertices.Count);
            text.Append("verts = [");
            for (int i = 0; i < vertices.Count; i++)
            {
                indices[vertices[i]] = i;
                text.Append(string.Format(CultureInfo.InvariantCulture, "({0}, {1}, 0.0), ", vertices[i].position.x, vertices[i].position.y));
            }

            text.Append("]\nedges = [");
            var written = new HashSet<HalfEdge>();
            for (int i = 0; i < edges.Count; i++)
            {
                var edge = edges[i];
                if (edge.next == null || written.Contains(edge.sibling))
                {
                    continue;
                }

                written.Add(edge);
                text.Append($"({indices[edge.vertex]}, {indices[edge.next.vertex]}), ");
            }

            text.Append("]\nfaces = [");
            if (fillPolygons)
            {
                for (int i = 0; i < polygons.Count; i++)
                {
                    text.Append('(');
                    polygons[i].ForEachEdge(e =>
                    {
                        text.Append(indices[e.vertex]).Append(", ");
                        return true;
                    });
                    text.Append("), ");
                }
            }

            text.Append("]\n");
            text.Append(BlenderScriptBuilder.GetMeshObjectScript(objectName, hideObject, collectionName));
            return text.ToString();
        }
    }
}
