/*
 * Holds the building-placement helpers of a system bound to the construction HUD view. It caches
 * the grid cell size and a filter over entities that carry building-mode, transform and
 * entity-definition components, and provides checks and actions used while placing a building.
 * Ground is checked against either an explicit ground requirement or the entity's grid footprint.
 * Placement is refused for negative or dead zones. A placement choice decides between a real
 * building and a blueprint. Failed placements play a fail sound and show a fly-up message, and
 * some failure kinds are silenced by blueprint or zone-occupation mode.
 */
using Framework;
using Leopotam.EcsLite;
using Service.Building;
using Service.EntityManager;
using Service.Grid;
using Service.GameplayCamera;
using static Service.Input.InputServiceImpl;
using UnityEngine;
using Leopotam.EcsLite.ExtendedSystems;
using Components;
using UserInterface;
using Data;
using GentlyUI;

namespace Systems
{
    [EcsUguiNamedView("Ingame_constructionHUD")]
    public partial class BuildingModeSystem : DefaultSystem<EZMiscWorld>
    {
        public BuildingModeSystem(EZMiscWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            // The cell size is read once before Init, so later grid math in this system depends on
            // the grid's cell size staying fixed afterwards.
            cellSize = gridService.CellSize();
            // Only entities that have all three components are visited.
            filter = world.Filter<BuildingModeComponent>()
                .Inc<TransformComponent>()
                .Inc<EntityDefinitionComponent>()
                .End(512);
        }

        private bool IsGroundValid(int entity, TransformComponent transformComponent, GroundRequirmentComponent? groundRequirementComp)
        {
            // A ground requirement, when present, takes precedence over the footprint. Without
            // one, the footprint in the entity's GridSizeComponent decides the ground check.
            if (groundRequirementComp != null)
            {
                return buildingService.CheckForGround(transformComponent._position, transformComponent._rotation, groundRequirementComp.Value);
            }
            else
            {
                ref GridSizeComponent gridSizeComponent = ref world.GetGridSizeComponent(entity);
                return buildingService.CheckForGround(transformComponent._position, transformComponent._rotation, gridSizeComponent);
            }
        }

        /// <summary>
        /// Truth table: zone-occupation mode active gives false; enough resources with blueprint
        /// mode off gives false; missing resources or blueprint mode on gives true.
        /// </summary>
        private bool PlaceAsBlueprint(bool hasEnoughResources)
        {
            if (zoneOccupationService.IsZoneOccupationModeActive())
                return false;

            return !hasEnoughResources || buildingService.IsBlueprintModeEnabled();
        }

        /// <summary>
        /// Some failures are silenced. A progression failure in blueprint mode is ignored. In
        /// zone-occupation mode only a wrong ground type is reported.
        /// </summary>
        private void OnCreateBuildingFailed(FailType failType)
        {
            //"progression" message is optional
            if (buildingService.IsBlueprintModeEnabled() && failType == FailType.ProgressionRequirementNotMet)
            {
                return;
            }
            if (zoneOccupationService.IsZoneOccupationModeActive() && failType != FailType.WrongGroundType)
            {
                return;
            }
            // The fail sound plays for every failure that gets past the two filters above,
            // including kinds that have no fly-up message in the switch.
            audioService.PlaySoundUI(VelviRix.Runtime.SoundEffectKeys.ui_main_imp_o_placebuildingfail, clip: true);
            switch (failType)
            {
                case FailType.MissingResources:
                    {
                        uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp", new UIView_OverlayFlyUpData()
                        {
                            textColor = UIManager.UISettings.GetColor("negative"),
                            locaKey = LocaText.Get_Resource_Missing_ID,
                            usePointerWorldPosition = true
                        });
                    }
                    break;
                case FailType.NoResourceSlot:
                    {
                        uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp", new UIView_OverlayFlyUpData()
                        {
                            textColor = UIManager.UISettings.GetColor("negative"),
                            locaKey = LocaText.Get_Build_NoResourceSlot_ID,
                            usePointerWorldPosition = true
                        });
                    }
                    break;
                case FailType.WrongGroundType:
                    {
                        uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp", new UIView_OverlayFlyUpData()
                        {
                            textColor = UIManager.UISettings.GetColor("negative"),
                            locaKey = LocaText.Get_Build_WrongGroundType_ID,
                            usePointerWorldPosition = true
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        private int CreateBuilding(EZEcsWorld buildingWorld, int currentEntityDefinitionID, TransformComponent transformComponent, BuildingModeData bModeData)
        {
            // buildImmediately false and setActive true are fixed here. Only the blueprint flag
            // comes from the building-mode data.
            int entity = buildingService.CreateBuilding(buildingWorld, currentEntityDefinitionID, transformComponent._position, transformComponent._rotation, 1, buildImmediately: false, setActive: true, bModeData.createInBlueprintMode);
            if (buildingWorld.HasConvertResourcesComponent(entity))
            {
                // fix first recipe being updated with update
                ref var convertComponent = ref buildingWorld.GetConvertResourcesComponent(entity);
                // The index is set to 0 before ChangeRecipe, so the switch always starts from the
                // first recipe and ends on the recipe index chosen in building mode.
                convertComponent.currentRecipeIdx = 0;
                buildingService.ChangeRecipe(entity, bModeData.currentRecipeIndex, buildingWorld);
            }

            return entity;
        }

        private bool IsPlacementAllowed(int zoneID)
        {
            // Negative zone IDs are rejected outright.
            if (zoneID < 0)
                return false;

            // A zone whose metadata is not alive is still accepted in zone-occupation mode, or
            // when it is the zone the HUD currently shows.
            if (!zoneService.GetZoneMetaData(zoneID).IsAlive() && (zoneOccupationService.IsZoneOccupationModeActive() == false && zoneID != ingameUIService.GetCurrentZoneForHUD().Value))
                return false;

            return true;
        }
    }
}
