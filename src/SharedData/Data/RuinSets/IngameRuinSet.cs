using System;
using System.Collections.Generic;
using Data;
using SharedData.Data.POIs;
using UnityEngine;

namespace SharedData.Data.RuinSets
{
    /// <summary>
    /// A ruin set (content of a .rst file): the visuals it is built from, its points of interest,
    /// loot points and demolition groups, where it may be placed and how it connects to roads.
    /// Positions are local to the set's centre.
    /// </summary>
    public class IngameRuinSet
    {
        public int id;

        /// <summary>
        /// Terrain stamp applied under the set; 0 for none.
        /// </summary>
        public int stampID;
        public float radius;
        public RuinSetSize size;
        public int ambientSound;

        /// <summary>
        /// Components the set's root carries (GridSizeComponent, ChangeGroundTypeComponent,
        /// MainMenuRuinSetComponent, ...), each naming its struct in "$type".
        /// </summary>
        public object[] components = new object[0];

        public RoadAnchor[] roadAnchors = new RoadAnchor[0];
        public List<RuinVisual> ruinSetVisuals = new List<RuinVisual>();
        public List<IngamePOISet> poiSets = new List<IngamePOISet>();
        public List<LootPoint> lootPoints = new List<LootPoint>();
        public List<DemolitionGroup> demolitionGroups = new List<DemolitionGroup>();

        // placement
        public bool isBridge;
        public bool spawnsOnZone;
        public bool spawnsInIntermediateArea;

        /// <summary>
        /// Sectors the set may be placed in; empty for every sector.
        /// </summary>
        public int[] allowedSectors = new int[0];

        public enum RuinSetSize
        {
            S,
            M,
            L,
        }

        /// <summary>
        /// Where a road meets the set, and the direction (degrees around Y, 0 = +Z) it leaves in.
        /// </summary>
        public struct RoadAnchor
        {
            public Vector2 position;
            public float yRotation;

            /// <summary>
            /// The anchor's direction in the XZ plane after turning it by a further
            /// additionalYRotation degrees; e.g. yRotation 0 and 90 give (1, 0).
            /// </summary>
            public Vector2 GetDirection(float additionalYRotation = 0f)
            {
                float radians = (yRotation + additionalYRotation) * Mathf.Deg2Rad;
                return new Vector2(Mathf.Sin(radians), Mathf.Cos(radians));
            }
        }

        /// <summary>
        /// Visuals that are demolished together, under one entity with the given components.
        /// </summary>
        public class DemolitionGroup
        {
            public object[] components = new object[0];

            /// <summary>
            /// Indices into ruinSetVisuals.
            /// </summary>
            public List<int> visualIndices = new List<int>();
        }

        public bool IsBridge => isBridge;
        public bool HasPOIs => poiSets != null && poiSets.Count > 0;
        public bool CanSpawnOnZone => spawnsOnZone;
        public bool CanSpawnInIntermediateArea => spawnsInIntermediateArea;

        public bool IsAllowedInSector(int sectorId)
        {
            return allowedSectors == null || allowedSectors.Length == 0 || Array.IndexOf(allowedSectors, sectorId) >= 0;
        }

        /// <summary>
        /// A bridge may join two sectors when it is allowed in both.
        /// </summary>
        public bool IsBridgeAllowedInSectors(int sectorA, int sectorB)
        {
            return isBridge && IsAllowedInSector(sectorA) && IsAllowedInSector(sectorB);
        }

        /// <summary>
        /// Gets the first root component of type T; false (and the default) when there is none.
        /// </summary>
        public bool GetComponent<T>(out T component) where T : struct
        {
            foreach (object c in components)
            {
                if (c is T typed)
                {
                    component = typed;
                    return true;
                }
            }

            component = default;
            return false;
        }

    }

    public static class IngameRuinSetExtensions
    {
        /// <summary>
        /// Like IngameRuinSet.GetComponent(out), but leaves component unchanged when the set has
        /// none.
        /// </summary>
        public static bool GetComponent<T>(this IngameRuinSet ruinSet, ref T component) where T : struct
        {
            if (ruinSet.GetComponent(out T found))
            {
                component = found;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// A point where the player loots a ruin set; the loot is drawn from the ruin set settings
    /// unless the point names fixed resources.
    /// </summary>
    public class LootPoint
    {
        /// <summary>
        /// Position relative to the set's centre.
        /// </summary>
        public Vector3 position;
        public ResourceAmount[] resourceOverrides = new ResourceAmount[0];

        /// <summary>
        /// Indices into the set's ruinSetVisuals that belong to the point.
        /// </summary>
        public List<int> childMeshIndices = new List<int>();
    }
}
