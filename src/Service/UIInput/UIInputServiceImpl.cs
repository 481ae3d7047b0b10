/*
 * Turns each frame's input snapshot into UI actions during a session. World clicks become entity
 * selection, and escape or cancel presses are resolved against a fixed priority list of open
 * views, modes and animations. Tick reads the state from the input service once and passes it to
 * PerformSelectInWorldCheck, which asks IsClickable whether the entity under the pointer may be
 * selected. Whenever a branch consumes escape, it calls ResetEscapeInput on the input service so
 * the press is cleared. TickFromMainMenu is the reduced variant used in the main menu, and the
 * session hooks do no work.
 */
using Framework.Services;
using Service.Building;
using Service.CameraAnimation;
using Service.Expedition;
using Service.FieldOfInfluence;
using Service.GameplayCamera;
using Service.Input;
using Service.IngameUI;
using Service.Roads;
using Service.SelectEntity;
using Service.UI;
using Service.UITutorial;
using Service.ZoneOccupation;
using System.Threading.Tasks;
using System;
using Components;
using EZ2EnumPool;
using GentlyUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;

using UnityEngine;
using UserInterface;
namespace Service.UIInput
{
    public class UIInputServiceImpl : IUIInputService
    {
        /*
         * Central Service to handle all UI usages of the input engine
         */

