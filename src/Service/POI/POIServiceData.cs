/*
 * Shared POI service data: ruin set placements for the intermediate area, expedition metadata
 * looked up by an integer key for expeditions, and a list of every POI for navigation.
 */
namespace Service.POI
{
    using System.Collections.Generic;
    using Components;
    using EntityManager;
    using global::Generator;
    using SharedData.Data.RuinSets;
    using UnityEngine;
    using Utils;

    [EZServiceData]
    public class POIServiceData
    {
        public RuinSetEntry[] intermediateAreaRuinSets;
        public Dictionary<int, ExpeditionMetaData> availablePOILUT; // for use in expedition
        public List<ExpeditionMetaData> allPOIs; // for use in navigation

        public struct RuinSetEntry
        {
            public int id;
            public Vector2 worldXZPosition;
            public float yRotation;
            public float radius;
            public int sectorId;
            public IngameRuinSet.RuinSetSize size;
            public bool valid;
            public Vector2[] roadAnchorWorldPositionsXZ; // XZ
            public Vector2[] roadAnchorDirections; // XZ

            /// <summary>
            /// Each road anchor's local position is rotated by yRotation around the Y axis and
            /// shifted by worldXZPosition; directions come from the anchor with the same rotation,
            /// and null anchors give empty arrays.
            /// </summary>
            public void CalculateRoadAnchorWorldPositions(IngameRuinSet ruinSet)
            {
                int count = ruinSet.roadAnchors != null ? ruinSet.roadAnchors.Length : 0;
                roadAnchorWorldPositionsXZ = new Vector2[count];
                roadAnchorDirections = new Vector2[count];
                var rotation = Quaternion.Euler(0, yRotation, 0);
                for (int i = 0; i < count; i++)
                {
                    Vector2 worldXZPosition = (rotation * ruinSet.roadAnchors[i].position.ToVector3XZ()).XZ() + this.worldXZPosition;
                    roadAnchorWorldPositionsXZ[i] = worldXZPosition;
                    roadAnchorDirections[i] = ruinSet.roadAnchors[i].GetDirection(yRotation);
                }
            }
        }
    }
}
