/*
 * Places one data point of a statistics graph at a given anchored position and color, and exposes
 * a short tooltip showing the point's formatted value. The tooltip data and its string payload are
 * created once in Initialize and refilled by each Setup, so Initialize must run before Setup.
 */
using Framework;
using Framework.Services;
using Service.IngameUI;
using UnityEngine;
using GentlyUI.UIElements;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIStatisticsGraphDot : UIBaseEZ2, ITooltip
    {
        [SerializeField] private GMImageComponent image;

        [InjectService] private IIngameUIService ingameUIService;

        private TooltipData tooltipData;
        private UIDef_ShortTooltipData_String stringData;

        public override void Initialize()
        {
            base.Initialize();

            stringData = new UIDef_ShortTooltipData_String();
            tooltipData = new TooltipData(RectTransform, typeof(UIDef_ShortTooltip), stringData);
        }

        public void Setup(Vector2 anchoredPosition, int value, Color color)
        {
            image.color = color;
            RectTransform.anchoredPosition = anchoredPosition;

            stringData.text = ingameUIService.FormatNumberToString(value);
            tooltipData.UpdateData(stringData);
        }

        public void ToggleImage(bool show)
        {
            // Only the image is toggled; position and tooltip data are left as they are.
            image.enabled = show;
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }
    }
}
