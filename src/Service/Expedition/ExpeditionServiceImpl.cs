/*
 * Runs the lifecycle of a single active expedition at a point of interest, from picking the
 * vehicle's stop through spawning explorers and wiring trigger areas to tearing everything down
 * again. InitExpedition records an ActiveExpedition in the shared service data and either changes
 * gamestate or auto-solves on the spot. StartCurrentExpedition then builds the scene, and
 * EndCurrentExpedition followed by ExpeditionEndCleanup reverses it. While the expedition runs,
 * clicks, trigger-area changes and finished interactable moves feed into UpdateClickability, which
 * recomputes what can be clicked and notifies the registered interaction-group listeners. Explorer
 * entity 0 acts for every event that has no specific explorer, so at least one explorer spawn is
 * expected.
 */
using Components;
using Data;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using Graph.POIGraph;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Graph.POIGraph.Events.FlowControl;
using Graph.POIGraph.Requirements;
using Graph.POIGraph.Trigger;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Audio;
using Service.Data;
using Service.EntityManager;
using Service.ExpeditionInput;
using Service.ExpeditionPathfinding;
using Service.GameplayCamera;
using Service.GraphLogic;
using Service.IngameUI;
using Service.InventoryTransfer;
using Service.POI;
using Service.Pathfinding;
using Service.UI;
using Service.Unit;
using Service.UITutorial;
using SharedData;
using SharedData.Data.POIs;
using SharedData.Data.RuinSets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UserInterface;
using Utils;
using Transform = Graph.POIGraph.Data.Transform;

namespace Service.Expedition
{
    public class ExpeditionServiceImpl : IExpeditionService
    {
        [InjectService] private IDataService dataService;
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IAssetService assetService;
        [InjectService] private IGamestateService gamestateService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private IGraphLogicService graphLogicService;
        [InjectService] private IUIService uiService;
        [InjectService] private IAudioService audioService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IInventoryTransferService inventoryTransferService;
        [InjectService] private IUnitService unitService;
        [InjectService] private IPathfindingService pathfindingService;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;
        [InjectService] private IExpeditionInputService expeditionInputService;
        [InjectService] private IUITutorialService uiTutorialService;

        /// <summary>
        /// Shared per-session state: the active expedition, the entities created for it, and the
        /// observable active flag. It is replaced on a new session and on a save load, so
        /// references taken from it do not outlive those calls.
        /// </summary>
        private ExpeditionServiceData serviceData;
        /// <summary>
        /// Listeners told whenever interaction groups may have changed. ExpeditionEndCleanup sets
        /// it to null, so subscriptions last only for one expedition.
        /// </summary>
        private event InteractionGroupChangeListener interactionGroupChangeEvent;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession() { }

        public void OnNewSession()
        {
            // Takes fresh expedition data for the new session, while OnSaveGameLoaded passes false
            // to the same getter to pick up the loaded state.
            this.serviceData = this.dataService.Get<ExpeditionServiceData>(true);
        }

        public void OnQuit() { }

        public async Task OnSaveGameLoaded()
        {
            this.serviceData = this.dataService.Get<ExpeditionServiceData>(false);
            await Task.Yield();
        }

        public void InitExpedition(int expeditionVehicle, ExpeditionMetaData expeditionMetaData, bool autoSolve = false, bool showLootUIOnAutoSolve = true, bool sandboxMode = false)
        {
            // The list is read at index 0 without a check, so an expedition definition needs at
            // least one possible vehicle location.
            List<Graph.POIGraph.VehicleLocation> possibleVehicleLocations = expeditionMetaData.eventContainer.possibleVehicleLocations;
            EZInterWorld interWorld = this.entityManager.GetInterWorld();
            Vector3 vehiclePosition = interWorld.GetTransformComponent(expeditionVehicle)._position;
            TransformComponent transformComponent = interWorld.GetTransformComponent(expeditionMetaData.entity);

            //select closest poi location
            int locationIndex = 0;
            // Positions are stored in the POI's local space and converted to world space so they
            // can be compared with the vehicle's world position.
            Vector3 locationPosition = transformComponent.ConvertToWorldSpace(possibleVehicleLocations[locationIndex].transform.position);
            for(int i = 1, iLen = possibleVehicleLocations.Count; i < iLen; ++i)
            {
                Vector3 curLocationPos = transformComponent.ConvertToWorldSpace(possibleVehicleLocations[i].transform.position);
                // Squared distances are enough to rank candidates and avoid square roots. The
                // strict greater-than keeps the earlier index on a tie. For example, with the
                // vehicle at the origin and locations at (3,0,0) and (0,3,0), both give 9, so
                // index 0 stays chosen.
                if ((locationPosition - vehiclePosition).sqrMagnitude > (curLocationPos - vehiclePosition).sqrMagnitude)
                {
                    locationIndex = i;
                    locationPosition = curLocationPos;
                }
            }

            this.InitExpedition(expeditionVehicle, expeditionMetaData, possibleVehicleLocations[locationIndex], autoSolve, showLootUIOnAutoSolve, sandboxMode);
        }

        public void InitExpedition(int expeditionVehicle, ExpeditionMetaData expeditionMetaData, Graph.POIGraph.VehicleLocation vehicleLocation, bool autoSolve = false, bool showLootUIOnAutoSolve = true, bool sandboxMode = false)
        {
            // The new ActiveExpedition replaces any previous one in the shared data before any
            // branch runs, so every path below works on it.
            this.serviceData.activeExpedition = new ActiveExpedition(expeditionVehicle, vehicleLocation, expeditionMetaData, sandboxMode);

            if (this.serviceData.activeExpedition.sandboxMode)
            {
                // Sandbox mode replaces the current gamestate rather than pushing one, and
                // EndCurrentExpedition mirrors this by switching to the sandbox cleanup gamestate
                // instead of popping.
                this.gamestateService.SwitchTo<ExpeditionGS>(new ExpeditionGS.Context(this.serviceData.activeExpedition));
                return;
            }
            else if (autoSolve)
            {
                // Auto-solve never enters the expedition gamestate: it runs the progress events,
                // then cleans up right away. StartCurrentExpedition is not run on this path, so no
                // explorers or trigger areas exist and cleanup mostly clears state.
                this.ForceCompleteExpedition(this.serviceData.activeExpedition, expeditionVehicle, showLootUIOnAutoSolve);
                this.ExpeditionEndCleanup();
            }
            else
            {
                // Pushed rather than switched so that EndCurrentExpedition can return to the
                // previous gamestate with PopGamestate.
                this.gamestateService.PushGamestate<ExpeditionGS>(new ExpeditionGS.Context(this.serviceData.activeExpedition));
            }
        }

