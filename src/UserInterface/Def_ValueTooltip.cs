/*
 * Adds one centered line to the simple tooltip showing an optional label and a value. The value is
 * formatted either as time from seconds or as a percentage from a normalized value. The line is
 * created before the base content and rewritten after each base update.
 */
using Service.IngameUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_ValueTooltipData : UIDef_SimpleTooltipData
    {
        /// <summary>The label to use for the value. E.g. 'Consumption'.</summary>
        public string valueLabel;

        /// <summary>The value to output.</summary>
        public float value;

        /// <summary>The color of the value output.</summary>
        public Color? valueColor;

        /// <summary>The type of the value.</summary>
        public ValueType valueType;

        /// <summary>The type of the value.</summary>
        public enum ValueType
        {
            /// <summary>
            /// value is a normalized amount, shown through FormatNormalizedValueToPercentage.
            /// </summary>
            Percentage,
            /// <summary>
            /// value is a number of seconds, shown through FormatSecondsToTimeOutput.
            /// </summary>
            Time
        }
    }


    public class UIDef_ValueTooltip : UIDef_SimpleTooltip
    {
        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;


        private UITextComponent subLabel;
        private UIDef_ValueTooltipData valueTooltipData;


        public UIDef_ValueTooltip(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data) { }


        /// <summary>
        /// Other data types return false without reaching the base parser, so valueTooltipData
        /// keeps its previous contents.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ValueTooltipData tdata)
            {
                valueTooltipData = tdata;
                base.ParseData(data);
                return true;
            }

            return false;
        }


        protected override void CreateTooltipContent(object data = null)
        {
            // The label becomes a prefix with a colon and a space. For example, valueLabel
            // 'Consumption' puts 'Consumption: ' before the formatted value; a null or empty label
            // gives no prefix.
            string labelPrefix = string.Empty;
            if (!string.IsNullOrEmpty(valueTooltipData.valueLabel)) labelPrefix = valueTooltipData.valueLabel + ": ";

            if (valueTooltipData.valueType == UIDef_ValueTooltipData.ValueType.Time)
                 subLabel = AddText(labelPrefix + ingameUIService.FormatSecondsToTimeOutput(valueTooltipData.value), TextAlignmentOptions.Center) as UITextComponent;
            else subLabel = AddText(labelPrefix + ingameUIService.FormatNormalizedValueToPercentage(valueTooltipData.value), TextAlignmentOptions.Center) as UITextComponent;

            // Without a color the pooled text is reset, so a color set by an earlier use of the
            // same element does not carry over.
            if (valueTooltipData.valueColor.HasValue)
                 subLabel.color = valueTooltipData.valueColor.Value;
            else subLabel.ResetPooledUI();

            if (!string.IsNullOrEmpty(valueTooltipData.valueLabel)) subLabel.text.Insert(0, valueTooltipData.valueLabel + ": ");

            // The base content is added after the value line, so the value appears first.
            base.CreateTooltipContent(data);
        }


        public override void OnUpdateTooltip(object data)
        {
            base.OnUpdateTooltip(data);

            // Uses the same prefix and formatting as at creation, applied after the base update
            // has run.
            string labelPrefix = string.Empty;
            if (!string.IsNullOrEmpty(valueTooltipData.valueLabel)) labelPrefix = valueTooltipData.valueLabel + ": ";

            if (valueTooltipData.valueType == UIDef_ValueTooltipData.ValueType.Time)
            {
                subLabel.SetText(labelPrefix + ingameUIService.FormatSecondsToTimeOutput(valueTooltipData.value));
            }
            else subLabel.SetText(labelPrefix + ingameUIService.FormatNormalizedValueToPercentage(valueTooltipData.value));
        }
    }
}
