using System.Collections.Generic;
using UnityEngine;

namespace Utils.DCEL
{
    public static class DCELUtils
    {
        /// <summary>
        /// A new edge list with one polygon: the loop that starts at the edge, moved by offset to
        /// the left of its edges (inwards for a counter-clockwise loop; a negative offset moves it
        /// outwards). Corners keep their angle.
        /// </summary>
        public static DoublyConnectedEdgeList OffsetEdgeLoop(HalfEdge loopStart, float offset)
        {
            var loop = new List<HalfEdge>();
            loopStart.ForEachEdgeInLoop(e =>
            {
                loop.Add(e);
                return true;
            });

            var points = new Vector2[loop.Count];
            for (int i = 0; i < loop.Count; i++)
            {
                HalfEdge previous = loop[(i - 1 + loop.Count) % loop.Count];
                HalfEdge current = loop[i];
                Vector2 normalBefore = previous.GetLeftPerpendicular().normalized;
                Vector2 normalAfter = current.GetLeftPerpendicular().normalized;
                Vector2 bisector = (normalBefore + normalAfter).normalized;
                if (bisector == Vector2.zero)
                {
                    bisector = normalAfter;
                }

                float cosine = Mathf.Max(Vector2.Dot(bisector, normalAfter), 0.1f);
                points[i] = current.vertex.position + bisector * (offset / cosine);
            }

            var result = new DoublyConnectedEdgeList();
            result.CreatePolygon(points);
            return result;
        }
    }
}