        public void StartCurrentExpedition(EZInterWorld world)
        {
            //process the current expedition data
            ActiveExpedition activeExpedition = this.serviceData.activeExpedition;
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;
            List<Transform> explorerPositions = activeExpedition.currentVehicleLocation.explorerSpawns;

            TransformComponent transformComponent = world.GetTransformComponent(expeditionMetaData.entity);

            // The ruin set supplies the ambient sound fallback and the radius that scales the
            // sound distances at the end of this method.
            IngameRuinSet ruinSetConfig = this.assetService.GetRuinSet(this.serviceData.activeExpedition.expeditionMetaData.ruinSetId);
            IngamePOISet poiSet = expeditionMetaData.ingamePOISet;

            Vector3 poiPosition = transformComponent._position;
            Quaternion poiRotation = transformComponent._rotation;

            //mark the ruin parts of the POI as expedition assets
            RuinVisualParentComponent ruinParts = world.GetRuinVisualParentComponent(expeditionMetaData.entity);
            for (int i = 0, iLen = ruinParts.children.Count; i < iLen; ++i)
            {
                int ruinPart = ruinParts.children[i];
                // The same tag value is removed from these parts in ExpeditionEndCleanup and is
                // used to filter floating UI entities in EndCurrentExpedition.
                world.AddTag(ruinPart, 268435465ul);
            }

            //spawn vehicle cut
            if (!activeExpedition.sandboxMode)
            {
                this.expeditionPathfindingService.SpawnVehicleCut(activeExpedition);
            }
            // Runs after the vehicle cut is placed and before any area lookup below, so the
            // GetArea and GetNearestPointInArea queries see the graph with the cut applied.
            this.pathfindingService.ForceNavGraphUpdate();

            //create explorers
            List<int> explorerEntities = new List<int>();
            // When set, every explorer is snapped into this single area instead of the area found
            // under its own spawn point.
            uint? verifiedArea = null;
            string verificationInteractable = expeditionMetaData.eventContainer.explorerLocationVerificationInteractable;

            if (!string.IsNullOrWhiteSpace(verificationInteractable))
            {
                // A result of 0 means no entity was found for the ID, and in that case each
                // explorer falls back to the area under its own spawn point.
                int explorerLocationVerificationEntity = expeditionMetaData.GetEntityByInteractableID(verificationInteractable);
                if (explorerLocationVerificationEntity != 0)
                {
                    Vector3 poiMatchingPoint = this.expeditionPathfindingService.GetInteractableDestination(
                        explorerLocationVerificationEntity,
                        world.GetPOIInteractableComponent(explorerLocationVerificationEntity),
                        explorerPositions[0].position,
                        out Bounds? _);
                    // The area that contains the interactable's reachable point becomes the target
                    // area for all explorers, so they start where that interactable can be
                    // reached.
                    verifiedArea = this.pathfindingService.GetArea(poiMatchingPoint, GraphsToConsider.Expeditions);
                }
            }

            //shuffle explorers
            int[] explorerCharacters = this.assetService.GetSettings().units.explorerCharacters;
            // A working copy that acts as a draw pool, so characters are picked without repetition
            // until the pool runs out.
            List<int> explorerChars = new List<int>(explorerCharacters);

            for (int i = 0, iLen = explorerPositions.Count; i < iLen; ++i)
            {
                Transform driver = explorerPositions[i];

                // The spawn offset is rotated by the POI rotation and then added to the POI
                // position below. Unlike ConvertToWorldSpace, this applies no scale.
                Vector3 explorerPosition = poiRotation * driver.position;

                int characterIndex = UnityEngine.Random.Range(0, explorerChars.Count);
                IngameCharacter character = this.assetService.GetCharacter(explorerChars[characterIndex]);
                // Drawing without replacement: with 3 configured characters and 5 spawns, the
                // first three explorers are all different, and the pool is then refilled so the
                // fourth and fifth draw from all three again.
                explorerChars.RemoveAt(characterIndex);

                if (explorerChars.Count <= 0)
                {
                    explorerChars = new List<int>(explorerCharacters);
                }

                // set explorer position over nav mesh
                Vector3 spawnPosition = poiPosition + explorerPosition;
                uint area = verifiedArea.HasValue ? verifiedArea.Value : this.pathfindingService.GetArea(spawnPosition, GraphsToConsider.Expeditions);
                // Moves the spawn onto the nearest walkable point inside the chosen area, so
                // explorers never start off the expedition graph.
                spawnPosition = this.pathfindingService.GetNearestPointInArea(spawnPosition, area, GraphsToConsider.Expeditions);

                // create explorer entity
                int explorerEntity = entityManager.CreateEntityFromAsset(world, this.assetService.GetEntityDefinition(character.correspondingUnit), spawnPosition, poiRotation * Quaternion.Euler(driver.rotation), 1f, false);

                world.AddTag(explorerEntity, ComponentTags.Explorer);
                world.AddTag(explorerEntity, EntityTagBits.ACTIVE);
                world.GetCharacterComponent(explorerEntity).characterId = character.characterId;
                // Each explorer starts in its default idle animation, set to loop.
                ref ChangeAnimationComponent changeAnimationComponent = ref world.AddChangeAnimationComponent(explorerEntity);
                changeAnimationComponent.animationID = world.GetAnimationPathfinderComponent(explorerEntity).defaultAnimations.idle;
                changeAnimationComponent.loop = true;
                changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;

                explorerEntities.Add(explorerEntity);
            }

            activeExpedition.explorerEntities = explorerEntities;
            // Recorded so that ExpeditionEndCleanup can untag and destroy them.
            this.serviceData.createdEntities.AddRange(explorerEntities);

            int vehicle = activeExpedition.vehicle;

            // Stops the vehicle's own pathfinding while the expedition runs. The check avoids
            // adding the component twice.
            if (!world.HasStopPathfinderComponent(vehicle))
            {
                world.AddStopPathfinderComponent(vehicle);
            }

            // Transfer resources to POI
            if (world.HasSlotBasedInventoryComponent(vehicle, out SlotBasedInventoryComponent vehicleInventory))
            {
                // The clone keeps the vehicle's inventory as it was before the transfer to the
                // POI.
                activeExpedition.initialVehicleResources = vehicleInventory.CloneInventory();
                for (int i = 0; i < vehicleInventory.TotalSlotCount; ++i)
                {
                    ResourceAmount loot = vehicleInventory.GetSlotData(i);

                    // Each slot in the clone is cleared and refilled with the slot data read from
                    // the live inventory, before SlotToPOI empties that live slot.
                    activeExpedition.initialVehicleResources.ClearSlot(i, loot.ResourceID);
                    activeExpedition.initialVehicleResources.AddToSlot(i, loot);

                    // Don't transfer settlers into POI, they will be revived by the vehicle
                    if (ModIndexAccess.IsSettler(loot.ResourceID) is false && loot.Amount is not 0)
                    {
                        // Only non-settler slots with a non-zero amount move to the POI. Empty
                        // slots and settlers stay with the vehicle.
                        inventoryTransferService.SlotToPOI(vehicle, i, activeExpedition.expeditionMetaData.entity, loot.ResourceID, loot.Amount);
                    }
                }
            }

            // The camera is held inside 90% of the POI set radius. For example, a radius of 50
            // gives a bound of 45 around the POI position.
            gameplayCameraService.SetCameraRadiusBounds(new GameplayCameraServiceImpl.CameraRadiusBounds()
            {
                center = poiPosition,
                radius = poiSet.radius * 0.9f
            });
            // InitUI is handed over as a callback, so the expedition UI opens only once the camera
            // service invokes it.
            gameplayCameraService.ToggleExpeditionMode(true, InitUI);

            EventContainer eventContainer = expeditionMetaData.eventContainer;
            for (int i = 0, iLen = eventContainer.triggerAreas.Count; i < iLen; ++i)
            {
                Graph.POIGraph.Trigger.TriggerArea triggerArea = eventContainer.triggerAreas[i];
                // The bounds are copied into a fresh Bounds, and the POI pose is stored so the
                // trigger area can be placed in world space. Each area starts with an empty
                // occupant list.
                POITriggerAreaComponent poiTriggerArea = new POITriggerAreaComponent()
                {
                    triggerArea = triggerArea,
                    bounds = new Bounds(triggerArea.bounds.center, triggerArea.bounds.size),
                    entitiesWithin = new List<int>(),
                    poiLocation = poiPosition,
                    poiRotation = poiRotation
                };

                // Trigger area entities are listed in createdEntities so that cleanup can fire
                // their exit events and destroy them.
                int triggerAreaEntity = entityManager.CreateEntityFromComponents(world, new object[] { poiTriggerArea }, 9ul, false);
                this.serviceData.createdEntities.Add(triggerAreaEntity);
            }

            // Set before the initial events run, so any graph logic they start already sees the
            // expedition as active.
            this.serviceData.isExpeditionActive.Value = true;

            List<POIEvent> initialEvents = eventContainer.initialEvents;
            for (int i = 0, iLen = initialEvents.Count; i < iLen; ++i)
            {
                // Initial events run with the first explorer as the acting entity.
                graphLogicService.ExecutePOIGraphLogicStart(initialEvents[i], activeExpedition, activeExpedition.explorerEntities[0]);
            }

            RuinVisualParentComponent ruinVisualParentComponent = world.GetRuinVisualParentComponent(expeditionMetaData.entity);

            for (int i = 0, iLen = ruinVisualParentComponent.children.Count; i < iLen; ++i)
            {
                int child = ruinVisualParentComponent.children[i];
                if (world.HasPOIInteractableComponent(child))
                {
                    ref POIInteractableComponent poiInteractableComponent = ref world.GetPOIInteractableComponent(child);
                    InteractionPointGroup group = expeditionMetaData.GetInteractionGroupByID(poiInteractableComponent.interactableID);
                    if (group is null)
                    {
                        // An interactable with no interaction group can never be clicked. Those
                        // with a group are clickable while AreInteractionPointsLeft finds a usable
                        // point.
                        poiInteractableComponent.isClickable = false;
                    }
                    else
                    {
                        poiInteractableComponent.isClickable = this.AreInteractionPointsLeft(group, activeExpedition);
                    }
                }
            }

            //start playing ambient sounds
            int ambientSoundId;
            // The POI set's sound is used only when the ruin set has none. When the ruin set has a
            // sound, it wins.
            if (poiSet.ambientSound != 0 && ruinSetConfig.ambientSound == 0)
            {
                ambientSoundId = poiSet.ambientSound;
            }
            else if (ruinSetConfig.ambientSound != 0)
            {
                ambientSoundId = ruinSetConfig.ambientSound;
            }
            else
            {
                // With no ambient sound configured the method ends here. This is the last setup
                // step, so nothing else is skipped.
                return;
            }
            
            Vector3 ambientSoundPos = transformComponent.ConvertToWorldSpace(poiSet.ambientOffset);
            // Both distances scale with the ruin set radius. For example, a radius of 40 with a
            // minimum factor of 0.5 and a maximum factor of 1.5 gives 20 and 60.
            this.audioService.PlaySound3D(ambientSoundPos, ambientSoundId, 35, expeditionMetaData.entity, default, ruinSetConfig.radius * poiSet.ambientSoundMinDistance, ruinSetConfig.radius * poiSet.ambientSoundMaxDistance);
        }

