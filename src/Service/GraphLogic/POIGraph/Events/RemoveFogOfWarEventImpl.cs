/*
 * Reveals the map around a POI. The fog of war is cleared in a circle centred on the POI. POI
 * entities that a coarse-grid query finds inside a slightly smaller circle, and that are still
 * undiscovered, are marked discovered through the POI service. The event runs under forced
 * execution as well.
 */
using Service.EntityManager;
using UnityEngine;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.CoarseGrid;
using Service.Expedition;
using Service.FogOfWar;
using Service.GraphLogic.POIGraph;
using Service.POI;
using UserInterface;
using Service.UI;
using SharedData.Data.Expeditions;
using System.Collections.Generic;
using SharedData.Data.POIs;

using MappedPOIState = SharedData.Data.POIs.POIState;

namespace Service.GraphLogic.POIGraph.Events
{
    public class RemoveFogOfWarEventImpl : POIEventImpl<Graph.POIGraph.Events.RemoveFogOfWarEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IFogOfWarService fogOfWarService;
        [InjectService] private ICoarseGridService coarseGridService;
        [InjectService] private IPOIService poiService;

        public RemoveFogOfWarEventImpl()
        {
            // Explicitly false, so this event also runs when execution is forced.
            skipForceExecution = false;

            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var interWorld = entityManager.GetInterWorld();
            var metaData = activeExpedition.expeditionMetaData;

            ref var ingamePOITransformComponent = ref interWorld.GetTransformComponent(metaData.entity);
            fogOfWarService._RemoveFogOfWarForCircle(ingamePOITransformComponent._position, data.radius, 0.3f);

            // Filters for the given entity type and for entities that carry a POIComponent.
            var query = new CoarseQueryBuilder(interWorld).
                SetEntityType(9ul).
                IncComponent<Components.POIComponent>().
                Finish();

            var queryResults = new List<CoarseQueryResult>();
            // The query radius is 90% of the cleared radius, e.g. 18 for a radius of 20, so found
            // POIs lie within the revealed circle. Results are read only when the query reports
            // success.
            if (coarseGridService.QueryRandomEntitiesInRadius(interWorld.WorldArrayIdx,
                    ingamePOITransformComponent._position, data.radius * 0.9f, 0, query, queryResults))
            {
                for (int i = 0, count = queryResults.Count; i < count; ++i)
                {
                    int entity = queryResults[i].entity;
                    ref var poiComponent = ref interWorld.GetPOIComponent(entity);

                    // POIs not in the UNDISCOVERED state are skipped, so they are not reported as
                    // discovered again.
                    if (poiComponent.poiState != MappedPOIState.UNDISCOVERED) continue;

                    // The component is passed by reference, so the service can change it in place.
                    poiService.OnPOIDiscovered(entity, ref poiComponent);
                }
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
