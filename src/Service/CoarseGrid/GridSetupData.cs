/*
 * Serialized settings for setting up one grid: world size, world origin, cells per axis, entity
 * query and a global flag. The enum limits cells per axis to powers of two from 2 to 32.
 */
using System;
using System.Runtime.CompilerServices;
using BITS.Serialization;
using UnityEngine;

namespace Service.CoarseGrid
{
    [Serializable]
    public struct GridSetupData 
    {
        [Serializable]
        public struct Origin 
        {
            [Tooltip("Grid x origin in world coordinates")]
            public float x;
            [Tooltip("Grid y origin in world coordinates")]
            public float y;

            public Origin(float worldX, float worldY){
                x = worldX;
                y = worldY;
            }
        }
        [Tooltip("Grid worldspace size")]
        public int gridSize;

        [Tooltip("Grid worldspace origin")]
        public Origin gridOrigin;

        [Tooltip("The grids cell count per axis. This must be a power of two since a grid can have a quadtree on top for fast queries.")]
        public CellCountPerAxis cellCountPerAxis;

        /// <summary>
        /// Each value equals its count, so casting to int gives the cells per axis; for example,
        /// _16 gives 16.
        /// </summary>
        public enum CellCountPerAxis {
            _2 = 2,
            _4 = 4,
            _8 = 8,
            _16 = 16,
            _32 = 32,
        }

        public CoarseQuery entityQuery;

        public bool isGlobalGrid;
    }
}
