/*
 * Tooltip row showing a text, an optional icon, an optional value text and a border. Setup takes
 * the text either as a string or as a localization hash, then shows or hides the icon and border;
 * UpdateText changes only the text. For pooling, CreatePooledUICache stores the icon color once
 * and ResetPooledUI restores it. The serializable data classes carry the icon, border flag and
 * alignment, plus the text as a hash or a string.
 */
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UITooltipEntry : UIBaseEZ2, IPooledUIResetter
    {
        [SerializeField] private GMImageComponent iconOutput;
        [SerializeField] private UITextComponent textOutput;
        [SerializeField] private HorizontalLayoutGroup layoutGroup;
        
        [SerializeField] private UITextComponent valueOutput;
        
        [SerializeField] private GameObject border;
        
        private Color defaultIconColor;
        
        public GMImageComponent IconOutput => iconOutput;

        public void CreatePooledUICache()
        {
            defaultIconColor = iconOutput.color;
        }

        public void ResetPooledUI()
        {
            iconOutput.color = defaultIconColor;
        }

        public void Setup(string text, Sprite icon = null, bool showBorder = true, TextAlignmentOptions textAlignment = TextAlignmentOptions.MidlineLeft)
        {
            textOutput.alignment = textAlignment;
            
            textOutput.SetText(text);
            SetupIconAndBorder(icon, showBorder);
        }

        public void Setup(int textLocaHash, Sprite icon = null, bool showBorder = true, TextAlignmentOptions textAlignment = TextAlignmentOptions.MidlineLeft)
        {
            textOutput.alignment = textAlignment;
            
            textOutput.SetTextByLocaHash(textLocaHash);
            SetupIconAndBorder(icon, showBorder);
        }

        public void UpdateText(string text)
        {
            textOutput.SetText(text);
        }
        
        public void UpdateText(int locaHash)
        {
            textOutput.SetTextByLocaHash(locaHash);
        }

        /// <summary>
        /// valueOutput is optional; entries without one ignore the value text.
        /// </summary>
        public void SetValueOutputText(string valueText)
        {
            if (valueOutput == null)
            {
                return;
            }
            
            valueOutput.SetText(valueText);
        }

        /// <summary>
        /// A null icon hides the icon object without clearing its sprite, so the previous sprite
        /// stays assigned while hidden.
        /// </summary>
        private void SetupIconAndBorder(Sprite icon = null, bool showBorder = true)
        {
            if (icon != null)
            {
                iconOutput.gameObject.SetActive(true);
                iconOutput.sprite = icon;
            }
            else
            {
                iconOutput.gameObject.SetActive(false);
            }
            
            border.SetActive(showBorder);
            // Bottom padding is 12 with a border and 2 without.
            layoutGroup.padding.bottom = showBorder ? 12 : 2;
        }
    }

    [System.Serializable]
    public class UITooltipEntryData
    {
        [Tooltip("The icon of the entry. If set to null the icon will be hidden.")]
        public Sprite icon;

        public bool addBorderBelow = false;
        public TextAlignmentOptions textAlignment = TextAlignmentOptions.MidlineLeft;
    }
    
    [System.Serializable]
    public class UITooltipEntryDataLocalized : UITooltipEntryData
    {
        [LocaHashSelection]
        public int text;
    }
    
    public class UITooltipEntryDataString : UITooltipEntryData
    {
        public string text;
    }
}
