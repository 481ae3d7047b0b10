/*
 * Explains a zone's radiation: a fixed localized text, then entries with the zone's radiation and
 * its settler protection as quoted percentages. While the global radiation factor is below 1, an
 * entry for the maximum global radiation follows. Values are read from the services once, when
 * content is created. This class adds no update override, so updates take the base class path.
 */
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.GameDirector;
using Service.IngameUI;
using Service.Radiation;
using Service.SessionOptions;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_ZoneRadiationTooltipData : UITooltipDataBase
    {
        /// <summary>The zone's id.</summary>
        public int zoneID;
    }


    public class UIDef_ZoneRadiationTooltip : UIDef_TooltipBase
    {
        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IIngameUIService ingameUIService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IRadiationService radiationService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IGameDirectorService gameDirectorService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private ISessionOptionsService sessionOptionsService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IAssetService assetService;


        private UIDef_ZoneRadiationTooltipData currentData;

        private UIHeader header;
        /// <summary>
        /// Filled by AddValueEntry through ref; globalFactorValue stays null when its entry is not
        /// added.
        /// </summary>
        private UITooltipEntry zoneRadiationValue;
        private UITooltipEntry radiationProtectionValue;
        private UITooltipEntry globalFactorValue;


        public UIDef_ZoneRadiationTooltip(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data) { }


        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ZoneRadiationTooltipData tdata)
            {
                currentData = tdata;
                return true;
            }

            return false;
        }


        protected override void CreateTooltipHeader(object data = null)
        {
            Sprite icon = UIData.UIIcons.GetIconSprite("radiation");
            // The title uses the same localization hash as the zone radiation entry label.
            header = AddHeaderIcon("header_tooltip", localizationService.GetLocalization(-1386746178), icon, null);
        }


        protected override void CreateTooltipContent(object data = null)
        {
            AddLocalizedText(948159519, TMPro.TextAlignmentOptions.Left);

            AddValueEntry(UIData.UIIcons.GetIconSprite("radiation"), -1386746178, radiationService.GetRadiation(currentData.zoneID), ref zoneRadiationValue);
            AddValueEntry(UIData.UIIcons.GetIconSprite("radiationProtection"), -1788492525, radiationService.GetSettlerProtection(currentData.zoneID), ref radiationProtectionValue);

            // A factor of 1 or more leaves out the maximum radiation entry.
            if (gameDirectorService.GetCurrentGlobalRadiationFactor() < 1F)
                AddValueEntry(UIData.UIIcons.GetIconSprite("radiationGlobalFactor"), -1118467652, GetMaxGlobalRadiation(), ref globalFactorValue);
        }


        /// <summary>
        /// Adds an entry with the localized label and icon, writes the value as a percentage
        /// wrapped by PutStringIntoQuotes, and stores the entry in the given field.
        /// </summary>
        private void AddValueEntry(Sprite icon, int labelLocaHash, float value, ref UITooltipEntry cache)
        {
            cache = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(labelLocaHash), icon, false, TMPro.TextAlignmentOptions.MidlineLeft);
            cache.SetValueOutputText(ingameUIService.PutStringIntoQuotes(ingameUIService.FormatNormalizedValueToPercentage(value)));
        }


        /// <summary>
        /// Maximum radiation is the value of the curve's last key, scaled by the session's
        /// radiation difficulty factor and the current global factor. For example, a last key of
        /// 0.8, a difficulty factor of 1.5 and a global factor of 0.5 give 0.6. The curve must have
        /// at least one key.
        /// </summary>
        private float GetMaxGlobalRadiation()
        {
            var settings = assetService.GetSettings().directorSettings.radiationEventSettings;
            Keyframe[] keyframes = settings.radiationTargetForPlayTime.keys;
            float maxRadiation = keyframes[keyframes.Length - 1].value;

            DifficultyOrOff difficulty = sessionOptionsService.GetSessionOptions().difficultyRadiation;
            float factorBasedOnDifficulty = settings.GetDifficultyFactor(difficulty);

            return maxRadiation * factorBasedOnDifficulty * gameDirectorService.GetCurrentGlobalRadiationFactor();
        }
    }
}
