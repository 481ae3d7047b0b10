/*
 * A toggle base for the UI that adds localized labels, tooltip storage and a single managed
 * value-changed callback. Both the tooltip and the callback are cleared when a pooled instance is
 * reset. Services are injected in the constructor whenever the core instance exists.
 */
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Localization;
using Service.UI;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public partial class UIToggle : GMToggle, ITooltip
    {
        private UnityAction<bool> currentToggleCallback = null;

        private TooltipData _tooltipData;

        private UITextComponent localizableLabelOutput = null;
        /// <summary>
        /// The cast result is cached only once it is non-null, so while the base label is not a
        /// UITextComponent the cast is retried on every access and null is returned.
        /// </summary>
        public new UITextComponent LabelOutput
        {
            get
            {
                if(localizableLabelOutput == null)
                {
                    localizableLabelOutput = base.LabelOutput as UITextComponent;
                }

                return localizableLabelOutput;
            }
        }

        protected virtual TooltipData tooltipData
        {
            get => _tooltipData;
            set => _tooltipData = value;
        }
        
        public UIToggle()
        {
            Core core = Core.GetInstance();
            if (core != null)
            {
                core.InjectServicesFor(this);
            }
        }

        public void SetLabel(int locaHash)
        {
            if (HasLabelOutput())
            {
                LabelOutput.SetTextByLocaHash(locaHash);
            }
        }

        /// <summary>
        /// Removes the callback previously set here before adding the new one, so at most one
        /// callback registered through this method is listening; listeners added elsewhere are
        /// untouched.
        /// </summary>
        public void SetToggleCallback(UnityAction<bool> callback)
        {
            RemoveCurrentToggleCallback();
            currentToggleCallback = callback;
            OnValueChanged.AddListener(currentToggleCallback);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            tooltipData = null;
            RemoveCurrentToggleCallback();
        }

        public void RemoveCurrentToggleCallback()
        {
            if (currentToggleCallback != null)
            {
                OnValueChanged.RemoveListener(currentToggleCallback);
                currentToggleCallback = null;
            }
        }

        public void SetTooltipData(TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;
        }

        public virtual TooltipData GetTooltipData()
        {
            return tooltipData;
        }
    }
}
