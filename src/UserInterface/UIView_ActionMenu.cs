/*
 * Opening the action menu first ends whichever placement mode is running: building mode, or
 * cell-production mode only when building mode is off, and then road build mode. After that it
 * runs the base open and closes the Professions view. Initialization adds a right-anchor animation
 * preset to the view's RectTransform.
 */
namespace UserInterface
{
    using Service.Building;
    using Service.Roads;
    using UnityEngine;
    using GentlyUI.ModularUI;

    public class UIView_ActionMenu : UIView
    {
        [Framework.Services.InjectService]
        private IRoadsService roadsService;

        [Framework.Services.InjectService]
        private IBuildingService buildingService;

        public override string ViewType => "ActionMenu";

        protected override void OnInitialize()
        {
            base.OnInitialize();

            RectTransform.AddAnimationPresetForAnchor(UIContainerSpawner.Anchor.Right);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            // If buildmode is active -> disable
            if (buildingService.GetBuildingModeActiveObservable().Value)
            {
                buildingService.StopBuildingMode();
            }
            else if (buildingService.IsCellProductionModeActive())
            {
                buildingService.StopCellProductionMode();
            }

            if (roadsService.GetBuildingModeActiveObservable().Value)
            {
                roadsService.StopBuildMode(false, true);
            }

            // The Professions view is closed after the base open so that it ends up behind the
            // action menu.
            base.OnOpenViewStarted(data);

            // close professions (needs to be done here because otherwise Actionmenu would not be in front of it)
            uiService.CloseView(CanvasType.Ingame, "Professions");
        }
    }
}
