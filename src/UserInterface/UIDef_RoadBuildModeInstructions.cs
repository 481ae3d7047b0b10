/*
 * Adds a shift-key instruction for road building after the shared rows. Those rows come first
 * because base.CreateUI runs before it. The class takes no data and keeps no state.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Input;
using Service.Zone;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_RoadBuildModeInstructions : UIDef_InstructionsBase
    {
        public UIDef_RoadBuildModeInstructions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.shift)), localizationService.GetLocalization(-1928488389), Color.white);
        }
    }
}
