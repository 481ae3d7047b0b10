/*
 * Sets the gameplay camera's minimum height relative to the expedition's player entity when the
 * POI event starts. The height offset comes from the event data when it is positive and from the
 * ruin set otherwise. The event does no end or metadata work.
 */
using Components;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.GameplayCamera;
using Service.MapGeneration;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SetCameraPositionEventImpl : POIEventImpl<Graph.POIGraph.Events.SetCameraPositionEvent>
    {
        [InjectService] IGameplayCameraService gameplayCameraService;
        [InjectService] IAssetService assetService;
        [InjectService] IMapGenerationService mapGenerationService;
        [InjectService] IEntityManagerService entityManagerService;

        public SetCameraPositionEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // A positive minYPosition wins, e.g. 3 puts the floor 3 above the entity; otherwise
            // bridge ruin sets use 5 and all others 0. The offset is added to the y of the
            // metadata's player entity, not of the explorer passed in.
            float defaultPosition = 0f;
            if (data.minYPosition > 0) defaultPosition = data.minYPosition;
            else if (assetService.GetRuinSet(activeExpedition.expeditionMetaData.ruinSetId).IsBridge) defaultPosition = 5f;
            TransformComponent playerTransform = entityManagerService.GetInterWorld().GetTransformComponent(activeExpedition.expeditionMetaData.entity);
            gameplayCameraService.SetCameraMinYPos(playerTransform._position.y + defaultPosition);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
