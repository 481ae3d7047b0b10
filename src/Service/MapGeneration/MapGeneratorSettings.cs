/*
 * Holds the tuning values for map generation in a Unity asset: zone heights and sizes, scrap and
 * tree spacing, the player start radius, and river, road and ruin-set parameters. Height helpers
 * turn reference heights from the zone generator's scale into game units by multiplying by
 * largeZoneSize and dividing by largeZoneReference.y. GetWaterPlaneHeight builds on
 * GetPlateauHeight. The methods only read fields and change nothing, so their call order does not
 * matter. The nested structs are serializable, so each appears as one group in the inspector and
 * is saved with the asset.
 */
using Data;
using UnityEngine;

namespace Service.MapGeneration
{
    /// <summary>
    /// Adds a Velvetia/Map Generator entry to the create-asset menu. Once an asset is saved, the
    /// values stored in it replace the field initializers below.
    /// </summary>
    [CreateAssetMenu(fileName = "MapGenerator", menuName = "Velvetia/Map Generator", order = 0)]
    public class MapGeneratorSettings : ScriptableObject
    {
        [Header( "Zone Configuration" )]
        [Tooltip( "Reference sizes for large zone in the zone generator - x: max height, y: edge length. As zones are larger in the zone generator than in our game these values are used to maintain the correct aspect ratio (height vs edge length)" )] 
        public Vector2 largeZoneReference = new Vector2 ( 2000f, 8000f );
        [Space(5)]
        public float smallZonePlateauReferenceHeight = 300f;
        public float mediumZonePlateauReferenceHeight = 400f;
        public float largeZonePlateauReferenceHeight = 500f;
        [Space(5)]
        public float smallZoneSize = 560;
        public float mediumZoneSize = 840;
        public float largeZoneSize = 1400;
        [Space(5)]
        public float waterOffsetBelowPlateau = 1.5f;

        [Space(5)]
        
        [Tooltip("Average Distance between scrap entities for high density setting. This directly affects spawned scrap in a scrap-area. Smaller distance = more scrap, larger distance = less scrap")]
        public float scrapDistanceLow = 5;
        [Tooltip("Average Distance between scrap entities for medium density setting. This directly affects spawned scrap in a scrap-area. Smaller distance = more scrap, larger distance = less scrap")]
        public float scrapDistanceMedium = 10;
        [Tooltip("Average Distance between scrap entities for low density setting. This directly affects spawned scrap in a scrap-area. Smaller distance = more scrap, larger distance = less scrap")]
        public float scrapDistanceHigh = 20;

        /// <summary>
        /// Range limits only the inspector slider; values assigned from code are not clamped.
        /// </summary>
        [Tooltip("Position randomization factor.  If > 1, scap can be placed on another scrap entity since the random offset becomes bigger than 'scrapDistance'. If < 1, scrap entities can never overlap. Values > 1 look much more organic and plausible in the world.")]
        [Range(0, 10)]
        public float scrapDistanceRandomization = 0.5f;
        
        [Tooltip("If a scrap entity's distance to the scrap-area's outline is below this distance, voronoi noise will be used to check if the entity should be placed or not. This results in a more organic look at the edges.")]
        public float scrapFadeDistance = 24f;
        
        [Tooltip("Average Distance between tree entities for high density setting. This directly affects spawned trees in a forest-area. Smaller distance = more tress, larger distance = less trees")]
        public float treeDistanceLow = 5;
        [Tooltip("Average Distance between tree entities for medium density setting. This directly affects spawned trees in a forest-area. Smaller distance = more tress, larger distance = less trees")]
        public float treeDistanceMedium = 10;
        [Tooltip("Average Distance between tree entities for low density setting. This directly affects spawned trees in a forest-area. Smaller distance = more tress, larger distance = less trees")]
        public float treeDistanceHigh = 15;

        [Tooltip("Position randomization factor. If > 1, a tree can be placed on another tree since the random offset becomes bigger than 'treeDistance'. If < 1, tree entities can never overlap.")]
        [Range(0, 1)]
        public float treeDistanceRandomization = 0.5f;

        [Tooltip("If a tree entity's distance to the tree-area's outline is below this distance, voronoi noise will be used to check if the entity should be placed or not. This results in a more organic look at the edges.")]
        public float treeFadeDistance = 24f;

        
        [Header("Intermediate Area")]
        public float playerStartPositionRadius = 25f;
        /// <summary>
        /// Arguments follow the constructor's parameter order, not the field order. They give
        /// halfWidth 75, extraPadding 0, averageTerrainHeight 10, waterLevelBelowTerrain 2.5,
        /// approxSegmentLength 250, relaxWeight 0.075, maxWiggleDistance 100, zoneAvoidanceWeight
        /// 0.075, zoneAvoidanceIterations 20, bridgeHeightAboveTerrain 5 and
        /// bridgeAnchorColliderRadius 15.
        /// </summary>
        public RiverSettings riverSettings = new RiverSettings(75,0,10,2.5f, 250, 0.075f, 100f, 0.075f, 20, 5f, 15f);