        public void EndCurrentExpedition()
        {
            // The camera and UI are torn down before any exit logic runs.
            this.gameplayCameraService.ToggleExpeditionMode(false);

            this.CleanupUI();

            ActiveExpedition activeExpedition = this.serviceData.activeExpedition;

            EZInterWorld world = this.entityManager.GetInterWorld();
            // Reset pois floating ui to original state if not reset yet to prevent bugs with save and load
            if (world.GetPOIComponent(activeExpedition.expeditionMetaData.entity).poiState == POIState.INTEGRATED)
            {
                // Visits every floating UI entity that carries the expedition tag set in
                // StartCurrentExpedition.
                foreach ((int floatingUIEntity, NoFilterData _) in world.Filter<ExpeditionFloatingUIComponent>().TagsSet(268435465ul).End())
                {
                    ExpeditionFloatingUIComponent floatingUIComponent = world.GetExpeditionFloatingUIComponent(floatingUIEntity);
                    for (int j = 0, jLen = floatingUIComponent.customEvents.Count; j < jLen; ++j)
                    {
                        GraphLogicServiceImpl.POIEventFluffData eventData = new GraphLogicServiceImpl.POIEventFluffData();
                        ModSettings settings = this.assetService.GetSettings();
                        // Slot 0 of the fluff data is set to the default interaction animation, in
                        // the same way as a normal floating UI interaction in
                        // OnInteractionGroupReached.
                        eventData.TryOverrideData(0, settings.animations.defaultInteractionAnimation);
                        // Runs the pending floating UI events now, as if explorer 0 had interacted
                        // with them.
                        this.graphLogicService.ExecutePOIGraphLogicStart(floatingUIComponent.customEvents[j], activeExpedition, activeExpedition.explorerEntities[0], eventData);
                    }

                    this.RemoveFloatingUIFromInteractable(floatingUIEntity, activeExpedition.expeditionMetaData);
                }
            }

            if (activeExpedition.sandboxMode)
            {
                // The sandbox path skips the exit events and does not pop a gamestate, matching
                // the SwitchTo used in InitExpedition.
                this.gamestateService.SwitchTo<CleanupExpeditionSandboxGS>(default(CleanupExpeditionSandboxGS.Context));
            }
            else
            {
                EventContainer poiEventContainer = activeExpedition.expeditionMetaData.eventContainer;
                List<POIEvent> exitEvents = poiEventContainer.exitEvents;
                // Exit events are optional in the container, so a null list is allowed here.
                if (exitEvents != null)
                {
                    for (int i = 0, iLen = exitEvents.Count; i < iLen; ++i)
                    {
                        this.graphLogicService.ExecutePOIGraphLogicStart(exitEvents[i], activeExpedition, activeExpedition.explorerEntities[0]);
                    }
                }

                // Pops the gamestate pushed by InitExpedition.
                this.gamestateService.PopGamestate();
            }
        }

