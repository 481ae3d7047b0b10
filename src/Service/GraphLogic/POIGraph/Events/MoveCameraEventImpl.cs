/*
 * Puts the gameplay camera into a fixed view at a named camera position from the POI set when the
 * event starts. A name that the set does not define leaves the camera unchanged.
 */
using Components;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.GameplayCamera;
using Service.EntityManager;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class MoveCameraEventImpl : POIEventImpl<MoveCameraEvent>
    {
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private IEntityManagerService entityManagerService;

        public MoveCameraEventImpl()
        {
            // Sets the inherited skipForceExecution flag before the services are injected.
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (activeExpedition.expeditionMetaData.ingamePOISet.cameraPositions.TryGetValue(data.targetPosition, out Graph.POIGraph.Data.Transform position))
            {
                // The POI entity's transform is read from the interaction world and passed to the
                // camera service together with the stored position and rotation.
                TransformComponent transform = entityManagerService.GetInterWorld().GetTransformComponent(activeExpedition.expeditionMetaData.entity);
                gameplayCameraService.SetFixedCameraView(transform, position.position, position.rotation, true);
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
