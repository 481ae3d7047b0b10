/*
 * Fills the inspector from the data it receives, both when it opens and when data is broadcast to
 * it while open. Entity data is kept so that its field of influence can be shown now and hidden on
 * close. Road build mode, cell production mode or a plain definition type each spawn a definition
 * into the container. Closing stops camera following, deselects entities, clears the inspected
 * entity and removes settler highlights.
 */
using Framework.Services;
using Service.Asset;
using Service.Building;
using Service.GameplayCamera;
using Service.IngameUI;
using Service.SelectEntity;
using UnityEngine;
using GentlyUI.ModularUI;

namespace UserInterface
{
    public class UIView_Inspector : UIView
    {
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IGameplayCameraService gameplayCameraService;

        /// <summary>
        /// Nullable so that closing can tell whether a field of influence was shown. It is set back
        /// to null at the end of OnCloseViewStarted.
        /// </summary>
        private EntityViewData? entityViewData;
        
        public override string ViewType => "Inspector";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            // Data of any other type, including null, changes nothing.
            switch (data)
            {
                case EntityViewData entityViewData:
                    this.entityViewData = entityViewData;
                    ingameUIService.ShowFieldOfInfluenceForEntity(entityViewData.entity);
                    break;
                case Service.Roads.RoadsServiceImpl.BuildMode buildMode:
                    currentDefinition = UIDefinitionSpawner.SpawnDefinition(definitionContainer,
                        typeof(UIDef_ContextInspector_RoadBuildingMode), buildMode) as UIDefinitionEZ2;
                    break;
                case Service.Building.BuildingServiceData.CellProductionMode cellProductionMode:
                    currentDefinition = UIDefinitionSpawner.SpawnDefinition(definitionContainer,
                typeof(UIDef_ContextInspector_CellProductionMode), cellProductionMode) as UIDefinitionEZ2;
                    break;
                // A plain Type is spawned without extra data.
                case System.Type type:
                    currentDefinition = UIDefinitionSpawner.SpawnDefinition(definitionContainer, type) as UIDefinitionEZ2;
                    break;
            }
        }
        
        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            gameplayCameraService.StopFollowEntity();
            selectEntityService.DeselectEntities();
            uiService.ClearCurrentInspectedEntity();

            if (entityViewData != null)
            {
                ingameUIService.HideFieldOfInfluence(entityViewData.Value.entity);
            }

            // Only a construction inspector has settler highlights to clear here.
            if (currentDefinition is UIDef_InspectorConstruction uiDefInspector)
            {
                uiDefInspector.ClearAllSettlerHighlights();
            }
            
            entityViewData = null;
        }
    }
}
