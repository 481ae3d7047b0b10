/*
 * Builds the instruction list for build mode: base.CreateUI adds the shared instructions first,
 * and when the data is an EntityDefinition, one more row with the shift icon and its localized
 * text is appended.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Asset;
using Service.UIData;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_BuildModeInstructions : UIDef_InstructionsBase
    {
        [InjectService] protected IUIDataService uiDataService;

        public UIDef_BuildModeInstructions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // With any other data, or none, only the shared rows are shown.
            if (data is EntityDefinition)
            {
                AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.shift)), localizationService.GetLocalization(635178768), Color.white);
            }
        }
    }
}