        public void OnTriggerAreaEntered(TriggerArea triggerArea)
        {
            // Entering or leaving a trigger area may change requirement results, so clickability
            // is recomputed for the whole expedition. The area itself is not used.
            this.UpdateClickability(this.serviceData.activeExpedition);
        }

        public void OnTriggerAreaExit(TriggerArea triggerArea)
        {
            this.UpdateClickability(this.serviceData.activeExpedition);
        }

        public void AddFloatingUIToInteractable(ShowFloatingUIEvent floatingUIEvent, ExpeditionMetaData expeditionMetaData)
        {
            int entity = expeditionMetaData.GetEntityByInteractableID(floatingUIEvent.objectReference);
            // Reuses the component if the entity already has one, so a second event for the same
            // interactable overwrites the earlier floating UI.
            ref ExpeditionFloatingUIComponent floatingUIComponent = ref this.entityManager.GetInterWorld().GetOrAddExpeditionFloatingUIComponent(entity);
            floatingUIComponent.customEvents = floatingUIEvent.customEvents;
            // Starts inactive. SendUnitToInteractionGroup sets isActive from its isFloatingUI
            // flag, and OnInteractionGroupReached runs the custom events only when it is set.
            floatingUIComponent.isActive = false;
            floatingUIComponent.iconHash = floatingUIEvent.buttonIcon;
            floatingUIComponent.isInteractable = true;
            floatingUIComponent.interactableRequirements = floatingUIEvent.interactableRequirements;
            // Make custom ui data accessible to graph event
            expeditionMetaData.interactableFloatingUIData[floatingUIEvent.objectReference] = new ExpeditionMetaData.FloatingUIData(floatingUIEvent);
        }

        private void RemoveFloatingUIFromInteractable(int interactableEntity, ExpeditionMetaData expeditionMetaData)
        {
            this.entityManager.GetInterWorld().DelExpeditionFloatingUIComponent(interactableEntity);
            // Removes both the component and the matching entry in interactableFloatingUIData,
            // keeping the two in step.
            expeditionMetaData.interactableFloatingUIData.Remove(expeditionMetaData.GetInteractableIDByEntity(interactableEntity));
        }

        private void InitUI()
        {
            this.ingameUIService.OpenExpeditionUI();

            ActiveExpedition expedition = this.GetActiveExpedition();

            // An intro text hash of 0 means there is no intro to show.
            if (expedition.expeditionMetaData.eventContainer.introText != 0)
            {
                // The intro subtitle is spoken by the first explorer.
                this.uiService.OpenView(CanvasType.Expedition, "SUBTITLES", new CharacterDialogData()
                {
                    messageLocaHash = expedition.expeditionMetaData.eventContainer.introText,
                    characterEntity = expedition.explorerEntities[0]
                });
            }

            // Show the expedition tutorial outside of sandbox mode
            if (!expedition.sandboxMode)
            {
                this.uiTutorialService.TryTriggerExpeditionTutorial();
            }
        }

        private void CleanupUI()
        {
            // Mirrors InitUI: closes the expedition UI and removes any expedition tutorials it may
            // have triggered.
            this.ingameUIService.CloseExpeditionUI();
            this.uiTutorialService.UntriggerExpeditionTutorials();
        }

        public void OnInteractionGroupReached(int explorerEntity, int targetEntity)
        {
            EZInterWorld interWorld = this.entityManager.GetInterWorld();
            ActiveExpedition activeExpedition = this.serviceData.activeExpedition;
            // A floating UI interaction takes priority: if the target has an active floating UI,
            // its custom events run instead of the interaction group logic, and the method
            // returns.
            if (interWorld.HasExpeditionFloatingUIComponent(targetEntity, out ExpeditionFloatingUIComponent floatingUiComponent) && floatingUiComponent.isActive)
            {
                for (int i = 0, iLen = floatingUiComponent.customEvents.Count; i < iLen; ++i)
                {
                    GraphLogicServiceImpl.POIEventFluffData eventData = new GraphLogicServiceImpl.POIEventFluffData();
                    ModSettings settings = this.assetService.GetSettings();
                    eventData.TryOverrideData(0, settings.animations.defaultInteractionAnimation);
                    this.graphLogicService.ExecutePOIGraphLogicStart(floatingUiComponent.customEvents[i], activeExpedition, explorerEntity, eventData);
                }
                // The floating UI is single-use, so it is removed after its events run. The
                // requirement cache is invalidated before clickability is recomputed so that
                // changes made by the events are seen.
                this.RemoveFloatingUIFromInteractable(targetEntity, activeExpedition.expeditionMetaData);
                activeExpedition.InvalidateRequirementFulfillmentCache();

                this.UpdateClickability(activeExpedition);
                return;
            }
            
            string interactableID = interWorld.GetPOIInteractableComponent(targetEntity).interactableID;
            Framework.Logger.Log($"Reached interactable {interactableID}");
            InteractionPointGroup interactionGroup = activeExpedition.expeditionMetaData.GetInteractionGroupByID(interactableID);

            // Chooses the reaction from how many interaction points are visible, enabled or
            // locked. See GetPlayerInteraction for the counting rules.
            PlayerInteractionType playerInteractionType = this.GetPlayerInteraction(interactionGroup, out List<InteractionPoint> availableInteractions);

            switch (playerInteractionType)
            {
                case PlayerInteractionType.ShowDialog:
                    // With several choices, the dialog view lists them and the group's dialog text
                    // is also shown as subtitles.
                    this.uiService.OpenView(CanvasType.Expedition, "DIALOG",
                        new UIView_ExpeditionDialog.UIView_ExpeditionDialogData()
                        {
                            interactionPointGroup = interactionGroup,
                            explorerEntity = explorerEntity,
                            expeditionMetaData = activeExpedition.expeditionMetaData
                        });
                    this.ShowSubtitlesForGroup(explorerEntity, activeExpedition.expeditionMetaData.GetInteractableDialogText(interactionGroup.interactableId));
                    break;
                case PlayerInteractionType.SubtitlesOnly:
                    this.ShowSubtitlesForGroup(explorerEntity, activeExpedition.expeditionMetaData.GetInteractableDialogText(interactionGroup.interactableId));
                    break;
                case PlayerInteractionType.PerformInteractions:
                    // Exactly one usable point: it is performed at once, with no dialog.
                    this.PerformInteractions(interactionGroup, availableInteractions, explorerEntity);
                    break;
                case PlayerInteractionType.Skip:
                default: break;
            }
        }

