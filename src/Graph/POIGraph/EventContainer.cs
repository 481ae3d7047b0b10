using System.Collections.Generic;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Graph.POIGraph.Trigger;

namespace Graph.POIGraph
{
    /// <summary>
    /// One story of a point of interest: what an expedition there can do (the interaction point
    /// groups of its interactables and the events they start), where the vehicle can stop, and
    /// what the story holds (items, loot, technologies, progress).
    /// </summary>
    [System.Serializable]
    public class EventContainer
    {
        public int id;

        /// <summary>
        /// Localization hashes of the story's name and of the text shown when an expedition
        /// starts (0 for none).
        /// </summary>
        public int title;
        public int introText;

        /// <summary>
        /// Sprite ID of the story's icon; 0 for the default icon.
        /// </summary>
        public int iconId;

        public List<VehicleLocation> possibleVehicleLocations = new List<VehicleLocation>();

        /// <summary>
        /// The explorers are placed in the navigation area from which this interactable can be
        /// reached; empty to place them where they stand.
        /// </summary>
        public string explorerLocationVerificationInteractable;

        /// <summary>
        /// Run when an expedition starts and when it ends.
        /// </summary>
        public List<POIEvent> initialEvents = new List<POIEvent>();
        public List<POIEvent> exitEvents = new List<POIEvent>();

        public List<InteractionPointGroup> interactionPointGroups = new List<InteractionPointGroup>();
        public List<TriggerArea> triggerAreas = new List<TriggerArea>();
        public List<Item> items = new List<Item>();
        public List<LootPool> randomLootPools = new List<LootPool>();

        /// <summary>
        /// Progress interactions needed to complete the story.
        /// </summary>
        public int totalProgressInteractions;

        /// <summary>
        /// Technology points the story can give in total.
        /// </summary>
        public int availableTechPoints;

        /// <summary>
        /// Technologies the story can unlock: technology IDs, or values below
        /// RandomTechnologyRewardEvent.RandomTechnologyType.End for a random technology of that
        /// type.
        /// </summary>
        public List<int> unlockableTechnologies = new List<int>();

        /// <summary>
        /// The resources the story asks for, one package per cost.
        /// </summary>
        public List<ResourcePackage> allRequiredResources = new List<ResourcePackage>();
    }
}
