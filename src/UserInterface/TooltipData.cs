/*
 * ITooltip lets a UI element expose an optional TooltipData, and its default methods treat a null
 * result as having no tooltip. They toggle or query the data's enabled flag. TooltipData holds the
 * target rect, the definition type to spawn and a payload object, plus an enabled flag and a dirty
 * flag. The constructor sets the dirty flag, and only ResetDirtyFlag clears it.
 */
using GentlyUI;
using UnityEngine;

namespace UserInterface
{
    public interface ITooltip
    {
        public TooltipData GetTooltipData();
        /// <summary>
        /// Calls GetTooltipData up to twice, so the implementation is queried again after the null
        /// check.
        /// </summary>
        public void ToggleTooltip(bool enable)
        {
            if (GetTooltipData() == null)
                return;

            if (enable)
                GetTooltipData().EnableTooltip();
            else
                GetTooltipData().DisableTooltip();
        }

        /// <summary>
        /// Yields the data only when it exists and is enabled; otherwise the out value is null and
        /// the result false.
        /// </summary>
        public bool GetTooltipData(out TooltipData tooltipData)
        {
            TooltipData td = GetTooltipData();
            if (td != null && td.IsEnabled)
            {
                tooltipData = td;
                return true;
            }
            else
            {
                tooltipData = null;
                return false;
            }
        }

        public bool IsTooltipEnabled()
        {
            TooltipData td = GetTooltipData();
            return td != null && td.IsEnabled;
        }
    }

    /// <summary>
    /// Used when sent to UIView_Tooltip. Doesnt implement the ability to override certain defaults of the tooltip
    /// </summary>
    public class TooltipData : UIViewDockedData
    {
        bool hasChanges = false;
        public bool HasChanges => hasChanges;
        /// <summary>
        /// A public field, so it can be changed directly as well as through EnableTooltip and
        /// DisableTooltip.
        /// </summary>
        public bool isEnabled = true;
        public bool IsEnabled => isEnabled;

        System.Type tooltipDefinitionType;
        public System.Type TooltipDefinitionType => tooltipDefinitionType;

        object data;
        public object Data => data;

        public TooltipData(RectTransform target, System.Type tooltipDefinitionType, object data) : base(target)
        {
            this.tooltipDefinitionType = tooltipDefinitionType;
            this.data = data;

            isEnabled = true;
            MarkDirty();
        }

        public void EnableTooltip()
        {
            isEnabled = true;
        }
        public void DisableTooltip()
        {
            isEnabled = false;
        }

        public void MarkDirty()
        {
            hasChanges = true;
        }
        public void ResetDirtyFlag()
        {
            hasChanges = false;
        }
        /// <summary>
        /// Replaces only the payload; the dirty flag is left as it is.
        /// </summary>
        public void UpdateData(object data)
        {
            this.data = data;
        }
    }
}