        /// <summary>
        /// Scales the large zone's edge length by the reference aspect. With the defaults, 1400 *
        /// (2000 / 8000) = 350.
        /// </summary>
        public float MaxTerrainHeight()
        {
            return largeZoneSize * (largeZoneReference.x / largeZoneReference.y);
        }

        /// <summary>
        /// Picks the reference plateau height for the size and scales it to game units. With the
        /// defaults: small 300 * 1400 / 8000 = 52.5, medium 70 and large 87.5.
        /// </summary>
        public float GetPlateauHeight( ZoneSize zoneSize )
        {
            // Starts at zero, so a ZoneSize value not matched by the switch returns 0 rather than
            // throwing.
            float tempHeight = 0;
            switch ( zoneSize )
            {
                case ZoneSize.Small:
                    tempHeight = smallZonePlateauReferenceHeight;
                    break;
                case ZoneSize.Medium:
                    tempHeight = mediumZonePlateauReferenceHeight;
                    break;
                case ZoneSize.Large:
                    tempHeight = largeZonePlateauReferenceHeight;
                    break;
            }

            // calculate from reference height to actual height
            return (tempHeight * largeZoneSize) / largeZoneReference.y;
        }

        /// <summary>
        /// Places the water just under the plateau. With the defaults, large gives 87.5 - 1.5 = 86
        /// and an unmatched size gives -1.5.
        /// </summary>
        public float GetWaterPlaneHeight( ZoneSize zoneSize )
        {
            return GetPlateauHeight ( zoneSize ) - waterOffsetBelowPlateau;
        }
    

        /// <summary>
        /// Serializable lets Unity show these fields inside the settings asset and store them
        /// there.
        /// </summary>
        [System.Serializable]
        public struct RiverSettings
        {
            public float halfWidth; 
            public float extraPadding; 
            public float averageTerrainHeight; 
            public float waterLevelBelowTerrain;
            public float bridgeHeightAboveTerrain;
            public float approxSegmentLength;
            public float relaxWeight;
            public float maxWiggleDistance;
            public float zoneAvoidanceWeight;
            /// <summary>
            /// Declared as float although the constructor takes an int. The int widens implicitly,
            /// so 20 is stored as 20f.
            /// </summary>
            public float zoneAvoidanceIterations;
            public float bridgeAnchorColliderRadius;

            /// <summary>
            /// bridgeHeightAboveTerrain is the tenth parameter, after zoneAvoidanceIterations,
            /// although it is declared fifth among the fields. Positional calls must follow this
            /// parameter list.
            /// </summary>
            public RiverSettings( float halfWidth,
                float extraPadding,
                float averageTerrainHeight,
                float waterLevelBelowTerrain,
                float approxSegmentLength,
                float relaxWeight,
                float maxWiggleDistance,
                float zoneAvoidanceWeight,
                int zoneAvoidanceIterations,
                float bridgeHeightAboveTerrain,
                float bridgeAnchorColliderRadius )
            {
                this.halfWidth = halfWidth;
                this.extraPadding = extraPadding;
                this.averageTerrainHeight = averageTerrainHeight;
                this.waterLevelBelowTerrain = waterLevelBelowTerrain;
                this.approxSegmentLength = approxSegmentLength;
                this.relaxWeight = relaxWeight;
                this.maxWiggleDistance = maxWiggleDistance;
                this.zoneAvoidanceWeight = zoneAvoidanceWeight;
                this.zoneAvoidanceIterations = zoneAvoidanceIterations;
                this.bridgeHeightAboveTerrain = bridgeHeightAboveTerrain;
                this.bridgeAnchorColliderRadius = bridgeAnchorColliderRadius;
            }

            /// <summary>
            /// Measured from averageTerrainHeight, not from the zone plateau heights above. With
            /// the initializer values, 10 - 2.5 = 7.5.
            /// </summary>
            public float GetWaterLevel()
            {
                return averageTerrainHeight - waterLevelBelowTerrain;
            }
            /// <summary>
            /// Also measured from averageTerrainHeight. With the initializer values, 10 + 5 = 15,
            /// which is 7.5 above the water level.
            /// </summary>
            public float GetBridgeHeight()
            {
                return averageTerrainHeight + bridgeHeightAboveTerrain ;
            }
        }

        /// <summary>
        /// Unlike riverSettings, this field has no initializer, so its values come from the saved
        /// asset. The constructor defaults apply only where that constructor is called with
        /// arguments, because new RoadSettings() on a struct yields all zeros.
        /// </summary>
        public RoadSettings roadSettings;
        
