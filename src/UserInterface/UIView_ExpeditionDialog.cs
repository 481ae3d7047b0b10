/*
 * Shows a world-anchored dialog that follows an explorer entity and lists the buttons of an
 * interaction point group. Both opening and BroadcastDataToView pass their data to OnDataReceived.
 * OnDataReceived drops the previous position subscription and spawns the group output. It requests
 * a close when fewer than two buttons result. It tracks the explorer's transform through WorldUI
 * and, if the camera is not already fixed, fixes it to the group's named camera position. Closing
 * unsubscribes, despawns the output and releases the fixed camera.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Graph.POIGraph;
using Graph.POIGraph.Data;
using Service.Data;
using Service.EntityManager;
using Service.Expedition;
using Service.GameplayCamera;
using Service.POI;
using UnityEngine;

namespace UserInterface
{
    public class UIView_ExpeditionDialog : UIView
    {
        [InjectService] private IExpeditionService expeditionService;
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IGameplayCameraService gameplayCameraService;

        /// <summary>
        /// Taken from the same GameObject in OnInitialize and moved to the explorer's position on
        /// every transform update.
        /// </summary>
        private WorldUI worldUI;
        /// <summary>
        /// Holds the last matching data, so UpdateCurrentDisplayedInteractionGroup can rebuild from
        /// it and closing can find the explorer.
        /// </summary>
        private UIView_ExpeditionDialogData dialogData;

        /// <summary>
        /// At most one subscription is live. OnDataReceived and closing unsubscribe and null it,
        /// while ResetView only nulls it.
        /// </summary>
        private IUnsubscribable positionSubscription;

        public struct UIView_ExpeditionDialogData
        {
            public int explorerEntity;
            public InteractionPointGroup interactionPointGroup;
            public ExpeditionMetaData expeditionMetaData;
        }

        public override string ViewType
        {
            get { return "DIALOG"; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.worldUI = GetComponent<WorldUI>();
        }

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

        void OnDataReceived(object data)
        {
            // Unsubscribes before anything else, even for data of another type, so a broadcast
            // never leaves two position subscriptions running.
            dataService.UnsubscribeAndSetNull(ref positionSubscription);
        
            // Data of any other type changes nothing else, and dialogData keeps its previous
            // value.
            if (data is UIView_ExpeditionDialogData receivedData)
            {
                this.dialogData = receivedData;

                UIDef_InteractionGroupOutput.UIDef_InteractionGroupOutputData interactionGroupOutputData
                    = new UIDef_InteractionGroupOutput.UIDef_InteractionGroupOutputData()
                    {
                        explorerEntity = receivedData.explorerEntity,
                        interactionPointGroup = receivedData.interactionPointGroup,
                        expeditionMetaData = receivedData.expeditionMetaData
                    };
                UIDef_InteractionGroupOutput output = UIDefinitionSpawner.SpawnDefinition<UIDef_InteractionGroupOutput>(
                    definitionContainer, interactionGroupOutputData);

                //No buttons so no dialog needed
                if (output.GetButtonCount() < 2)
                    uiService.CloseView(CanvasType.Expedition, ViewType);

                var interWorld = entityManager.GetInterWorld();
                // Creation and later changes both move the dialog to the explorer's position.
                positionSubscription = dataService.SubscribeToComponent<TransformComponent>(this, receivedData.explorerEntity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    (_entity,_transformComp) => { worldUI.SetWorldPosition(_transformComp._position);},
                    (_entity,_transformComp) => { worldUI.SetWorldPosition(_transformComp._position);});

                // When the camera is already fixed, it is left alone, so repeated broadcasts do
                // not move it again.
                if (gameplayCameraService.IsCameraFixed() == false)
                {
                    var expeditionService = this.expeditionService.GetActiveExpedition();
                    string passageId = receivedData.interactionPointGroup.fixedCameraPosition;

                    // A blank ID, or one missing from cameraPositions, leaves the camera as it is.
                    if (!string.IsNullOrWhiteSpace(passageId)
                        && expeditionService.expeditionMetaData.ingamePOISet.cameraPositions.TryGetValue(passageId, out Graph.POIGraph.Data.Transform confirmedTransform))
                    {
                        // Passes the transform of the expedition metadata entity, together with
                        // the target position and rotation, to the camera service.
                        TransformComponent playerTransform = interWorld.GetTransformComponent(expeditionService.expeditionMetaData.entity);
                        gameplayCameraService.SetFixedCameraView(playerTransform, confirmedTransform.position, confirmedTransform.rotation, true);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds from the stored dialogData, but only while the view is open.
        /// </summary>
        public void UpdateCurrentDisplayedInteractionGroup()
        {
            if (IsOpen)
                OnDataReceived(dialogData);
        }

        protected override void OnCloseViewStarted()
        {
            dataService.UnsubscribeAndSetNull(ref positionSubscription);

            base.OnCloseViewStarted();

            UIDefinitionSpawner.DespawnDefinition(definitionContainer);

            // If the explorer has a path longer than one node, the camera is released toward the
            // last node. Otherwise it gets a plain release.
            if(entityManager.GetInterWorld().HasPathComponent(dialogData.explorerEntity, out PathComponent pathComponent)
               && pathComponent.nodes.Count > 1)
                this.gameplayCameraService.ReleaseFixedCamera(true, pathComponent.nodes[pathComponent.nodes.Count - 1]);
            else
                this.gameplayCameraService.ReleaseFixedCamera();
        }

        /// <summary>
        /// Returns the entity position plus the offset rotated by the entity rotation. An empty
        /// interactableId means the main POI with a zero offset. Otherwise the first interaction
        /// offset is used, or zero if there is none. Example: an offset of (0,0,2) with a 90° yaw
        /// gives (2,0,0) added to the position.
        /// </summary>
        private Vector3 GetInteractionGroupPosition(InteractionPointGroup interactionPointGroup)
        {
            EZInterWorld interWorld = entityManager.GetInterWorld();
            ActiveExpedition expedition = expeditionService.GetActiveExpedition();

            Vector3 offset = Vector3.zero;
            TransformComponent transformComponent;

            // Main POI Interaction 
            if (string.IsNullOrWhiteSpace(interactionPointGroup.interactableId))
            { 
                transformComponent = interWorld.GetTransformComponent(expedition.expeditionMetaData.entity);
            }
            else
            {
                int entity = expedition.expeditionMetaData.GetEntityByInteractableID(interactionPointGroup.interactableId);
                transformComponent = interWorld.GetTransformComponent(entity);

                POIInteractableComponent poiInteractableComponent = interWorld.GetPOIInteractableComponent(entity);
                offset = poiInteractableComponent.interactionOffsets.Count > 0 ? poiInteractableComponent.interactionOffsets[0] : Vector3.zero;
            }

            return transformComponent._rotation * offset + transformComponent._position;

        }

        public override void ResetView()
        {
            base.ResetView();

            // Drops the reference without unsubscribing.
            positionSubscription = null;
        }
    }
}
