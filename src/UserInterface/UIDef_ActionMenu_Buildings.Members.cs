using Components;
using GentlyUI.UIElements;

namespace UserInterface
{
    public partial class UIDef_ActionMenu_Buildings
    {
        private EZEcsWorld currentZoneWorld;

        /// <summary>
        /// The buildings of the category passed as data, in their uiSorting order, one toggle each in a horizontal pooled
        /// list; the toggles share one group, whose active toggle starts the building mode.
        /// </summary>
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            buildings = data is int category ? uiDataService.GetSortedBuildingsForCategory(category) : new int[0];
            // The group exists before the items are bound, as OnUpdateItem puts each toggle into it.
            pooledScrollView = AddHorizontalPooledScrollView<UIBuildingModeToggle>(Prefab, 0, OnUpdateItem, 1, 100f, OnReturnItem);
            toggleGroup = pooledScrollView.ItemContainer.AddToggleGroup(true);
            pooledScrollView.UpdateItemCount(buildings.Length);
        }
    }
}
