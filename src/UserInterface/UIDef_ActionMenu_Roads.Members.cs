using GentlyUI.UIElements;

namespace UserInterface
{
    public partial class UIDef_ActionMenu_Roads
    {
        /// <summary>
        /// Every road type of the settings, one toggle each in a horizontal pooled list; the
        /// toggles share one group, whose active toggle starts the road build mode.
        /// </summary>
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            allRoads = assetService.GetSettings().roads.roadTypes;
            // The group exists before the items are bound, as OnUpdateItem puts each toggle into it.
            pooledScrollView = AddHorizontalPooledScrollView<UIRoadToggle>(Prefab, 0, OnUpdateItem, 1, 100f, OnReturnItem);
            toggleGroup = pooledScrollView.ItemContainer.AddToggleGroup(true);
            pooledScrollView.UpdateItemCount(allRoads.Length);
        }

        /// <summary>
        /// The group goes with the menu, as the build menu's does: its pooled scroll view is taken
        /// again by the build menu, whose toggles must not reach the road build mode.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();
            pooledScrollView = null;
            if (toggleGroup != null)
            {
                toggleGroup.OnActiveToggleChanged.RemoveListener(ToggleRoadBuildingMode);
                UnityEngine.Object.DestroyImmediate(toggleGroup);
                toggleGroup = null;
            }
        }
    }
}
