using GentlyUI.UIElements;
using UnityEngine;
using UserInterface;

namespace Service.UIHighlighting
{
    public partial class UIHighlightingServiceImpl
    {
        /// <summary>
        /// For elements that only know their highlight type at runtime: the interactable gets a
        /// specific highlight (or keeps the one it has) of this type. UnregisterSpecificUIHighlight
        /// takes it away again.
        /// </summary>
        public void RegisterSpecificUIHighlight(GMSelectable interactable, IUIHighlightingService.UIHighlightType highlightType)
        {
            if (!interactable.TryGetComponent(out UIHighlightSpecific specificHighlight))
            {
                specificHighlight = interactable.gameObject.AddComponent<UIHighlightSpecific>();
            }
            else if (specificHighlight.HighlightingType != highlightType
                     && specificHighlights.TryGetValue(specificHighlight.HighlightingType, out var highlightsOfOldType)
                     && highlightsOfOldType.Remove(specificHighlight))
            {
                // Moves to the list of its new type.
                specificHighlight.StopHighlight();
            }

            specificHighlight.SetHighlightingType(highlightType);
            RegisterSpecificUIHighlight(specificHighlight);
        }

        /// <summary>
        /// The highlight image takes the image type (simple, sliced, ...) of the element it sits
        /// on, so it follows the element's shape.
        /// </summary>
        private void SetupHighlightVisuals(RectTransform highlightTransform, GMImageComponent highlightImage, GMImageComponent parentImage)
        {
            if (highlightImage == null || parentImage == null)
            {
                return;
            }

            highlightImage.type = parentImage.type;
        }
    }
}
