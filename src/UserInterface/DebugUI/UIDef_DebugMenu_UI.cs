/*
 * Builds the UI page of the debug menu. Two buttons ask the tutorial service to show a tutorial
 * info panel: one is tied to the vehicle entity type, the other is pinned to a screen position and
 * carries an identifier. A label and a slider follow, and the slider rescales the in-game UI
 * between 0.5 and 1.0.
 */
using EZ2EnumPool;
using GentlyUI.ModularUI;
using Service.GameDirector.Triggers;
using Service.UITutorial;
using UnityEngine;

namespace UserInterface.DebugUI
{
    using Service.IngameUI;
    using UnityEngine.Events;

    public class UIDef_DebugMenu_UI : UIDefinitionEZ2
    {
        [Framework.Services.InjectService] IIngameUIService ingameUIservice;
        [Framework.Services.InjectService] IUITutorialService uiTutorialService;

        public UIDef_DebugMenu_UI(UIDefinitionContainer container, object data = null) : base(container, data) {}

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddButton(() =>
            {
                // Headline and message are given as localization hashes; the panel sits at the
                // lower centre and is tied to the vehicle tutorial entity type.
                uiTutorialService.TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
                {
                    entityType = TutorialEntityEnum.Vehicle,
                    alignment = TextAnchor.LowerCenter,
                    headlineLocaHash = -1369882401,
                    messageLocaHash = -1584166104,
                });
            }, "Trigger Vehicle Tutorial Info");

            AddButton(() =>
            {
                // viewportPosition uses 0..1 viewport coordinates, so (0.05, 0.9) places the panel
                // near the top-left corner, which matches the UpperLeft alignment.
                uiTutorialService.TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
                {
                    alignment = TextAnchor.UpperLeft,
                    viewportPosition = new Vector2(0.05f , 0.9f),
                    headlineLocaHash = -1265679580,
                    messageLocaHash = 651026024,
                    identifier = "Test" , //just to check if the add works i want one per identifier..
                });
            }, "Trigger Screen Tutorial Info");

            AddText("UI Scaling" , fontOptions: TMPro.TextAlignmentOptions.Center);

            // The slider starts at the current UI scale and passes each change directly to
            // ScaleUI.
            AddSlider(ingameUIservice.GetCurrentUIScale() , 0.5f , 1.0f, false, (float _newValue) =>
            {
                ingameUIservice.ScaleUI(_newValue);
            });
        }
    }
}
