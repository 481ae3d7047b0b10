/*
 * Lists three expedition instructions, each pairing an input icon (right mouse button, middle
 * mouse button, space) with localized text in white; it takes no data and keeps no state.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Building;
using Service.Expedition;
using Service.Input;
using Service.UIData;
using Service.ZoneOccupation;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_ExpeditionInstructions : UIDefinitionEZ2
    {
        public UIDef_ExpeditionInstructions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Rows appear top to bottom in the order they are added here.
            AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.rightButton)), localizationService.GetLocalization(1207256316), Color.white);
            AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.middleButton)), localizationService.GetLocalization(982575820), Color.white);
            AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.space)), localizationService.GetLocalization(-1600756094), Color.white);
        }
    }
}
