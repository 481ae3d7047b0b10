/*
 * Each frame that the building service reports building mode, moves every preview entity except
 * the landing stage preview with the pointer and turns it in 90-degree steps. On a place click
 * outside the UI, TryPlaceBuilding runs its checks in a fixed order: zone permission, unlock,
 * ground, resource slot, then resources. The first check that fails reports its FailType, and when
 * all pass the building is created in the zone's world. buildingModeData is refilled by the
 * service at the start of each Run and then read and changed by TryPlaceBuilding.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Building;
using UnityEngine;
using static Service.Input.InputServiceImpl;

namespace Systems
{
    public partial class BuildingModeSystem
    {
        [InjectService] private Service.Grid.IGridService gridService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.ZoneOccupation.IZoneOccupationService zoneOccupationService;
        [InjectService] private Service.Audio.IAudioService audioService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.IngameUI.IIngameUIService ingameUIService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] private Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService buildingAreaQueryService;

        private EcsFilter<NoFilterData> filter;
        private int cellSize;

        /// <summary>Why placing a building failed.</summary>
        private enum FailType
        {
            MissingResources,
            NoResourceSlot,
            WrongGroundType,
            ProgressionRequirementNotMet,
        }

        /// <summary>
        /// TryPlaceBuilding reads buildingDefinitionID from this field and writes
        /// createInBlueprintMode into it before passing it to CreateBuilding, so the flag must be
        /// set before that call.
        /// </summary>
        private BuildingModeData buildingModeData;

        /// <summary>
        /// Moves the building being placed with the pointer (snapped to the grid, turned in steps
        /// of 90 degrees by the rotate inputs) and places it on a click that is not over the UI.
        /// The landing stage preview is moved by the UI and is left alone here.
        /// </summary>
        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            // With no building mode data, nothing moves and nothing is placed this frame.
            if (!buildingService.GetBuildingModeData(ref buildingModeData))
                return;

            CurrentInputState currentInput = inputService.GetCurrentInputState();

            foreach ((int entity, _) in filter)
            {
                if (world.GetBuildingModeComponent(entity).isLandingStagePreview)
                    continue;

                ref TransformComponent transformComponent = ref world.GetTransformComponent(entity);

                // If both rotate inputs are performed in the same frame, +90 then -90 returns to
                // the old rotation, so the comparison below finds no change and SetRotation is
                // skipped.
                Quaternion rotation = transformComponent._rotation;
                if (currentInput.rotate.performed)
                    rotation *= Quaternion.Euler(0f, 90f, 0f);
                if (currentInput.rotateInverse.performed)
                    rotation *= Quaternion.Euler(0f, -90f, 0f);
                if (rotation != transformComponent._rotation)
                    transformComponent.SetRotation(entity, rotation, world);

                // While place is held the building stays where the press began.
                if (!currentInput.place.held)
                {
                    Vector3 position = ingameUIService.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD();
                    if (world.HasGridSizeComponent(entity))
                    {
                        // The snap uses the yaw computed above, so a rotation made this frame
                        // already shapes the footprint the position snaps to.
                        position = gridService.SnapToGridWithFootprint(position, world.GetGridSizeComponent(entity).cellSize, rotation.eulerAngles.y);
                    }
                    transformComponent.SetPosition(entity, position, world);
                }

                // The click is handled after the move, so TryPlaceBuilding sees the position and
                // rotation set this frame.
                if (currentInput.place.performed && !currentInput.isPointerOverUI)
                {
                    TryPlaceBuilding(entity, transformComponent, currentInput.shift.held);
                }
            }
        }

        /// <summary>
        /// Places the building where the preview stands, or reports why it cannot be placed. The
        /// mode ends after a placement unless shift is held.
        /// </summary>
        private void TryPlaceBuilding(int entity, TransformComponent transformComponent, bool keepPlacing)
        {
            // The zone comes from the preview's own position, so that zone decides the permission,
            // the resources and the world the building is created in.
            int zoneID = zoneService.GetZoneAtPosition(transformComponent._position);
            if (!IsPlacementAllowed(zoneID))
                return;

            int definitionID = buildingModeData.buildingDefinitionID;
            Service.Asset.EntityDefinition entityDefinition = assetService.GetEntityDefinition(definitionID);

            // Only the first failing check is reported; for example, a locked building on the
            // wrong ground reports only ProgressionRequirementNotMet.
            if (!technologyService.IsBuildingUnlocked(definitionID))
            {
                OnCreateBuildingFailed(FailType.ProgressionRequirementNotMet);
                return;
            }

            // Stays null when the definition has no GroundRequirmentComponent, and IsGroundValid
            // receives that null.
            GroundRequirmentComponent? groundRequirement = null;
            if (entityDefinition.GetComponent(out GroundRequirmentComponent groundRequirementComponent))
                groundRequirement = groundRequirementComponent;

            if (!IsGroundValid(entity, transformComponent, groundRequirement))
            {
                OnCreateBuildingFailed(FailType.WrongGroundType);
                return;
            }

            // The free-slot check runs only for definitions that carry
            // ResourceSlotRequirementComponent; other buildings skip it.
            if (entityDefinition.HasComponent<ResourceSlotRequirementComponent>() && !HasFreeResourceSlot())
            {
                OnCreateBuildingFailed(FailType.NoResourceSlot);
                return;
            }

            bool hasEnoughResources = buildingService.HasEnoughResourcesToCreateBuilding(zoneID, definitionID);
            // PlaceAsBlueprint is called even when resources suffice, so its result is stored in
            // the flag in every case.
            buildingModeData.createInBlueprintMode = PlaceAsBlueprint(hasEnoughResources);
            // Missing resources fail only when PlaceAsBlueprint did not choose a blueprint;
            // otherwise the building is created as a blueprint.
            if (!hasEnoughResources && !buildingModeData.createInBlueprintMode)
            {
                OnCreateBuildingFailed(FailType.MissingResources);
                return;
            }

            int building = CreateBuilding(entityManagerService.GetZoneWorld(zoneID), definitionID, transformComponent, buildingModeData);
            // The building (a blueprint too) takes its slot until it is demolished or cancelled.
            if (entityDefinition.HasComponent<ResourceSlotRequirementComponent>())
                buildingService.OccupyEntity(buildingAreaQueryService.GetCurrentQueryData().resourceSlotQuery.ClosestResult.Value.entity, building);

            // keepPlacing is the shift state from Run; without shift, building mode stops after
            // one placement.
            if (!keepPlacing)
            {
                buildingService.StopBuildingMode(true);
            }
        }

        /// <summary>
        /// The nearest resource deposit in the building's area exists and is not taken yet.
        /// </summary>
        private bool HasFreeResourceSlot()
        {
            var query = buildingAreaQueryService.GetCurrentQueryData().resourceSlotQuery;
            // No query, or a query without a closest result, counts as having no free slot.
            if (query == null || !query.ClosestResult.HasValue)
                return false;

            int deposit = query.ClosestResult.Value.entity;
            // The deposit counts as free when no occupying building is recorded on it in its own
            // world.
            return !EcsWorld.GetPackedWorld<EZEcsWorld>(deposit).HasEntityOccupiedByComponent(deposit);
        }
    }
}
