/*
 * Builds the shared instruction rows. It adds a left-button row and a rotate row whose icon comes
 * from the rotate action's binding. A right-button row is added only when zone occupation mode is
 * not active. Subclasses call base.CreateUI first, so these rows come before their own.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Audio;
using Service.Input;
using Service.Zone;
using Service.ZoneOccupation;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_InstructionsBase : UIDefinitionEZ2
    {
        [InjectService] protected IInputService inputService;
        [InjectService] protected IZoneOccupationService zoneOccupationService;

        public UIDef_InstructionsBase(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.leftButton)), localizationService.GetLocalization(435646828), Color.white);
            AddInstructionsWithBinding(inputService.GetCurrentInputState().rotate.Action, localizationService.GetLocalization(-277949058), 0);

            // Checked once at creation; the right-button row does not appear or vanish if the mode
            // changes later.
            if (!zoneOccupationService.IsZoneOccupationModeActive())
            {
                AddInstructions(UIIcons.GetIconSprite(nameof(UIData.UIIcons.rightButton)), localizationService.GetLocalization(-97358181), Color.white);
            }
        }
    }
}
