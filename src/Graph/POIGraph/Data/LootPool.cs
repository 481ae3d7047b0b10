using System.Collections.Generic;

namespace Graph.POIGraph.Data
{
    /// <summary>
    /// Random loot of a story: randomLootAmount of the packages are picked when the POI is
    /// spawned and their interactables shown; the rest stay hidden.
    /// </summary>
    [System.Serializable]
    public class LootPool
    {
        public int randomLootAmount;
        public List<InteractablePackage> interactablePackages = new List<InteractablePackage>();
    }

    /// <summary>
    /// Interactables (IDs) shown together when the package is picked; picking it also sets the
    /// local variable targetVariable (if any) to targetValue.
    /// </summary>
    [System.Serializable]
    public class InteractablePackage
    {
        public List<string> interactables = new List<string>();
        public string targetVariable;
        public int targetValue;
    }
}
