/*
 * Tests every explorer that is a first-person human or a drone against every trigger area on each
 * frame, and keeps each area's entitiesWithin set current. A change of state on entering or
 * leaving starts the area's POI graph event with the active expedition and the actor, and notifies
 * expeditionService. Unless alwaysTrigger is set, entry fires only for the first occupant and exit
 * only for the last. The active expedition is fetched once in Init, so Init must run before Run.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using SharedData;
using UnityEngine;
using Utils;

namespace Systems.Expeditions {
    public partial class POITriggerAreaSystem : DefaultSystem<EZInterWorld> {
        #region Fields
        /// <summary>
        /// Captured once at Init; a later change of active expedition is not seen by this system.
        /// </summary>
        private Service.Expedition.ActiveExpedition activeExpedition;
        #endregion

        #region Constructors
        public POITriggerAreaSystem(EZInterWorld world) : base(world) { }
        #endregion

        #region Methods
        public override void Destroy(EcsSystems systems) { }

        public override void Init(EcsSystems systems) {
            activeExpedition = expeditionService.GetActiveExpedition();
        }

        public override void PreInit(EcsSystems systems) {
            triggerFilter = world.Filter<POITriggerAreaComponent>().End();

            explorerFilter = world.Filter(ComponentTags.Explorer)
                .TagsSomeSet(ComponentTags.FirstPersonHuman | ComponentTags.Drone)
                .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0) {
            foreach ((int actor, _) in explorerFilter) {
                // Clears SelectedByInput from every such explorer on every frame, before any
                // trigger checks.
                if (world.HasTagAll(actor, ComponentTags.SelectedByInput))
                    world.RemoveTag(actor, ComponentTags.SelectedByInput);

                foreach ((int entity, _) in triggerFilter) {
                    ref POITriggerAreaComponent triggerComponent = ref world.GetPOITriggerAreaComponent(entity);
                    Vector3 actorPosition = world.GetTransformComponent(actor)._position;
                    Vector3 position = triggerComponent.poiLocation;
                    Quaternion rotation = triggerComponent.poiRotation;

                    // The actor's position is moved into the area's local frame built from
                    // poiLocation and poiRotation, so bounds are tested in that rotated frame.
                    Vector3 localPosition = MathHelpers.ConvertToLocalSpace(position, rotation, actorPosition);

                    // The count is read before this actor is added or removed, which the
                    // thresholds below rely on.
                    int currentEntitiesWithin = triggerComponent.entitiesWithin.Count;
                    bool actorWithin = triggerComponent.entitiesWithin.Contains(actor);

                    bool isWithin = triggerComponent.bounds.Contains(localPosition);

                    // Nothing changes when the recorded membership already matches the geometric
                    // test.
                    if (actorWithin == isWithin) continue;

                    if (!actorWithin) {
                        // Every entry is recorded; unless alwaysTrigger is set, the enter event
                        // runs only when the area was empty, so for the first actor only.
                        triggerComponent.entitiesWithin.Add(actor);
                        if (triggerComponent.triggerArea.alwaysTrigger || currentEntitiesWithin <= 0) {
                            // With no enter event, the actor stays recorded but
                            // OnTriggerAreaEntered is not called.
                            if (((Graph.POIGraph.Trigger.Trigger)triggerComponent.triggerArea).poiEvent is null) continue;

                            graphLogicService.ExecutePOIGraphLogicStart(((Graph.POIGraph.Trigger.Trigger)triggerComponent.triggerArea).poiEvent,
                                activeExpedition, actor);
                            expeditionService.OnTriggerAreaEntered(triggerComponent.triggerArea);
                        }
                    }
                    else {
                        triggerComponent.entitiesWithin.Remove(actor);
                        // The count was taken before removal, so 1 means this actor was the last
                        // inside. Example: with two actors inside, the first to leave sees 2 and
                        // fires nothing; the second sees 1 and fires the exit.
                        if (triggerComponent.triggerArea.alwaysTrigger || currentEntitiesWithin <= 1) {
                            // With no exit event, the removal still stands but OnTriggerAreaExit
                            // is skipped.
                            if (triggerComponent.triggerArea.poiExitEvent is null) continue;

                            graphLogicService.ExecutePOIGraphLogicStart(triggerComponent.triggerArea.poiExitEvent,
                                activeExpedition, actor);
                            expeditionService.OnTriggerAreaExit(triggerComponent.triggerArea);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
