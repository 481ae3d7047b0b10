/*
 * Shows progress towards a threshold as an image fill, and becomes interactable once the threshold
 * is reached.
 */
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIUnlockValueProgress : UIValueOutput
    {
        [SerializeField]
        private GMImageComponent fill;

        private float threshold;


        public virtual void Setup(float threshold, Sprite icon, string label, TooltipData tooltipData = null, int shortTooltipLocaHash = 0)
        {
            base.Setup(icon, label, tooltipData, shortTooltipLocaHash);

            this.threshold = threshold;
        }

        public void UpdateByExepditionProgress(float normalizedProgress)
        {
            // The fill is progress divided by threshold. For example, progress 0.25 with threshold
            // 0.5 gives 0.5, and progress 0.5 gives 1, which enables the element.
            this.fill.fillAmount = normalizedProgress / threshold;

            SetInteractable(fill.fillAmount >= 1, false);
        }


    }
}
