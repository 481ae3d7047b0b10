/*
 * Holds the manual production inspector's state: a column count, queued entity slots with a string
 * beside them, a tech button prefab, an int-to-int inventory, the spawn and manual production
 * components, a pooled scroll view and the current production slot.
 */
using System.Collections.Generic;
using Components;

namespace UserInterface
{
    public partial class UIDef_Inspector_ManualProduction
    {
        /// <summary>
        /// An instance field, not a const, so it is 0 until assigned.
        /// </summary>
        private int MAXCOLUMNS;
        private string queuedEntitiesOutput;
        private List<UserInterface.UIEntityDefinitionSlot> queuedEntitiesOutputs;
        private UserInterface.UIEntityTechButton startProductionButtonPrefab;
        private Dictionary<int, int> currentInventory;
        private Components.SpawnEntityComponent spawnEntityComponent;
        private GentlyUI.UIElements.GMPooledScrollView scrollView;
        private UserInterface.UIEntityDefinitionSlot currentProductionOutput;
        private ManualProductionComponent manualProduction;
    }
}
