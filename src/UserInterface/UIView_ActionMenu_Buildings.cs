/*
 * The buildings tab of the action menu spawns a building-selection definition into the tab bar and
 * tells it which category to open. A blueprint-mode toggle is tied to the building service. The
 * category is resolved again each time the view opens and on each broadcast, and each of those
 * also requests a tutorial hint. Closing despawns the selection and removes the toggle callback
 * that opening set.
 */
namespace UserInterface
{
    using Service.Localization;
    using Service.Building;
    using GentlyUI.ModularUI;

    using Service.UITutorial;

    using UnityEngine;
    using UnityEngine.UI;
    using GentlyUI.UIElements;

    public class UIView_ActionMenu_Buildings : UIView
    {
        [SerializeField] private UIToggle blueprintModeToggle;

        [Framework.Services.InjectService] private IUITutorialService uiTutorialService;
        [Framework.Services.InjectService] private IBuildingService buildingService;


        public GMToggleGroup tabbarContent;

        /// <summary>
        /// This is the fallback category, used when the incoming data is not an int. Null means the
        /// selection is spawned with no category to open.
        /// </summary>
        public int? lastActiveBuildingCategory = null;

        public override string ViewType => "ActionMenu_Buildings";

        public override void Initialize()
        {
            base.Initialize();

            // The tooltip is assigned once at initialization and is not redone on each open.
            blueprintModeToggle.SetTooltipData(new TooltipData(blueprintModeToggle.transform as RectTransform,
                     typeof(UIDef_ShortTooltip),
                     new UIDef_ShortTooltipData() { locaHash = -921787137 }));
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            OnDataReceived(data);

            // The toggle first takes the service's current blueprint state and only then gets
            // EnableBlueprintMode as its callback. OnCloseViewFinished removes that callback
            // again.
            blueprintModeToggle.SetInitialValue(buildingService.IsBlueprintModeEnabled());
            blueprintModeToggle.SetToggleCallback(buildingService.EnableBlueprintMode);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            int? openThisCategory = null;
            // Example: data 3 opens category 3. Null data with lastActiveBuildingCategory set to 2
            // opens category 2. If neither is present, categoryToOpen stays null.
            if (data is int)
            {
                int openCategory = (int)data;
                openThisCategory = openCategory;
            }
            else if (lastActiveBuildingCategory.HasValue) // - if no category was opened before -> open last used category if it exists
            {
                openThisCategory = lastActiveBuildingCategory;
            }

            // This runs on every data delivery, opening and broadcast alike. The selection gets
            // the tab bar's toggle group and uses this view's definition container for both its
            // content and its tooltips.
            tabbarContent.container.SpawnDefinition(typeof(UIDef_ActionMenu_BuildingSelection), new UIDef_ActionMenu_BuildingSelectionData()
            {
                toggleGroup = tabbarContent,
                container = definitionContainer,
                tooltipTarget = definitionContainer,
                categoryToOpen = openThisCategory,
            });

            // The hint is keyed by its identifier and placed at the horizontal centre, a quarter
            // of the way up the viewport, anchored lower centre.
            uiTutorialService.TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
            {
                alignment = TextAnchor.LowerCenter,
                headlineLocaHash = 554937251,
                messageLocaHash = 1636237072,
                viewportPosition = new Vector2(.5f, .25f),
                identifier = "tutorial_buildingButton"
            });
        }
        
        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            tabbarContent.container.DespawnDefinition();

            blueprintModeToggle.RemoveCurrentToggleCallback();
        }
    }
}
