/*
 * Lets the player move a building's field of influence to a new spot with the pointer.
 * StartMoveFieldOfInfluenceMode first stops any running mode. It then stores the entity and sets
 * the flag in the shared serviceData, shows the overlay, an optional three-ring buff area and a
 * pointer context view, and turns off entity selection. While the flag is set, Tick moves the
 * overlay to the terrain point under the pointer. On a place action it commits that point through
 * SetFieldOfInfluenceCenter, unless the pointer is over UI, and then stops the mode. serviceData
 * is assigned only in OnNewSession or OnSaveGameLoaded, so one of them must run before any other
 * method here reads it.
 */
using Components;
using UnityEngine;
using UserInterface;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.Input;
using Service.IngameUI;
using Service.Terrain;
using Service.UI;
using Service.UIBuildingAreaQuery;
using Service.Data;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Service.FieldOfInfluence
{
    public class FieldOfInfluenceServiceImpl : IFieldOfInfluenceService
    {
        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IIngameUIService ingameUIService;

        [InjectService]
        private IInputService inputService;

        [InjectService]
        private IBuildingService buildingService;

        [InjectService]
        private IUIBuildingAreaQueryService buildingAreaQueryService;

        [InjectService]
        private IUIService uiService;

        [InjectService]
        private IAssetService assetService;

        [InjectService]
        private ITerrainService terrainService;

        private FieldOfInfluenceServiceData serviceData;

        /// <summary>
        /// No setup is needed here; yielding only makes the method finish asynchronously.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void SetFieldOfInfluenceCenter(int buildingEntity, Vector3 center, EZEcsWorld world)
        {
            // Writes the new centre and flags the component as changed.
            world.GetFieldOfInfluenceComponent(buildingEntity).center = center;
            world.MarkDirtyFieldOfInfluenceComponent(buildingEntity);

            // new center of FoI requires re-computation of building targeting and Locks
            buildingService.RemoveTargetFromBuilding(buildingEntity, world);
            world.DelLockedEntityComponentIfPresent(buildingEntity);
            // The malus is recalculated only after the old target and the lock have been cleared.
            buildingService.RecalculateFoIMalusForBuilding(buildingEntity, world);
        }

        public void StartMoveFieldOfInfluenceMode(int entity)
        {
            // Stopping first restores the previous entity's overlay, hides its buff area, closes
            // the context view and turns selection back on, so that no state from an earlier
            // entity is left behind. If the new entity has no field-of-influence component, the
            // mode stays off.
            StopMoveFieldOfInfluenceMode();
            var world = EcsWorld.GetPackedWorld<EZEcsWorld>(entity);
            if (world.HasFieldOfInfluenceComponent(entity) == true)
            {
                var foiCmp = world.GetFieldOfInfluenceComponent(entity);
                serviceData.moveFOIData.entity = entity;
                serviceData.moveFOIData.isModeActive.Value = true;

                // The overlay starts at the pointer at plateau height with the component's radius;
                // Tick moves it from then on.
                ingameUIService.ShowFieldOfInfluence(ingameUIService.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD(), foiCmp.radius);

                // The buff rings are centred on the entity's current position, not on the pointer.
                // radius2 and radius3 scale the base radius: with radius 10 and radius2 1.5, the
                // second ring is 15.
                if (world.HasFieldOfInfluenceMalusComponent(entity, out FieldOfInfluenceMalusComponent foiMalusCmp) == true)
                {
                    var transformComponent = world.GetTransformComponent(entity);
                    ingameUIService.ShowBuffArea(transformComponent._position, new List<BuffAreaData>()
                    {
                        new BuffAreaData {radius = foiCmp.radius },
                        new BuffAreaData {radius = foiCmp.radius * foiMalusCmp.radius2 },
                        new BuffAreaData {radius = foiCmp.radius * foiMalusCmp.radius3 }
                    });
                }

                int entityDefinitionID = world.GetEntityDefinitionComponent(entity).entityDefinitionID;
                //world is already known
                EntityDefinition entityDefinition = assetService.GetEntityDefinition(entityDefinitionID);

                //Pointer CONTEXT (take what is in there and pass it to the pointerContext window)
                object pointerContextData = null;
                // The first matching component in this order wins. If none matches, the view opens
                // with a null component.
                if (entityDefinition.HasComponent<ConsumeEntityComponent>())
                {
                    entityDefinition.GetComponent(out ConsumeEntityComponent consume);
                    pointerContextData = consume;
                }
                else if (entityDefinition.HasComponent<StorageComponent>())
                {
                    entityDefinition.GetComponent(out StorageComponent storage);
                    pointerContextData = storage;
                }
                else if (entityDefinition.HasComponent<ResourceSlotRequirementComponent>())
                {
                    entityDefinition.GetComponent(out ResourceSlotRequirementComponent resourceSlot);
                    pointerContextData = resourceSlot;
                }
                else if (entityDefinition.HasComponent<ZoneBuffComponent>())
                {
                    entityDefinition.GetComponent(out ZoneBuffComponent zoneBuff);
                    pointerContextData = zoneBuff;
                }
                else if (entityDefinition.HasComponent<BuffTriggerComponent>())
                {
                    entityDefinition.GetComponent(out BuffTriggerComponent triggerRadius);
                    pointerContextData = triggerRadius;
                }
                uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData() { entity = entity, component = pointerContextData }, false);
                
                // Selection input stays off until StopMoveFieldOfInfluenceMode turns it back on.
                inputService.GetCurrentInputState().selectEntity.Action.Disable();
            }
        }

        public void StopMoveFieldOfInfluenceMode()
        {
            // Does nothing unless the mode is active.
            if (serviceData.moveFOIData.isModeActive.Value == true)
            {
                // Puts the overlay back to the entity's stored centre, if the entity still exists.
                if (MWAGlobal.IsEntityValid(serviceData.moveFOIData.entity) == true)
                {
                    ingameUIService.ShowFieldOfInfluenceForEntity(serviceData.moveFOIData.entity);
                }
                // The buff area is hidden even when the entity no longer exists.
                ingameUIService.HideBuffArea();
                serviceData.moveFOIData.isModeActive.Value = false;

                //CloseUI again
                uiService.CloseView(CanvasType.Ingame, "PointerContext");

                //restore key input
                inputService.GetCurrentInputState().selectEntity.Action.Enable();
            }
        }

        public bool IsMoveFieldOfInfluenceModeActive()
        {
            // Reads the flag from serviceData, so a session or a save must already be loaded.
            return serviceData.moveFOIData.isModeActive.Value;
        }

        public void Tick()
        {
            if (serviceData.moveFOIData.isModeActive.Value == true)
            {
                // Each tick the overlay follows the terrain point under the pointer. This is the
                // same source of position that OnUpdateFieldOfInfluenceForEntity later commits.
                ingameUIService.SetFieldOfInfluencePosition(terrainService.GetPositionAtPointer());

                //Test for placing FOI
                var inputState = inputService.GetCurrentInputState();
                if (inputState.place.performed == true)
                {
                    //UI Over? then Discard!
                    if (inputState.isPointerOverUI == false && MWAGlobal.IsEntityValid(serviceData.moveFOIData.entity) == true)
                    {
                        // This runs only when the pointer is off UI and the entity still exists.
                        OnUpdateFieldOfInfluenceForEntity();
                    }

                    // The mode ends on every place action, so a click over UI cancels the move
                    // rather than committing it.
                    StopMoveFieldOfInfluenceMode();
                }
            }
        }

        private void OnUpdateFieldOfInfluenceForEntity()
        {
            var world = EcsWorld.GetPackedWorld<EZEcsWorld>(serviceData.moveFOIData.entity);
            // The pointer position is read again at commit time, not taken from the overlay.
            SetFieldOfInfluenceCenter(serviceData.moveFOIData.entity, terrainService.GetPositionAtPointer(), world);
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
            // Replaces serviceData for a new session. The flag argument differs from the one used
            // after loading a save.
            serviceData = dataService.Get<FieldOfInfluenceServiceData>(true);
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            // Takes the service data from the loaded save, replacing the reference used by every
            // other method here.
            serviceData = dataService.Get<FieldOfInfluenceServiceData>(false);
            await Task.Yield();
        }
    }
}
