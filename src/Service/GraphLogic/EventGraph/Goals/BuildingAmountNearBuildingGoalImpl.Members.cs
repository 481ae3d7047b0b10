/*
 * Checks one zone of an amount goal by counting the buildings of the surrounding types found near
 * constructed reference buildings and comparing that count with the goal's target. The reference
 * buildings come from the zone's per-type building lookup, and each area is searched through the
 * coarse grid. The found collection and the query result list are reused fields, so every call and
 * every query empties them first.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Components;
    using System;

    public partial class BuildingAmountNearBuildingGoalImpl
    {
        /// <summary>
        /// Counts the buildings of the surrounding types that stand in the area of a constructed
        /// building of the reference type in the zone. The area is the reference building's field of
        /// influence, or the housing radius around it when it has none. A building near several
        /// reference buildings counts once.
        /// </summary>
        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            // This holds the previous zone's hits, so it is cleared first; a zone without
            // reference buildings then yields 0.
            this.buildingEntitiesFound.Clear();

            if (this.zoneQueryService.GetBuildingsPerTypes(zoneId).Value.TryGetValue(this.data.referenceBuildingType, out var referenceBuildings))
            {
                EZEcsWorld world = this.entityManagerService.GetZoneWorld(zoneId);

                for (int i = 0, count = referenceBuildings.Count; i < count; i++)
                {
                    int referenceBuilding = referenceBuildings[i];
                    // A reference building needs both the constructed and the structure tag, or
                    // its area is not searched.
                    if (!world.HasTagAll(referenceBuilding, StateEnum.constructed | StateEnum.structure))
                    {
                        continue;
                    }

                    UnityEngine.Vector3 center;
                    float radius;
                    if (world.HasFieldOfInfluenceComponent(referenceBuilding, out FieldOfInfluenceComponent fieldOfInfluence))
                    {
                        center = fieldOfInfluence.center;
                        radius = fieldOfInfluence.radius;
                    }
                    else
                    {
                        center = world.GetTransformComponent(referenceBuilding)._position;
                        radius = this.zoneQueryService.GetHousingRadius();
                    }

                    // Empties the hits of the previous reference building before this query fills
                    // the list.
                    this.coarseQueryResults.Clear();
                    this.coarseGridService.QueryNearestEntitiesInRadius(world.WorldArrayIdx, center, radius, this.zoneBuildingQueries[zoneId], this.coarseQueryResults);

                    for (int r = 0, resultCount = this.coarseQueryResults.Count; r < resultCount; r++)
                    {
                        int building = this.coarseQueryResults[r].entity;
                        // The reference building itself never counts, even when its type is also a
                        // surrounding type, and entities without an entity definition are skipped.
                        if (building != referenceBuilding
                            && world.HasEntityDefinitionComponent(building)
                            && Array.IndexOf(this.data.surroundingBuildingTypes, world.GetEntityDefinitionComponent(building).entityDefinitionID) >= 0)
                        {
                            this.buildingEntitiesFound.Add(building);
                        }
                    }
                }
            }

            // The count is returned even when Compare fails, so the sector check can store the
            // last zone's amount.
            currentAmount = this.buildingEntitiesFound.Count;
            return this.Compare(currentAmount, this.data.amount);
        }
    }
}
