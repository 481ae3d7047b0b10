/*
 * A display element for an icon, a label and tooltip data, with an optional warning glow. It also
 * restores its layout alignment when it goes back to the pool. CreatePooledUICache records the
 * layout group's default alignment, and ResetPooledUI restores it along with clearing the short
 * tooltip hash. Tick advances the glow's tweens by hand.
 */
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIValueOutput : GMSelectableStyled, ITooltip, ITooltipShort
    {
        protected TooltipData tooltipData;

        [SerializeField] private GMVisualElement warningGlow;



        private int shortTooltipLocaHash = 0;
        private LayoutGroup layoutGroup;
        private TextAnchor defaultAlignment;

        public UIValueOutput()
        {
            var core = Framework.Core.GetInstance();
            core?.InjectServicesFor(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            if (warningGlow != null)
            {
                warningGlow.Initialize();
                // The glow starts in the out-of-focus state instantly, so it is not shown until
                // ToggleWarning activates it.
                warningGlow.SetState(GMVisualElement.VisualState.UIOutOfFocus, true); // to be sure
            }
        }

        /// <summary>
        /// The icon and label are only set when the element has those outputs. The tooltip data is
        /// always replaced, so passing null clears it.
        /// </summary>
        public virtual void Setup(Sprite icon, string label, TooltipData tooltipData = null, int shortTooltipLocaHash = 0)
        {
            if (HasIconOutput())
            {
                SetIcon(icon);
            }

            if (HasLabelOutput())
            {
                SetLabel(label);
            }

            SetTooltipData(tooltipData);

            this.shortTooltipLocaHash = shortTooltipLocaHash;
        }

        public virtual void ToggleWarning(bool activateWarning, bool setImmediately = false)
        {
            base.ToggleWarning(activateWarning);

            if (warningGlow == null)
            {
                return;
            }

            if (activateWarning)
            {
                // The glow uses the Normal state while warning and the out-of-focus state
                // otherwise. setImmediately skips the transition.
                warningGlow.SetState(GMVisualElement.VisualState.Normal, setImmediately);
            }
            else
            {
                warningGlow.SetState(GMVisualElement.VisualState.UIOutOfFocus, setImmediately);
            }
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            if (warningGlow == null)
            {
                return;
            }

            // The glow's tweens are only advanced here, and only while the glow reports that it
            // needs updates.
            if (warningGlow.UpdateTweens)
            {
                warningGlow.DoTweenUpdate();
            }
        }

        public override void CreatePooledUICache()
        {
            base.CreatePooledUICache();

            // alignment cache
            layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
            // Elements without a horizontal or vertical layout group skip both caching and
            // alignment changes.
            if (layoutGroup != null)  // ignore, not all use layout groups ;)
            {
                defaultAlignment = layoutGroup.childAlignment;
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            // alignment reset
            if (layoutGroup != null)
            {
                // Undoes any SetLayoutGroupAlignment change, so a reused instance starts with its
                // cached alignment.
                layoutGroup.childAlignment = defaultAlignment;
            }

            shortTooltipLocaHash = 0;
        }



        public void SetTooltipData(TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;
        }

        public TooltipData GetTooltipData() => tooltipData;

        public int GetLocaHash() => shortTooltipLocaHash;

        public void SetLayoutGroupAlignment(TextAnchor alignment)
        {
            if (layoutGroup != null)
            {
                layoutGroup.childAlignment = alignment;
            }
        }

        /// <summary>
        /// Left empty, so pressing the element produces no pressed-state visual.
        /// </summary>
        protected override void SetPressedState()
        {
            // do nothing
        }
    }
}
