namespace Service.Terrain
{
    using UnityEngine;

    using System;
    using System.Collections.Generic;

    using Service.Grid;
    using Data;
    using ZoneSize = global::Data.ZoneSize;
    /// <summary>
    /// Ground type values per block, stored as bytes, so each ID stays within 0 to 255. The dirty
    /// set is not serialized, so it is null after loading until something assigns it.
    /// </summary>
    [Serializable]
    public class GroundTypeBlockData
    {
        /// <summary>
        /// The right now used "block each of x meters there is a ground type information for"
        /// </summary>
        public byte[] groundTypeBlocks;
        /// <summary>
        /// The amount of ground type blocks per terrain line
        /// </summary>
        public int groundTypeBlocksPerLine;
        /// <summary>
        /// What ground types are dirty / updated / needs new mesh -> this normally means every block that can get built on of the corrensponding ground type
        /// </summary>
        [NonSerialized]
        public HashSet<CellPosition> dirtyGroundTypeBlock;
    }

    [Serializable]
    public class TerrainData : IDisposable
    {
        #region Static Variables
        /// <summary>
        /// Ground type IDs where streets and zones may be placed; every ID that allows a building
        /// is also listed here.
        /// </summary>
        public static readonly HashSet<int> GROUNDTYPES_CAN_PLACE_ZONE_STREET = new HashSet<int>() { 0, 5, 4, 6 };
        /// <summary>
        /// Ground type IDs that allow a building; a subset of the zone and street set.
        /// </summary>
        public static readonly HashSet<int> GROUNDTYPES_CAN_PLACE_BUILDING = new HashSet<int>() { 0, 5 };
        /// <summary>
        /// Ground type ID written for blocks that buildings occupy, kept out of both placement sets
        /// so built ground cannot be built on again.
        /// </summary>
        public static readonly HashSet<int> GROUNDTYPES_BUILDINGS = new HashSet<int>() { 7 };
        #endregion

        #region Public Fields
        public ZoneData[] zoneData;
        public List<List<int>> sectorZones; //List for sectors containing list for the zone IDs in that sector

        public Vector4 terrainSize;
        public Vector4 terrainBounds2D;
        public float maxHeight;

        public Texture2D heightmap;
        #endregion

        #region Private Fields
        private Texture2D _datamap;
        #endregion

        #region Properties
        public Texture2D Datamap
        {
            get => _datamap;
            set => _datamap = value;
        }
        #endregion

        #region Datamap Size
        /// <summary>
        /// Must stay a power of two; both sides are the same size, so one texel size serves both
        /// axes.
        /// </summary>
        public const int datamapWidth = 4096; //Width of data maps always with power of two!
        public const int datamapHeight = 4096; //Height of data maps always with power of two!
        #endregion

        public float datamap_texelSize; //I know, it should not be a public, but it has to, due to external needs...
        public Texture2D maskmap; //R = Flag zone RGBA [High Granularity zone allocation]
        public Texture2D groundTypesMap; //R = GroundType ID (Defines the ground type ID of the given position)
        public Texture2D sectormap;
        public Texture2D zonemap;
        /// <summary>
        /// Only the datamap is uploaded here; changes to the other maps need their own Apply call.
        /// </summary>
        public virtual void ApplyDatamap()
        {
            Datamap.Apply();
        }

        /// <summary>
        /// Dispose of all managed resources (textures).
        /// </summary>
        public void Dispose()
        {
            // Destroys the heightmap, datamap, mask, ground type, sector and zone map textures.
            // Call this once, since the fields keep their references
            // afterwards.
            GameObject.Destroy(heightmap);
            GameObject.Destroy(Datamap);
            GameObject.Destroy(maskmap);
            GameObject.Destroy(groundTypesMap);
            GameObject.Destroy(sectormap);
            GameObject.Destroy(zonemap);
        }
        #region Datamap Values
        #region Datamap Helper Variables

        //Zone Structure
        [Serializable]
        public struct ZoneData
        {
            public Vector2 center;
            public float halfZoneSize;
            public int zoneID;
            public ZoneSize zoneSize;
            public int zoneDefID;
            public float rotation;
            public Vector3 position;
            public float size;
            public int sectorID;
        }

        #endregion
        #endregion
    }

}
