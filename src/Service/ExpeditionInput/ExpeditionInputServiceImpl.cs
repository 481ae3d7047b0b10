/*
 * Turns pointer input during an expedition into entity selection and hover cursors.
 * ExpeditionStart must run before Tick or SelectEntity, because it fills the selectable-entity
 * table and stores interWorld and the active expedition that both of them read. On each Tick, a
 * click on an exploration entity selects it. Otherwise, while an entity is selected, hovering sets
 * an override cursor once per newly hovered entity and clears it when nothing is hovered.
 * SelectEntity and DeselectEntity keep currentlySelectedEntity and unitSelected in step, with 0
 * meaning nothing is selected.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;
using UserInterface;
using Generator;
using Service.Input;
using Service.SelectEntity;
using Service.Data;
using Service.Expedition;
using Service.Pathfinding;
using Service.EntityManager;
using Service.Unit;
using Service.Asset;
using Service.Cursor;
using Service.UI;
using Service.Audio;
using Service.GameplayCamera;

namespace Service.ExpeditionInput
{
    public partial class ExpeditionInputServiceImpl : IExpeditionInputService
    {
        [InjectService] private IInputService           inputService;
        [InjectService] private ISelectEntityService    selectEntityService;
        [InjectService] private IDataService            dataService;
        [InjectService] private IExpeditionService      expeditionService;
        [InjectService] private IEntityManagerService   entityManager;
        [InjectService] private IUnitService            unitService;
        [InjectService] private IPathfindingService     pathfindingService;
        [InjectService] private IAssetService           assetService;
        [InjectService] private ICursorService          cursorService;
        [InjectService] private IUIService              uiService;
        [InjectService] private IAudioService           audioService;
        [InjectService] private IGameplayCameraService  gameplayCameraService;

        private ExpeditionInputServiceData serviceData;
        private ActiveExpedition currentlyActiveExpedition;


        public async Task InitializeAsync()
        {
            await Task.Yield();
        }


        public void OnExitSession()
        {
        }


        public void OnNewSession()
        {
            // Tick and the selection methods read and write this object, so it must be fetched
            // before they run; a loaded save fetches it again with false.
            serviceData = dataService.Get<ExpeditionInputServiceData>(true);
        }


        public void OnQuit()
        {
        }


        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ExpeditionInputServiceData>(false);
            await Task.Yield();
        }


        /// <summary>
        /// Entity whose cursor was last set, so the cursor is worked out only once per hovered
        /// entity; null forces the next hover to recompute it.
        /// </summary>
        private int? lastInteractable;
        public void Tick(float unscaledDeltaTime)
        {
            // Check if there is an entity under the pointer, in one go.
            bool belowPointer               = selectEntityService.EntityBelowPointer(out int entity);
            InputServiceImpl.CurrentInputState currentInput = inputService.GetCurrentInputState();

            // A click on an exploration entity selects it and ends the tick, so the hover logic
            // below does not run that frame; this works even when nothing is selected yet.
            if(currentInput.selectEntity.performed && !currentInput.isPointerOverUI)
            {
                if(belowPointer && interWorld.HasTagAll(entity, EcsEntityType.ExplorationFilter))
                {
                    SelectEntity(entity, false);
                    return;
                }
            }

            // No interactions are possible if the player doesn't have control.
            if(serviceData.currentlySelectedEntity <= 0)
            {
                return;
            }

            // If the hovered entity changes, check if the new entity is interactable with the selected entity. This is cached because it might be a costly
            // operation.
            if(belowPointer && !currentInput.isPointerOverUI)
            {
                if(entity != lastInteractable)
                {
                    // The vehicle always gets the Interactable cursor, without going through the
                    // interactable checks below.
                    if (entity == currentlyActiveExpedition.vehicle)
                    {
                        cursorService.SetOverrideCursor(EZ2EnumPool.CursorEnum.Interactable);
                        lastInteractable = entity;
                        return;
                    }

                    // If any check fails (the entity is outside EZInterWorld, has no
                    // POIInteractableComponent, is not clickable, or its interactableID has no
                    // interaction point group in the expedition metadata), the Generic_Off cursor
                    // is shown.
                    if (!(EcsWorld.GetPackedWorld(entity, true) is EZInterWorld) || !interWorld.HasPOIInteractableComponent(entity, out POIInteractableComponent poiInteractableComponent) || !poiInteractableComponent.isClickable || 
                        !currentlyActiveExpedition.expeditionMetaData.HasInteractionPointGroup(poiInteractableComponent.interactableID, out Graph.POIGraph.InteractionPointGroup interactionPointGroup))
                    {
                        cursorService.SetOverrideCursor(EZ2EnumPool.CursorEnum.INTERACTABLE_Generic_Off);
                    }
                    else
                    {
                        // Transform specific and generic cursor versions into the same one
                        if ((int) interactionPointGroup.cursor <= (int) EZ2EnumPool.CursorEnum.INTERACTABLE_Generic)
                        {
                            cursorService.SetOverrideCursor(EZ2EnumPool.CursorEnum.INTERACTABLE_Generic);
                        }
                        else
                        {
                            // Cursors placed after INTERACTABLE_Generic in the enum are shown
                            // exactly as the group specifies.
                            cursorService.SetOverrideCursor(interactionPointGroup.cursor);
                        }
                    }

                    // Caching the entity makes later ticks over the same entity skip these checks
                    // and reach the early return below.
                    lastInteractable = entity;
                    return;
                }
            }

            // Still hovering the cached entity: keep the current cursor rather
            // than clearing it.
            if (lastInteractable != null && entity == lastInteractable && belowPointer && !currentInput.isPointerOverUI)
            {
                return;
            }

            // Reached when nothing is hovered or the pointer is over UI;
            // the cache is reset so the next hover recomputes.
            cursorService.ClearOverrideCursor();
            lastInteractable = null;
        }


        public void ExpeditionStart(ActiveExpedition activeExpedition)
        {
            // Copy in all the entities that will be interactable. These do not include scripted ones (farmer and dog) that will temporarily lock the dialog UIs.
            serviceData.selectableEntities = new Dictionary<int, bool>();
            // Dictionary.Add throws if explorerEntities lists the same entity twice; entities not
            // listed here cannot be selected until SetEntitySelectable adds them.
            for(int i = 0, cnt = activeExpedition.explorerEntities.Count; i < cnt; ++i)
            {
                serviceData.selectableEntities.Add(activeExpedition.explorerEntities[i], true);
            }

            // Tick and SelectEntity read both of these, so they stay unset until this method has
            // run.
            interWorld = entityManager.GetInterWorld();
            currentlyActiveExpedition = activeExpedition;
        }


        public void ExpeditionEndCleanup()
        {
            // DeselectEntity already zeroes these fields when an entity is selected; the explicit
            // resets below cover the case where none was. selectableEntities is left as it is.
            DeselectEntity(serviceData.currentlySelectedEntity);
            
            serviceData.unitSelected = false;
            serviceData.currentlySelectedEntity = 0;

            currentlyActiveExpedition = null;
        }


        public bool SelectEntity(int entity, bool focusCamera)
        {
            // Entities missing from the table, or marked false, are refused and the current
            // selection stays.
            if (!serviceData.selectableEntities.TryGetValue(entity, out bool entitySelectable) || !entitySelectable)
            {
                return false;
            }

            // Read before DeselectEntity, which resets the field to 0.
            int previousEntity = serviceData.currentlySelectedEntity;

            // Deselect the currently selected unit.
            DeselectEntity(serviceData.currentlySelectedEntity);

            // Show selection object, also focus the camera on the selected entity.
            selectEntityService.SelectEntity(entity, focusCamera, false, false);
            serviceData.currentlySelectedEntity = entity;

            // DeselectEntity has just set unitSelected to false, so selecting a non-unit leaves it
            // false.
            if (EcsEntityType.IsUnit(interWorld, entity))
            {
                serviceData.unitSelected = true;
            }

            // Selecting a different entity closes the dialog view.
            if(entity != previousEntity)
            {
                // Reselecting the same entity keeps the dialog open, even though that entity is
                // still deselected and selected again.
                uiService.CloseView(CanvasType.Expedition, "DIALOG");
            }

            return true;
        }


        public void DeselectEntity(int entity)
        {
            // An id of 0 or below means no selection, so the call does nothing; this lets callers
            // pass currentlySelectedEntity without checking it.
            if (entity <= 0) return;

            selectEntityService.DeselectEntity(entity, true);
            // Cleared whatever entity was passed, even if it was not the current selection.
            serviceData.currentlySelectedEntity = 0;
            serviceData.unitSelected = false;
        }


        public void SetEntitySelectable(int entity, bool isSelectable)
        {
            // The indexer adds or overwrites the entry; false keeps the entry but makes
            // SelectEntity refuse it. The table exists only after ExpeditionStart.
            serviceData.selectableEntities[entity] = isSelectable;
        }
    }
}
