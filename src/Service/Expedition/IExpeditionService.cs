/*
 * Contract for the expedition flow: initializing an expedition for a vehicle, starting it in the
 * inter world, and ending and cleaning it up. In between, it handles explorer interactions with
 * interaction points and groups, moving interactables, trigger area entry and exit, and floating
 * UI. Expedition state is reachable through GetActiveExpedition, an ObservableData<bool> activity
 * flag and a sandbox query. Listeners for interaction group changes use the parameterless delegate
 * declared at the end.
 */
using System.Collections.Generic;
using Framework.Services;
using Components;
using Generator;
using Graph.POIGraph.Events;
using Graph.POIGraph.Requirements;
using Service.Data;
using Service.POI;
using UnityEngine;

namespace Service.Expedition
{
    [EZService]
    public interface IExpeditionService : IService
    {
        /// <summary>
        /// By default the expedition is not auto-solved, loot UI is shown if it is auto-solved, and
        /// sandbox mode is off; the overload below also takes a VehicleLocation.
        /// </summary>
        public void InitExpedition(int expeditionVehicle, ExpeditionMetaData expeditionMetaData, bool autoSolve = false, bool showLootUIOnAutoSolve = true, bool sandboxMode = false);

        void InitExpedition(int expeditionVehicle, ExpeditionMetaData expeditionMetaData, Graph.POIGraph.VehicleLocation vehicleLocation, bool autoSolve = false, bool showLootUIOnAutoSolve = true, bool sandboxMode = false);

        /// <summary>
        /// Cleans up ongoing expedition and changes back to scene zone interior
        /// </summary>
        void EndCurrentExpedition();

        void StartCurrentExpedition(EZInterWorld world);

        void StopMovingInteractable(int entity, EZInterWorld interWorld);

        /// <summary>
        /// Interaction from Explorer is started, usually with a click.
        /// </summary>
        /// <param name="explorerEntity"></param>
        /// <param name="interactionPoint"></param>
        /// <param name="interactionPointGroup"></param>
        void ExplorerInteraction(int explorerEntity, Graph.POIGraph.InteractionPoint interactionPoint, Graph.POIGraph.InteractionPointGroup interactionPointGroup);

        /// <summary>
        /// This method gets called when the required InteractionPointGroup has been reached, starts the interaction process
        /// </summary>
        /// <param name="explorerEntity"></param>
        /// <param name="targetEntity"></param>
        void OnInteractionGroupReached(int explorerEntity, int targetEntity);

        /// <summary>
        /// Returns a bool. isFloatingUI defaults to false.
        /// </summary>
        bool SendUnitToInteractionGroup(int entity, int targetEntity, POIInteractableComponent interactableComponent, bool isFloatingUI = false);

        void OnInteractableMoved(ActiveExpedition activeExpedition, int entityToMove, Vector3 targetPosition, Quaternion targetRotation);

        void ExpeditionEndCleanup();

        ActiveExpedition GetActiveExpedition();
        ObservableData<bool> IsExpeditionActive();

        public bool IsInSandboxMode();

        public void AddRequirementsToAcquiredResources(List<Requirement> requirements, ExpeditionMetaData expeditionMetaData);

        /// <summary>
        /// initialize defaults to true when a listener is added.
        /// </summary>
        public void AddInteractionGroupChangeListener(InteractionGroupChangeListener interactionGroupChangeListener, bool initialize = true);

        public void RemoveInteractionGroupChangeListener(InteractionGroupChangeListener interactionGroupChangeListener);
        void OnTriggerAreaEntered(Graph.POIGraph.Trigger.TriggerArea triggerArea);
        void OnTriggerAreaExit(Graph.POIGraph.Trigger.TriggerArea triggerArea);

        void AddFloatingUIToInteractable(ShowFloatingUIEvent floatingUIEvent, ExpeditionMetaData expeditionMetaData);
        /// <summary>
        /// Collects events of type T from a chain starting at the given event; the mode picks
        /// whether all, only-if or only-else links are followed.
        /// </summary>
        List<T> GetEventsInChain<T>(POIEvent firstEventInChain, GetEventsInChainConditionalMode mode) where T : POIEvent;
    }
}

namespace Service.Expedition
{
    /// <summary>
    /// Parameterless callback used by the interaction group change listener members above.
    /// </summary>
    public delegate void InteractionGroupChangeListener();
}
