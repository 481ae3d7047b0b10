/*
 * Stops the moving interactable named by the event when the POI event starts. An entity without a
 * moving POI interactable component is left alone.
 */
using Components;
using Framework;
using Framework.Services;
using Service.EntityManager;
using Service.Expedition;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class StopActiveMovementEventImpl : POIEventImpl<Graph.POIGraph.Events.StopActiveMovementEvent>
    {
        [InjectService] IExpeditionService expeditionService;
        [InjectService] IEntityManagerService entityManager;

        public StopActiveMovementEventImpl()
        {
            // Turns on the inherited skipForceExecution flag for every instance, as
            // StopSoundEventImpl also does.
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // The event's interactable id is mapped to an entity through the expedition metadata.
            // The component check below keeps StopMovingInteractable away from entities that are
            // not moving POI interactables.
            int entityToStop = activeExpedition.expeditionMetaData.GetEntityByInteractableID(data.movingObject);
            EZInterWorld interWorld = entityManager.GetInterWorld();
            if (!interWorld.HasMovingPOIInteractableComponent(entityToStop)) return;
            expeditionService.StopMovingInteractable(entityToStop, interWorld);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
