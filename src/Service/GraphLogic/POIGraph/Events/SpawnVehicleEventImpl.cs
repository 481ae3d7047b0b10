/*
 * Spawns a vehicle next to the expedition's existing vehicle, on the side facing away from the
 * player entity, and initialises its slot-based inventory if it has one. Sandbox expeditions spawn
 * nothing.
 */
using Components;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.Pathfinding;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SpawnVehicleEventImpl : POIEventImpl<Graph.POIGraph.Events.SpawnVehicleEvent>
    {
        [InjectService] IEntityManagerService entityManager;
        [InjectService] IAssetService assetService;
        [InjectService] IPathfindingService pathfindingService;

        public SpawnVehicleEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (activeExpedition.sandboxMode) return;
            EZInterWorld interWorld = entityManager.GetInterWorld();
            int vehicleEntity = activeExpedition.vehicle;
            Vector3 vehiclePos = interWorld.GetTransformComponent(vehicleEntity)._position;
            Bounds vehicleBounds = interWorld.GetRenderComponent(vehicleEntity).bounds;
            Vector3 explorerPos = interWorld.GetTransformComponent(activeExpedition.expeditionMetaData.entity)._position;
            // The spawn point lies beyond the current vehicle along the player-to-vehicle
            // direction, one bounds diagonal away, e.g. vehicle at (10,0,0), player at (0,0,0) and
            // diagonal 4 give (14,0,0). If both positions coincide, the normalized vector is zero
            // and the point is the vehicle position.
            Vector3 vehicleFlippedDiff = (vehiclePos - explorerPos).normalized;
            Vector3 spawnPosition = vehiclePos + vehicleFlippedDiff * vehicleBounds.size.magnitude;
            // Height is flattened to 0 before the point is snapped to the nearest point in the
            // inter area, searched from the vehicle position.
            spawnPosition.y = 0;
            spawnPosition = pathfindingService.GetNearestPointInArea(spawnPosition, vehiclePos, GraphsToConsider.InterArea);
            EntityDefinition vehicleDef = assetService.GetEntityDefinition(data.vehicleToSpawn);
            int vehicle = entityManager.CreateEntityFromAsset(interWorld, vehicleDef, spawnPosition, Quaternion.identity, 1f, true);

            // Init is called only on vehicles created with a slot-based inventory component.
            if (interWorld.HasSlotBasedInventoryComponent(vehicle, out var inventoryComponent)) inventoryComponent.Init();
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