        //DI
        [InjectService] private IInputService inputService;
        [InjectService] private IUIService uiService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IExpeditionService expeditionService;
        [InjectService] private IGameplayCameraService gameplayCamera;
        [InjectService] private ICameraAnimationService cameraAnimationService;
        [InjectService] private IUITutorialService uiTutorialService;
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IBuildingService buildingService;
        [InjectService] private IRoadsService roadsService;
        [InjectService] private IZoneOccupationService zoneOccupationService;
        [InjectService] private IFieldOfInfluenceService fieldOfInfluenceService;
        /// <summary>
        /// Yields once so the method completes asynchronously; there is no setup to do.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void Tick()
        {
            // The snapshot is read once, and every check below in this frame uses this same value.
            InputServiceImpl.CurrentInputState currentInput = inputService.GetCurrentInputState();
            // World selection is skipped entirely while an expedition is active, so clicks then
            // neither select nor deselect through this service.
            if(!expeditionService.IsExpeditionActive().Value)
            {
                PerformSelectInWorldCheck(currentInput);
            }
            
            // This first escape block handles cases that win over everything else and returns at
            // once, which also skips the hide-UI and focus handling for this frame.
            if (currentInput.escape.performed)
            {
                // When the UI is hidden, escape only brings it back and nothing else runs.
                if (ingameUIService.IsUIHidden())
                {
                    ingameUIService.ToggleUI();
                    return;
                }
                
                //Tutorial
                if (uiService.IsViewOpen(CanvasType.Tutorial, "INFO"))
                {
                    // Escape steps through queued tutorial infos one at a time, and the INFO view
                    // closes only once TryShowNextTutorialInfo finds the queue empty.
                    if (!uiTutorialService.TryShowNextTutorialInfo())
                    {
                        uiService.CloseView(CanvasType.Tutorial, "INFO");
                    }
                    
                    inputService.ResetEscapeInput();
                    return;
                }
                
                // Escape during a drag ends the drag with the current pointer event data, as if
                // the pointer had been released.
                if(GMDraggable.currentDraggedElement != null)
                {
                    GMDraggable.currentDraggedElement.OnEndDrag(UIManager.Instance.GetCurrentPointerEventData());
                    inputService.ResetEscapeInput();
                    return;
                }
            }

            // A cancel press counts as consumed only if TryStopAllModes reports that it stopped
            // something; otherwise, if escape was also pressed, control falls to the escape chain
            // below.
            if (currentInput.cancelMode.performed && ingameUIService.TryStopAllModes(true, false))
            {
                inputService.ResetEscapeInput();
            }
            else if (currentInput.escape.performed)
            {
                // Only the first matching branch runs, so the order sets the priority: camera
                // animation, zone occupation, context menu, dynamic window, expedition end view,
                // unsaved trade route edits, hub, the UI service's own escape handling, inspector,
                // and finally the pause menu.
                bool consumedInput = false;
                if (cameraAnimationService.IsCameraAnimationRunning())
                {
                    cameraAnimationService.EndCurrentCameraAnimation(true, true);
                    consumedInput = true;
                }
                else if (zoneOccupationService.IsZoneOccupationModeActive())
                {
                    zoneOccupationService.CancelOccupationMode();
                    consumedInput = true;
                }
                else if (uiService.IsViewOpen(CanvasType.ContextMenu, "CONTEXTMENU"))
                {
                    uiService.CloseView(CanvasType.ContextMenu, "CONTEXTMENU");
                    consumedInput = true;
                }
                else if (uiService.IsViewOpen(CanvasType.Ingame, "DynamicWindow"))
                {
                    uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
                    consumedInput = true;
                }
                else if (expeditionService.IsExpeditionActive().Value && 
                         !gameplayCamera.IsCameraFixed() && 
                         !uiService.IsViewOpen(CanvasType.Expedition, "ENDEXPEDITION"))
                {
                    // Opens ENDEXPEDITION with the entity from the expedition's metadata and its
                    // vehicle; the guard above keeps it from opening a second time or while the
                    // camera is fixed.
                    ActiveExpedition currentExpedition = expeditionService.GetActiveExpedition();
                    uiService.OpenView(CanvasType.Expedition, "ENDEXPEDITION", new UIView_TransferResources_POIData()
                    {
                        poiEntity = currentExpedition.expeditionMetaData.entity,
                        vehicleEntity = currentExpedition.vehicle
                    }, false);
                    consumedInput = true;
                }
                else if (uiService.IsViewOpen(CanvasType.Ingame, "TradeRouteEditor") && UIView_TradeRouteEditor.hasChanges)
                {
                    // An editor with unsaved changes is not closed directly: a dialog opens whose
                    // continue callback calls EscapeFirstView, so the editor is escaped only when
                    // that callback runs.
                    uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
                    {
                        uiDefinition = typeof(UIDef_TradeRouteHasChanges),
                        data = new UIDef_TradeRouteHasChangesData(){continueCallback = () => { uiService.EscapeFirstView(); }}
                    }, false);
                    consumedInput = true;
                }
                else if (uiService.IsViewOpen(CanvasType.Ingame, "Hub"))
                {
                    // With the Hub view open, escape switches back to the ingame UI instead of
                    // closing a view.
                    ingameUIService.OpenIngameUI();
                    consumedInput = true;
                }
                else if (uiService.EscapeFirstView())
                {
                    consumedInput = true;
                }
                else if(uiService.IsViewOpen(CanvasType.Ingame, "Inspector"))
                {
                    uiService.CloseInspector();
                    consumedInput = true;
                }
                else if (!UIManager.Instance.GetCanvas("MainMenu").gameObject.activeInHierarchy) // so we can use escape to close menu and return into game
                {
                    // When the MainMenu canvas is active in the hierarchy, this branch is skipped
                    // and escape is left unconsumed by this chain.
                    ingameUIService.OpenPauseMenu(true);
                    consumedInput = true;
                }

                // The escape input is reset only when some branch acted; an unhandled press is
                // left untouched.
                if (consumedInput)
                {
                    inputService.ResetEscapeInput();
                }
            }

            // Hide-UI and focus run regardless of escape, but are skipped on frames where one of
            // the early returns above fired.
            if (currentInput.hideUI.performed)
            {
                ingameUIService.ToggleUI();
            }

            if (currentInput.focus.performed)
            {
                ingameUIService.Focus();
            }
        }