        /// <summary>
        /// Tells a unit to move to a certain interaction group
        /// </summary>
        /// <param name="unit">The unit moving</param>
        /// <param name="targetEntity">The target interaction group</param>
        public bool SendUnitToInteractionGroup(int unit, int targetEntity, POIInteractableComponent interactableComponent, bool isFloatingUI = false)
        {
            EZInterWorld world = this.entityManager.GetInterWorld();
            TransformComponent unitTransform = world.GetTransformComponent(unit);
            // Marks whether this trip comes from a floating UI click, which
            // OnInteractionGroupReached checks on arrival.
            if (world.HasExpeditionFloatingUIComponent(targetEntity))
            {
                world.GetExpeditionFloatingUIComponent(targetEntity).isActive = isFloatingUI;
            }
            // Bounds is set only when the destination comes with bounds, and that fact is passed
            // on to MoveExpeditionUnit below.
            Vector3 targetPosition = this.expeditionPathfindingService.GetInteractableDestination(targetEntity, interactableComponent, unitTransform._position, out Bounds? bounds);
            uint area = this.pathfindingService.GetArea(targetPosition, GraphsToConsider.Expeditions);
            uint unitArea = this.pathfindingService.GetArea(unitTransform._position, GraphsToConsider.Expeditions);
            // If the characters cannot reach the interaction destination quit out
            if (area != unitArea)
            {
                // The move is refused without side effects on movement, though the floating UI
                // flag above has already been updated.
                return false;
            }
            // If the characters are in the same position as the interaction destination move them around it
            Vector3 newTargetPosition = this.pathfindingService.GetNearestPointInArea(targetPosition, unitArea, GraphsToConsider.Expeditions, true);

            // Assign unit to be moving
            world.GetOrAddMovingToPOIInteractionComponent(unit).targetEntity = targetEntity;
            this.unitService.MoveExpeditionUnit(unit, newTargetPosition, bounds != null);

            return true;
        }

        public void StopMovingInteractable(int entity, EZInterWorld interWorld)
        {
            MovingPOIInteractableComponent movingPOIInteractableComponent = interWorld.GetMovingPOIInteractableComponent(entity);

            // Trigger events for if the interactable is being moved to its final destination
            ActiveExpedition activeExpedition = this.GetActiveExpedition();
            // The interactable's new position can change which requirements are met, so cached
            // results are dropped first.
            activeExpedition.InvalidateRequirementFulfillmentCache();

            var transformComp = interWorld.GetTransformComponent(entity);
            Vector3 poiPosition = transformComp._position;
            Quaternion poiRotation = transformComp._rotation;
            // The parent and each child object get their navigation data moved. Children are
            // placed by converting their stored local offsets with the parent's transform and
            // composing the rotations.
            this.OnInteractableMoved(activeExpedition, entity, poiPosition, poiRotation);

            foreach (KeyValuePair<int, Transform> childObject in movingPOIInteractableComponent.childObjects)
            {
                Transform interactableObjectTransform = childObject.Value;
                this.OnInteractableMoved(activeExpedition, childObject.Key,
                    transformComp.ConvertToWorldSpace(interactableObjectTransform.position),
                    poiRotation * Quaternion.Euler(interactableObjectTransform.rotation));
            }

            // Get POIEvent to trigger if any
            POIEvent poiEvent = null;
            Vector3 finalPOIPosition = transformComp._position;
            Quaternion finalPOIRotation = transformComp._rotation;
            // The first matching trigger range wins, and at most one event fires.
            for (int i = 0, iLen = movingPOIInteractableComponent.triggerIndexRanges.Count; i < iLen; ++i)
            {
                TriggerIndexRange triggerIndexRange = movingPOIInteractableComponent.triggerIndexRanges[i];

                Transform startTransform = movingPOIInteractableComponent.path[triggerIndexRange.start];
                Transform endTransform = movingPOIInteractableComponent.path[triggerIndexRange.end];

                // A single-point range matches only an exact position and an exact Euler rotation
                // equal to that path point.
                if (triggerIndexRange.start == triggerIndexRange.end)
                {
                    if (finalPOIPosition == startTransform.position && finalPOIRotation.eulerAngles == startTransform.rotation)
                    {
                        poiEvent = triggerIndexRange.poiEvent;
                        break;
                    }

                    continue;
                }

                Quaternion startRotation = Quaternion.Euler(startTransform.rotation);
                Quaternion endRotation = Quaternion.Euler(endTransform.rotation);
                // The rotation lies between start and end when the two partial angles add up to no
                // more than the full angle, with one degree of slack. For example, with start at
                // 0°, end at 90° and final at 30° about one axis, 30 + 60 = 90 ≤ 91 matches, while
                // a final of 100° gives 110 and does not.
                float totalAngle = Quaternion.Angle(startRotation, endRotation) + 1f;
                float startAngle = Quaternion.Angle(startRotation, finalPOIRotation);
                float endAngle = Quaternion.Angle(finalPOIRotation, endRotation);

                // The position must either match a fixed-position range or lie on the segment
                // between the two path points within 0.001.
                if (startTransform.position == endTransform.position || MathHelpers.IsPointOnLine(ref startTransform.position, ref endTransform.position, ref finalPOIPosition, 0.001f))
                {
                    if (startAngle + endAngle <= totalAngle)
                    {
                        poiEvent = triggerIndexRange.poiEvent;
                        break;
                    }
                }
            }

            if (poiEvent != null)
            {
                // The triggered event runs with the first explorer as the actor.
                this.graphLogicService.ExecutePOIGraphLogicStart(poiEvent, activeExpedition, activeExpedition.explorerEntities[0]);
            }

            // Make the child objects of the interactable selectable again
            foreach (int childrenObjectEntity in movingPOIInteractableComponent.childObjects.Keys)
            {
                // Children of the moved interactable become selectable again once the move has
                // finished.
                this.expeditionInputService.SetEntitySelectable(childrenObjectEntity, true);
            }

            // Removing the moving component ends the move. Listeners are then told, since group
            // state may have changed.
            interWorld.DelMovingPOIInteractableComponent(entity);
            this.InvokeInteractionGroupChangeEvent();
        }

