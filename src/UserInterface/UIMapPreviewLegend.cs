/*
 * Fills the map preview legend when the label count matches the preview's zone renderer count.
 * Each label then gets a localized sector name with a 1-based number and the color of the renderer
 * at the same index. On any count mismatch, nothing is changed.
 */
using Framework;
using Framework.Services;
using Service.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public class UIMapPreviewLegend : UIBaseEZ2
    {
        [InjectService] private ILocalizationService localizationService = default;

        [SerializeField] private List<UIIconLabel> sectorLabels = default;

        public void Setup(UIMapPreview uiMapPreview)
        {
            if (uiMapPreview.ZoneRenderers.Count == sectorLabels.Count)
            {
                for (int i = 0; i < uiMapPreview.ZoneRenderers.Count; i++)
                {
                    var sectorName = localizationService.GetLocalization(-640454005);
                    sectorLabels[i].SetTextByString($"{sectorName} {i + 1}");
                    sectorLabels[i].SetIconColor(uiMapPreview.ZoneRenderers[i].color);
                }
            }
        }
    }
}
