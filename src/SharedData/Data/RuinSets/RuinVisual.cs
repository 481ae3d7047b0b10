using System;
using System.Collections.Generic;
using UnityEngine;

namespace SharedData.Data.RuinSets
{
    /// <summary>
    /// One mesh of a ruin set or point of interest, placed relative to its set.
    /// </summary>
    public class RuinVisual
    {
        /// <summary>
        /// Mesh ID.
        /// </summary>
        public int visual;
        public Vector3 visualPosition;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
        public bool hidden;
        public bool noHighlighting;

        /// <summary>
        /// The interactable the mesh belongs to; empty for none.
        /// </summary>
        public string interactionId;
        public List<Vector3> interactionOffsets = new List<Vector3>();

        /// <summary>
        /// Cells of the set's ground grid the mesh covers.
        /// </summary>
        public Vector2Byte[] texelsInOutline = new Vector2Byte[0];
        public ScrapData scrapData;

        public struct ScrapData
        {
            /// <summary>
            /// How often the mesh can be scrapped.
            /// </summary>
            public int scrapIterations;
        }

        /// <summary>
        /// A cell of a ruin set's ground grid.
        /// </summary>
        public struct Vector2Byte : IEquatable<Vector2Byte>
        {
            public byte x;
            public byte y;

            public Vector2Byte(byte x, byte y)
            {
                this.x = x;
                this.y = y;
            }

            public bool Equals(Vector2Byte other)
            {
                return x == other.x && y == other.y;
            }

            public override bool Equals(object obj)
            {
                return obj is Vector2Byte other && Equals(other);
            }

            public override int GetHashCode()
            {
                return (x << 8) | y;
            }
        }
    }
}