        public void OnInteractableMoved(ActiveExpedition activeExpedition, int entityToMove, Vector3 targetPosition, Quaternion targetRotation)
        {
            // Navmesh cuts are looked up by entity, while recast graphs and node links are looked
            // up by interactable ID, so both keys are needed.
            string interactableId = activeExpedition.expeditionMetaData.GetInteractableIDByEntity(entityToMove);
            // Move AutoNavmeshCut if there is any on the interactable
            if (activeExpedition.navmeshCutIDPerEntity.TryGetValue(entityToMove, out int navmeshCutID))
            {
                this.expeditionPathfindingService.MoveNavmeshCut(navmeshCutID, targetPosition, targetRotation);
            }

            // Move the associated RecastNavGraph
            if (activeExpedition.recastGraphIndexPerInteractable.TryGetValue(interactableId, out int recastGraphIndex))
            {
                // The graph is placed relative to the forced-bounds center recorded for that graph
                // index, which must exist for every graph in the per-interactable map.
                this.expeditionPathfindingService.PositionRecastGraph(recastGraphIndex, targetPosition, targetRotation, activeExpedition.initialForcedBoundsCenterPerGraphIndex[recastGraphIndex]);
            }

            // If the poi is walkable and has auto created node links, move them to the new position
            if (activeExpedition.autoCreatedNodeLinkIDsPerWalkableInteractable.TryGetValue(interactableId, out List<int> autoCreatedNodeLinkIDs))
            {
                this.expeditionPathfindingService.MoveAutoLinks(autoCreatedNodeLinkIDs, interactableId, activeExpedition, targetPosition, targetRotation);
            }

            // Save new position to poi meta data
            activeExpedition.expeditionMetaData.StoreInteractablePositionForSerialization(interactableId);
        }

        private void ShowSubtitlesForGroup(int explorerEntity, int locaHash)
        {
            this.uiService.OpenView(CanvasType.Expedition, "SUBTITLES", new CharacterDialogData()
            {
                messageLocaHash = locaHash,
                characterEntity = explorerEntity
            });
        }

        /// <summary>
        /// Runs each available point in list order through ExplorerInteraction, which itself
        /// refreshes clickability after every point.
        /// </summary>
        private void PerformInteractions(InteractionPointGroup group, List<InteractionPoint> interactions, int explorerEntity)
        {
            for (int i = 0, iLen = interactions.Count; i < iLen; ++i)
            {
                this.ExplorerInteraction(explorerEntity, interactions[i], group);
            }
        }

        /// <summary>
        /// Invisible points are ignored. Visible but disabled points count as locked, and visible
        /// enabled points are returned as available. For example, 1 unlocked and 1 locked gives 2
        /// and ShowDialog, 1 unlocked and 0 locked gives PerformInteractions, and 0 unlocked and 1
        /// locked falls through to SubtitlesOnly if the group has dialog text, otherwise Skip.
        /// </summary>
        private PlayerInteractionType GetPlayerInteraction(InteractionPointGroup group, out List<InteractionPoint> availableInteractions)
        {
            availableInteractions = new List<InteractionPoint>();
            int locked = 0;

            for (int i = 0, iLen = group.interactionPoints.Count; i < iLen; ++i)
            {
                InteractionPoint interactionPoint = group.interactionPoints[i];
                this.graphLogicService.GetPOIInteractionPointVisibility(group.interactionPoints[i], this.serviceData.activeExpedition, out bool visible, out bool enabled);

                if (visible is false) continue;

                if (enabled is false)
                {
                    ++locked;
                    continue;
                }

                availableInteractions.Add(interactionPoint);
            }

            int unLocked = availableInteractions.Count;

            // Locked points count toward the choice, so a single usable point next to a locked one
            // still opens the dialog.
            if (unLocked + locked > 1)
            {
                return PlayerInteractionType.ShowDialog;
            }

            if (unLocked == 1)
            {
                return PlayerInteractionType.PerformInteractions;
            }

            if (group.dialogText != 0)
            {
                return PlayerInteractionType.SubtitlesOnly;
            }

            return PlayerInteractionType.Skip;
        }

        public void ExplorerInteraction(int explorerEntity, InteractionPoint interactionPoint, InteractionPointGroup interactionPointGroup)
        {
            ActiveExpedition activeExpedition = this.serviceData.activeExpedition;
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;

            // A point must be allowed to trigger and must meet all requirements. Otherwise the
            // explorer says the fail message, plays a stuck bark, and nothing else changes.
            if (this.graphLogicService.POIInteractionPointAllowedToTrigger(interactionPoint, expeditionMetaData) is false
                || this.graphLogicService.POIInteractionPointFulfilledAllRequirements(interactionPoint, activeExpedition) is false)
            {
                this.TriggerCharacterDialog(explorerEntity, interactionPoint.failMessage);
                this.audioService.PlayBarkByEntity(CoreAudioIds.QuestStuck, explorerEntity);
                return;
            }

            // Invalidated before the event runs, because the event and the resource bookkeeping
            // below can change which requirements are met.
            activeExpedition.InvalidateRequirementFulfillmentCache();

            GraphLogicServiceImpl.POIEventFluffData eventData = new GraphLogicServiceImpl.POIEventFluffData();
            ModSettings settings = this.assetService.GetSettings();
            // Slot 0 starts as the default interaction animation. Bark, animation and the prevent
            // flag are read only after the event runs, so whatever the event leaves in this object
            // is what plays.
            eventData.TryOverrideData(0, settings.animations.defaultInteractionAnimation);
            if (interactionPoint.poiEvent != null)
            {
                this.graphLogicService.ExecutePOIGraphLogicStart(interactionPoint.poiEvent, activeExpedition, explorerEntity, eventData);
            }

            // Resources consumed by the point's required resource requirements are recorded as
            // acquired in the metadata.
            this.AddRequirementsToAcquiredResources(interactionPoint.requirements, expeditionMetaData);

            if (eventData != null)
            {
                this.audioService.PlayBarkByEntity(eventData.BarkID, explorerEntity);
                if (eventData.PreventAnimation is false)
                {
                    this.ingameUIService.PlayAnimationFromUI(explorerEntity, eventData.AnimationID);
                }
            }

            // Counts this execution, which later checks on whether the point may trigger can
            // depend on.
            expeditionMetaData.IncreaseInteractionPointExecution(interactionPoint);

            this.TriggerCharacterDialog(explorerEntity, interactionPoint.successMessage);

            // Clickability and listeners are refreshed after every successful interaction, since
            // the execution count and acquired resources have changed.
            this.UpdateClickability(activeExpedition);
            this.InvokeInteractionGroupChangeEvent();
        }

        private void InvokeInteractionGroupChangeEvent()
        {
            this.interactionGroupChangeEvent?.Invoke();
        }

        /// <summary>
        /// A group stays clickable while any point is visible and allowed to trigger. Whether the
        /// point is enabled does not matter, so a visible locked point keeps the group clickable.
        /// An empty group returns false.
        /// </summary>
        private bool AreInteractionPointsLeft(InteractionPointGroup interactionPointGroup, ActiveExpedition activeExpedition)
        {
            for (int i = 0, iLen = interactionPointGroup.interactionPoints.Count; i < iLen; ++i)
            {
                InteractionPoint currentInteraction = interactionPointGroup.interactionPoints[i];

                this.graphLogicService.GetPOIInteractionPointVisibility(currentInteraction, activeExpedition, out bool visible, out bool enabled);

                if (visible && this.graphLogicService.POIInteractionPointAllowedToTrigger(currentInteraction, activeExpedition.expeditionMetaData))
                {
                    return true;
                }
            }

            return false;
        }