        /// <summary>
        /// Main-menu variant: only cancelMode is read, and a press counts as consumed only when
        /// EscapeFirstView handled it, after which the escape input is reset.
        /// </summary>
        public void TickFromMainMenu()
        {
            InputServiceImpl.CurrentInputState currentInput = inputService.GetCurrentInputState();
            if (currentInput.cancelMode.performed)
            {
                bool consumedInput = false;
                if (uiService.EscapeFirstView())
                {
                    consumedInput = true;
                }

                if (consumedInput)
                {
                    inputService.ResetEscapeInput();
                }
            }
        }

        private void PerformSelectInWorldCheck(InputServiceImpl.CurrentInputState currentInput)
        {
            // Selection needs a select press that did not land on UI; otherwise the current
            // selection is left as it is.
            if (!currentInput.selectEntity.performed || currentInput.isPointerOverUI)
            {
                return;
            }

            BuildingModeData buildingModeData = default;
            // The click is ignored while the HUD view is closed or while building, road, zone
            // occupation, cell production or field-of-influence move mode is active; a true result
            // from GetBuildingModeData counts as building mode being active.
            if (!uiService.IsViewOpen(CanvasType.Ingame, "HUD") || 
                buildingService.GetBuildingModeData(ref buildingModeData) ||
                roadsService.GetBuildingModeActiveObservable().Value ||
                zoneOccupationService.IsZoneOccupationModeActive() ||
                buildingService.IsCellProductionModeActive() ||
                fieldOfInfluenceService.IsMoveFieldOfInfluenceModeActive())
            {
                return;
            }

            if (selectEntityService.EntityBelowPointer(out int entity))
            {
                // An invalid entity only logs a warning and returns, so the existing selection is
                // kept.
                if (!MWAGlobal.IsEntityValid(entity))
                {
                    Debug.LogWarning($"Clicked on an invalid entity [{entity}]!");
                    return;
                }

                // The entity's world decides both clickability in IsClickable and whether the
                // control toggle below can apply.
                EcsWorld world = EcsWorld.GetPackedWorld(entity, true);
                if (IsClickable(entity, world))
                {
                    // With control held, a unit holding both tag bits of 5 toggles in the
                    // selection, by its SELECTED tag.
                    if (currentInput.control.held)
                    {
                        // The toggle applies only in an EZInterWorld; in any other world, or
                        // without the tag bits, control falls through to a plain select even with
                        // the key held.
                        EZInterWorld interWorld = world as EZInterWorld;
                        if (interWorld is not null && interWorld.HasTagAll(entity, 5ul))
                        {
                            if (interWorld.HasTagAll(entity, EntityTagBits.SELECTED))
                            {
                                selectEntityService.DeselectEntity(entity, true);
                            }
                            else
                            {
                                selectEntityService.SelectEntity(entity, false, true, true);
                            }
                            return;
                        }
                    }

                    // A clickable entity that misses the toggle conditions is selected with the
                    // third flag false, unlike the toggle path, which passes true.
                    selectEntityService.SelectEntity(entity, false, false, true);
                    return;
                }
            }

            // if nothing was clicked on, there are two cases
            // either the CTRL-key is pressed, then the current selection is untouched
            if (currentInput.control.held) { return; }
            
            // or the CTRL-key is not pressed, then the selection is deselected but only those who are not static anymore
            selectEntityService.DeselectEntities(null, true);
        }

        /// <summary>
        /// In an EZInterWorld only units and ruins whose visual component allows highlighting
        /// count; in an EZEcsWorld every entity counts; in any other world none do. The
        /// EZInterWorld test comes first, so a world matching it never reaches the EZEcsWorld
        /// branch.
        /// </summary>
        private bool IsClickable(int entity, EcsWorld world)
        {
            if (world is EZInterWorld interWorld)
            {
                // HasRuinVisualComponent is tested first, so GetRuinVisualComponent is only read
                // when the component exists.
                if ((interWorld.HasRuinVisualComponent(entity) && !interWorld.GetRuinVisualComponent(entity).noHighlighting) ||
                    EcsEntityType.IsUnit(interWorld, entity))
                {
                    return true;
                }

                return false;
            }
            else if (world is EZEcsWorld)
            {
                return true;
            }

            return false;
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}
