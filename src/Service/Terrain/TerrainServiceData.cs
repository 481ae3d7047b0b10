/*
 * Groups the terrain data, its ground type block data and a list of mesh placements into one
 * serializable object.
 */
using OdinSerializer;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Service.Terrain
{
    [System.Serializable]
    public class TerrainServiceData
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned, unlike the two fields below.
        /// </summary>
        public TerrainData terrainData;
        public GroundTypeBlockData groundTypeBlockData = new GroundTypeBlockData();

        public List<FluffVisuals> fluffVisuals = new List<FluffVisuals>();
        [Serializable]
        public struct FluffVisuals
        {
            public int meshID;
            public Vector3 position;
            public float rotation;
            public float scale;
            public uint instanceID;

            /// <summary>
            /// Sets every field in one step, storing rotation and scale exactly as given with no
            /// range check.
            /// </summary>
            public FluffVisuals(int meshID, Vector3 position, float rotation, float scale, uint instanceID)
            {
                this.meshID = meshID;
                this.position = position;
                this.rotation = rotation;
                this.scale = scale;
                this.instanceID = instanceID;
            }
        }
    }
}
