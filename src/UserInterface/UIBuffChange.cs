/*
 * Shows a row of arrows for a buff change. The first arrowsToShow arrows are enabled, flipped and
 * coloured by direction, and the rest are hidden. An optional indicator appears when no arrow is
 * shown. Setup and UpdateInfo both route through UpdateArrows.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIBuffChange : UIValueOutput
    {
        public enum ChangeType : int
        {
            /// <summary>
            /// NoGood and NoBad share the values of Up and Down, so UpdateArrows treats them
            /// exactly like those two.
            /// </summary>
            Up, Down, NoChange, NoGood = Up, NoBad = Down
        }

        [SerializeField] private GMImageComponent[] arrows = null;
        [SerializeField] private GameObject noChangeIndicator = null;

        public void Setup(Sprite icon, int arrowsToShow, ChangeType changeType)
        {
            SetIcon(icon);
            UpdateArrows(arrowsToShow, changeType);
        }

        public void UpdateArrows(int arrowsToShow, ChangeType changeType)
        {
            // NoChange overrides the count, which hides every arrow and turns on the no-change
            // indicator.
            if (changeType == ChangeType.NoChange)
            {
                arrowsToShow = 0;
            }

            for (int i = 0; i < arrows.Length; i++)
            {
                GMImageComponent arrow = arrows[i];
                // With four arrows and arrowsToShow 2, indices 0 and 1 are shown and indices 2 and
                // 3 are hidden.
                if (i < arrowsToShow)
                {
                    arrow.transform.parent.gameObject.SetActive(true);
                    if (changeType == ChangeType.Down)
                    {
                        // Flipping the parent's Y scale points the arrow down. The other branch
                        // resets the scale to one, so an arrow previously used for Down is turned
                        // back up.
                        arrow.transform.parent.localScale = new Vector3(1f, -1f, 1f);
                        arrow.color = GentlyUI.UIManager.UISettings.GetColor("negative");
                    }
                    else
                    {
                        arrow.transform.parent.localScale = Vector3.one;
                        arrow.color = GentlyUI.UIManager.UISettings.GetColor("positive");
                    }
                }
                else
                {
                    arrow.transform.parent.gameObject.SetActive(false);
                }
            }

            if (noChangeIndicator != null) noChangeIndicator.SetActive(arrowsToShow == 0);
        }

        public void UpdateInfo(int arrowsToShow, ChangeType changeType, string label)
        {
            UpdateArrows(arrowsToShow, changeType);
            SetLabel(label);
        }
    }
}
