using UnityEngine;
using Utils.DCEL;

namespace Service.MapGeneration.OutlineGeneration
{
    /// <summary>
    /// Measures outlines (edge loops of a DCEL polygon), e.g. the outline of a zone.
    /// </summary>
    public static class OutlineBuilder
    {
        /// <summary>
        /// What CalculateOutlineLength measured, kept as the polygon's user data.
        /// </summary>
        public class OutlineData
        {
            /// <summary>
            /// Axis-aligned bounding box: x and y hold the minimum, z and w the maximum corner.
            /// </summary>
            public Vector4 bounds;

            /// <summary>
            /// Length of the whole edge loop.
            /// </summary>
            public float length;
        }

        /// <summary>
        /// Measures the polygon's bounding box and the length of its edge loop and stores both as
        /// the polygon's user data.
        /// </summary>
        public static void CalculateOutlineLength(Polygon polygon)
        {
            float length = 0f;
            polygon.ForEachEdge(e =>
            {
                length += e.GetLength();
                return true;
            });

            polygon.userData = new OutlineData
            {
                bounds = polygon.CalculateBounds(),
                length = length
            };
        }
    }
}