        [System.Serializable]
        public struct RoadSettings
        {
            public float approximateSegmentLength;
            public float maxWiggleDistance;
            [Range(0.5f, 1f)] 
            public float initialOffsetZoneRadiusInfluence;  
            public int relaxIterations;
            public float repulsionWeightVertices;
            public float repulsionWeightRivers;
            public float repulsionWeightZones;
            public float repulsionWeightRuins;
            public float halfWidth;
            public float endPieceLength;
            public float ninetyDegreeTurnThreshold;
            public float mapBorderRoadDistance;
            [Range(0, 1f)] 
            public float mapBorderRoadDistanceDeviation;
            public float ruinRepulsionDistance;

            /// <summary>
            /// Each parameter maps to the field of the same name except ruinRepulsionRadiusExtra,
            /// which is stored in ruinRepulsionDistance.
            /// </summary>
            public RoadSettings(
                float approximateSegmentLength = 150, 
                float maxWiggleDistance = 150,
                float initialOffsetZoneRadiusInfluence = 0.75f,
                int relaxIterations = 20,
                float repulsionWeightVertices = 0.5f,
                float repulsionWeightRivers = 0.5f,
                float repulsionWeightZones = 0.5f,
                float repulsionWeightRuins = 0.5f,
                float halfWidth = 7f,
                float endPieceLength = 8f,
                float ninetyDegreeTurnThreshold = 120f,
                float mapBorderRoadDistance = 3000f,
                float mapBorderRoadDistanceDeviation = 0.5f,
                float sideRoadMinDistanceToCrossroads = 250,
                float ruinRepulsionRadiusExtra = 100
                )
            {
                this.approximateSegmentLength = approximateSegmentLength;
                this.maxWiggleDistance = maxWiggleDistance;
                this.initialOffsetZoneRadiusInfluence = initialOffsetZoneRadiusInfluence;
                this.relaxIterations = relaxIterations;
                this.repulsionWeightVertices = repulsionWeightVertices;
                this.repulsionWeightRivers = repulsionWeightRivers;
                this.repulsionWeightZones = repulsionWeightZones;
                this.repulsionWeightRuins = repulsionWeightRuins;
                this.halfWidth = halfWidth;
                this.endPieceLength = endPieceLength;
                this.ninetyDegreeTurnThreshold = ninetyDegreeTurnThreshold;
                this.mapBorderRoadDistance = mapBorderRoadDistance;
                this.mapBorderRoadDistanceDeviation = mapBorderRoadDistanceDeviation;
                this.ruinRepulsionDistance = ruinRepulsionRadiusExtra;
            }
        }

        /// <summary>
        /// Like roadSettings, this field has no initializer, so its values come from the asset
        /// rather than from the constructor defaults below.
        /// </summary>
        public RuinSetSettings ruinSetSettings;
        
        [System.Serializable]
        public struct RuinSetSettings
        {
            /// <summary>
            /// Percentage range to determine which ruins are used in generating the road network
            /// </summary>
            public Vector2 sideRoadRange;
            /// <summary>
            /// Distance from ruins in the primary road
            /// </summary>
            public float radiusExtension;
            /// <summary>
            /// distance between ruins
            /// </summary>
            public float ruinSearchInterval;
            /// <summary>
            /// amount of ruins that will be checked if they can establish a connection
            /// </summary>
            public int ruinAroundRuinsCheckCount;
            /// <summary>
            /// Anchor from ends cannot be this close
            /// </summary>
            public float minRoadAnchorDistanceToRoadSectionEnd;
            /// <summary>
            /// Absolute min distance between any ruins and the map border
            /// </summary>
            public float minDistanceToMapBorder;

            public RuinSetSettings (
                float sideRoadRangeMin = 0.5f,
                float sideRoadRangeMax = 0.9f, 
                float radiusExtension = 10,
                float ruinSearchInterval = 100,
                int ruinFromRuinCheckCount = 7,
                float minRoadAnchorDistanceToRoadSectionEnd = 30,
                float minDistanceToMapBorder = 15
            )
            {
                // Packs the minimum into x and the maximum into y, giving (0.5, 0.9) by default.
                // Nothing checks that the minimum does not exceed the maximum.
                this.sideRoadRange = new Vector2 ( sideRoadRangeMin, sideRoadRangeMax );
                this.radiusExtension = radiusExtension;
                this.ruinSearchInterval = ruinSearchInterval;
                // The parameter ruinFromRuinCheckCount fills ruinAroundRuinsCheckCount, so named
                // arguments must use the parameter's name, not the field's.
                this.ruinAroundRuinsCheckCount = ruinFromRuinCheckCount;
                this.minRoadAnchorDistanceToRoadSectionEnd = minRoadAnchorDistanceToRoadSectionEnd;
                this.minDistanceToMapBorder = minDistanceToMapBorder;
            }
        }
    }
}
