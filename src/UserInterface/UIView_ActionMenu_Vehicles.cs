/*
 * The vehicle tab of the action menu spawns the vehicle-selection definition into the tab bar's
 * container when it opens. It points that definition at this view's definition container for both
 * content and tooltips. Closing despawns it.
 */
namespace UserInterface
{
    using Service.Localization;
    using Service.Building;
    using GentlyUI.ModularUI;

    using Service.EntityManager;

    using UnityEngine;
    using UnityEngine.UI;

    using GentlyUI.UIElements;

    public class UIView_ActionMenu_Vehicles : UIView
    {
        public GMToggleGroup tabbarContent;

        public override string ViewType => "ActionMenu_Vehicles";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Unlike the buildings tab, no toggle group and no category to open are passed here.
            tabbarContent.container.SpawnDefinition(typeof(UIDef_ActionMenu_VehicleSelectionSelection), new UIDef_ActionMenu_VehicleSelectionData()
            {
                container = definitionContainer,
                tooltipTarget = definitionContainer,
            });
        }
        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            tabbarContent.container.DespawnDefinition();
        }
    }
}