        private void TriggerCharacterDialog(int explorerEntity, int messageLocaHash)
        {
            // A hash of 0 means no message is configured for this point, so nothing opens.
            if (messageLocaHash is 0) return;

            this.uiService.OpenView(CanvasType.Expedition, "SUBTITLES", new CharacterDialogData()
            {
                messageLocaHash = messageLocaHash,
                characterEntity = explorerEntity
            }, true);
        }

        public void ExpeditionEndCleanup()
        {
            EZInterWorld world = this.entityManager.GetInterWorld();

            // Removes the expedition tag that StartCurrentExpedition added to the ruin parts.
            RuinVisualParentComponent ruinVisualParentComponent = world.GetRuinVisualParentComponent(this.serviceData.activeExpedition.expeditionMetaData.entity);
            for (int i = 0, iLen = ruinVisualParentComponent.children.Count; i < iLen; ++i)
            {
                int child = ruinVisualParentComponent.children[i];
                world.RemoveTag(child, 268435465ul);
            }

            List<int> createdEntities = this.serviceData.createdEntities;
            for (int i = 0, iLen = createdEntities.Count; i < iLen; ++i)
            {
                int createdEntity = createdEntities[i];
                // The explorer tag is removed before destruction is requested, so tag-based
                // lookups stop seeing these entities even before they are destroyed.
                if (world.HasTagAll(createdEntity, ComponentTags.Explorer))
                {
                    world.RemoveTag(createdEntity, ComponentTags.Explorer);
                }

                if (world.HasPOITriggerAreaComponent(createdEntity))
                {
                    POITriggerAreaComponent poiTriggerAreaComponent = world.GetPOITriggerAreaComponent(createdEntity);

                    // A trigger area that still holds entities fires its exit event once, with the
                    // first occupant as the actor, so the graph sees an exit for anything left
                    // inside.
                    if (poiTriggerAreaComponent.entitiesWithin.Count > 0 && poiTriggerAreaComponent.triggerArea.poiExitEvent != null)
                    {
                        this.graphLogicService.ExecutePOIGraphLogicStart(poiTriggerAreaComponent.triggerArea.poiExitEvent,
                            this.serviceData.activeExpedition, poiTriggerAreaComponent.entitiesWithin[0], null, true);
                    }
                }

                // Every created entity, explorer or trigger area, is marked for destruction by the
                // entity manager.
                this.entityManager.MarkEntityForDestruction(world, createdEntity);
            }

            // Resets the shared state so IsInSandboxMode reports false, observers of the active
            // flag see false, and the next expedition starts with an empty entity list and no
            // listeners.
            this.serviceData.activeExpedition = null;
            this.serviceData.isExpeditionActive.Value = false;
            this.serviceData.createdEntities.Clear();
            this.interactionGroupChangeEvent = null;
        }

        public ActiveExpedition GetActiveExpedition()
        {
            return this.serviceData.activeExpedition;
        }

        public ObservableData<bool> IsExpeditionActive()
        {
            return this.serviceData.isExpeditionActive;
        }

        /// <summary>
        /// False whenever no expedition is active, so it can be called outside an expedition.
        /// </summary>
        public bool IsInSandboxMode() => this.serviceData.activeExpedition is not null && this.serviceData.activeExpedition.sandboxMode;

        public void AddRequirementsToAcquiredResources(List<Requirement> requirements, ExpeditionMetaData expeditionMetaData)
        {
            for (int i = 0, iLen = requirements.Count; i < iLen; ++i)
            {
                // Only resource requirements marked as required count. Each resource in each of
                // their packages is added individually.
                if (requirements[i] is ResourceRequirement resourceRequirement && resourceRequirement.isRequired)
                {
                    for (int j = 0, jLen = resourceRequirement.resourcePackages.Count; j < jLen; ++j)
                    {
                        ResourcePackage resourcePackage = resourceRequirement.resourcePackages[j];
                        for (int k = 0, kLen = resourcePackage.resources.Count; k < kLen; ++k)
                        {
                            expeditionMetaData.AddAcquiredResource(resourcePackage.resources[k]);
                        }
                    }
                }
            }
        }

        /// <param name="initialize">If true invoke the given interactionGroupChangeListener immediately.</param>
        public void AddInteractionGroupChangeListener(InteractionGroupChangeListener interactionGroupChangeListener, bool initialize = true)
        {
            if (initialize)
            {
                // Calling the listener before subscribing gives it the current state once. With
                // initialize false, it only hears about later changes.
                interactionGroupChangeListener();
            }
            this.interactionGroupChangeEvent += interactionGroupChangeListener;
        }

        public void RemoveInteractionGroupChangeListener(InteractionGroupChangeListener interactionGroupChangeListener)
        {
            this.interactionGroupChangeEvent -= interactionGroupChangeListener;
        }

        /// <summary>
        /// Walks the nextEvent chain and collects every event of type T. On a conditional that is
        /// not itself a T, the mode decides which branches are searched recursively, and the walk
        /// then continues after the conditional. For example, with T as the advance event type and
        /// the chain ConditionalEvent(if: Advance, else: Advance) followed by Advance, AllPaths
        /// returns 3 events and OnlyIf returns 2.
        /// </summary>
        public List<T> GetEventsInChain<T>(POIEvent firstEventInChain, GetEventsInChainConditionalMode mode) where T : POIEvent
        {
            POIEvent currentEvent = firstEventInChain;
            List<T> list = new List<T>();

            while (currentEvent != null)
            {
                // A matching event is added and its own branches are not searched, so asking for
                // ConditionalEvent returns conditionals without looking into their branches.
                if (currentEvent is T foundOfValidTypeEvent)
                {
                    list.Add(foundOfValidTypeEvent);
                }
                else if (currentEvent is ConditionalEvent conditionalEvent)
                {
                    switch (mode)
                    {
                        case GetEventsInChainConditionalMode.AllPaths:
                            list.AddRange(this.GetEventsInChain<T>(conditionalEvent.ifEvent, mode));
                            list.AddRange(this.GetEventsInChain<T>(conditionalEvent.elseEvent, mode));
                            break;
                        case GetEventsInChainConditionalMode.OnlyIf:
                            list.AddRange(this.GetEventsInChain<T>(conditionalEvent.ifEvent, mode));
                            break;
                        case GetEventsInChainConditionalMode.OnlyElse:
                            list.AddRange(this.GetEventsInChain<T>(conditionalEvent.elseEvent, mode));
                            break;
                    }
                }

                currentEvent = currentEvent.nextEvent;
            }

            return list;
        }

