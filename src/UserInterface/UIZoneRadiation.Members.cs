using Framework.Services;

namespace UserInterface
{
    public partial class UIZoneRadiation
    {
        [InjectService] private Service.IngameUI.IIngameUIService ingameUIService;

        /// <summary>
        /// Shows how much of the zone's radiation the settlers' protective goods take away; the
        /// tooltip reads the same value, so it is refreshed too.
        /// </summary>
        private void OnSettlerRadiationProtectionUpdated(float protection)
        {
            protectionOutput.SetLabel(ingameUIService.FormatNormalizedValueToPercentage(protection));
            tooltipData.MarkDirty();
        }
    }
}