        private void ForceCompleteExpedition(ActiveExpedition activeExpedition, int standInExplorerEntity, bool showLootUIOnAutoSolve)
        {
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;

            // Only points whose event chain contains an advance-progress event are run, so
            // auto-solving skips points that do not move progress on.
            List<InteractionPoint> progressInteractionPoints = this.GetProgressInteractionPoints(expeditionMetaData.eventContainer.interactionPointGroups);

            for (int i = 0, iLen = progressInteractionPoints.Count; i < iLen; ++i)
            {
                InteractionPoint interactionPoint = progressInteractionPoints[i];
                // The vehicle entity is passed as the acting entity for each progress event.
                this.graphLogicService.ExecutePOIGraphLogicStart(interactionPoint.poiEvent, activeExpedition, standInExplorerEntity, null, true);
            }

            EZInterWorld world = this.entityManager.GetInterWorld();
            ref POIComponent poiComponent = ref world.GetPOIComponent(expeditionMetaData.entity);
            // The POI is marked integrated and auto-solved and flagged dirty, so systems that
            // watch this component pick up the change.
            poiComponent.poiState = POIState.INTEGRATED;
            poiComponent.wasAutoSolved = true;
            world.MarkDirtyPOIComponent(expeditionMetaData.entity);

            if (!showLootUIOnAutoSolve)
            {
                return;
            }

            // The transfer view is given the vehicle and POI entities so resources can move
            // between them.
            this.uiService.OpenView(CanvasType.Ingame, "TransferResources", new UIView_TransferResources_POIData()
            {
                vehicleEntity = activeExpedition.vehicle,
                poiEntity = activeExpedition.expeditionMetaData.entity,
            });
        }

        // Get all points that are advancing progress (through being part of advance progress events)
        private List<InteractionPoint> GetProgressInteractionPoints(List<InteractionPointGroup> interactionPointGroups)
        {
            List<InteractionPoint> progressInteractionPoints = new List<InteractionPoint>();

            for (int i = 0, iLen = interactionPointGroups.Count; i < iLen; ++i)
            {
                InteractionPointGroup interactionPointGroup = interactionPointGroups[i];
                for (int j = 0, jLen = interactionPointGroup.interactionPoints.Count; j < jLen; ++j)
                {
                    InteractionPoint interactionPoint = interactionPointGroup.interactionPoints[j];
                    if (this.IsInteractionPointProgressAdvancing(interactionPoint.poiEvent))
                    {
                        progressInteractionPoints.Add(interactionPoint);
                    }
                }
            }

            return progressInteractionPoints;
        }

        /// <summary>
        /// Searches recursively through nextEvent links and conditional branches. A conditional
        /// counts when either branch or the rest of its chain advances progress, and a null event
        /// ends a chain with false.
        /// </summary>
        private bool IsInteractionPointProgressAdvancing(POIEvent poiEvent)
        {
            if (poiEvent is AdvanceProgressEvent)
            {
                return true;
            }

            if (poiEvent is ConditionalEvent conditionalEvent)
            {
                if (this.IsInteractionPointProgressAdvancing(conditionalEvent.ifEvent) ||
                    this.IsInteractionPointProgressAdvancing(conditionalEvent.elseEvent))
                {
                    return true;
                }
                return this.IsInteractionPointProgressAdvancing(conditionalEvent.nextEvent);
            }

            if (poiEvent is RandomEvent randomEvent)
            {
                return this.IsInteractionPointProgressAdvancing(randomEvent.eventsToPickFrom[0]) ||
                    this.IsInteractionPointProgressAdvancing(randomEvent.nextEvent);
            }

            if (poiEvent is null)
            {
                return false;
            }

            return this.IsInteractionPointProgressAdvancing(poiEvent.nextEvent);
        }

        private void UpdateClickability(ActiveExpedition activeExpedition)
        {
            ExpeditionMetaData metaData = activeExpedition.expeditionMetaData;
            EZInterWorld interWorld = this.entityManager.GetInterWorld();
            List<string> interactionGroupIDs = metaData.GetInteractionGroupIDs();
            for (int i = 0, iLen = interactionGroupIDs.Count; i < iLen; ++i)
            {
                string interactionGroupID = interactionGroupIDs[i];
                int interactionGroupEntity = metaData.GetEntityByInteractableID(interactionGroupID);
                InteractionPointGroup interactionPointGroup = metaData.GetInteractionGroupByID(interactionGroupID);
                // The interactable component is taken by reference so the clickability change is
                // written into the world directly.
                ref POIInteractableComponent poiInteractable = ref interWorld.GetPOIInteractableComponent(interactionGroupEntity);

                bool preClickability = poiInteractable.isClickable;
                poiInteractable.isClickable = this.AreInteractionPointsLeft(interactionPointGroup, activeExpedition);

                // Only real changes mark the component dirty, which avoids updates for
                // interactables whose state stayed the same.
                if (poiInteractable.isClickable != preClickability)
                {
                    interWorld.MarkDirtyPOIInteractableComponent(interactionGroupEntity);
                }
            }

            // Floating UI requirements are rechecked in the same pass, since they depend on the
            // same expedition state.
            this.UpdateFloatingUIInteractability();

            // Update the interaction group displayed in the dialog view
            (this.uiService.GetView(CanvasType.Expedition, "DIALOG") as UIView_ExpeditionDialog).UpdateCurrentDisplayedInteractionGroup();
        }

        private void UpdateFloatingUIInteractability()
        {
            ActiveExpedition activeExpedition = this.GetActiveExpedition();
            EZInterWorld world = this.entityManager.GetInterWorld();

            // Checks every floating UI entity that has a transform. A floating UI is interactable
            // only when all of its requirements are met, and having no requirement list counts as
            // interactable.
            foreach ((int entity, _) in world.Filter<ExpeditionFloatingUIComponent>().Inc<TransformComponent>().End())
            {
                ref ExpeditionFloatingUIComponent floatingUIComponent = ref world.GetExpeditionFloatingUIComponent(entity);
                bool isInteractable = true;

                if (floatingUIComponent.interactableRequirements != null)
                {
                    for (int i = 0, iLen = floatingUIComponent.interactableRequirements.Count; i < iLen; ++i)
                    {
                        Requirement requirement = floatingUIComponent.interactableRequirements[i];
                        if (! this.graphLogicService.FulfilledPOIRequirement(requirement, activeExpedition))
                        {
                            isInteractable = false;
                            break;
                        }
                    }
                }

                // Writes and marks dirty only on change, in the same way as clickability updates.
                if (floatingUIComponent.isInteractable != isInteractable)
                {
                    floatingUIComponent.isInteractable = isInteractable;
                    world.MarkDirtyExpeditionFloatingUIComponent(entity);
                }
            }
        }

        /// <summary>
        /// The reactions GetPlayerInteraction can pick for a reached interaction group.
        /// OnInteractionGroupReached switches on the value.
        /// </summary>
        private enum PlayerInteractionType
        {
            ShowDialog = 0,
            SubtitlesOnly = 1,
            PerformInteractions = 2,
            Skip = 3
        }
    }
}
