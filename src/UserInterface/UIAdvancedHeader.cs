using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIAdvancedHeader : UIHeader
    {
        [SerializeField] private UITextComponent subtitleOutput = null;
        [SerializeField] private UITextComponent divider = null;

        /// <summary>
        /// Setup header subtitle as local text.
        /// </summary>
        public void SetSubtitle(string subtitle) => subtitleOutput.SetText(subtitle);

        /// <summary>
        /// Setup header subtitle via loca hash. Set the subtitle loca to -1, to disable the subtitle and divier.
        /// </summary>
        public void SetLocalizedSubtitle(int subtitleHash)
        {
            // -1 hides subtitle and divider; any other hash shows them again.
            if (subtitleHash == -1)
            {
                divider.gameObject.SetActive(false);
                subtitleOutput.gameObject.SetActive(false);
            } 
            else
            {
                divider.gameObject.SetActive(true);
                subtitleOutput.gameObject.SetActive(true);
                subtitleOutput.SetTextByLocaHash(subtitleHash);
            }
        }

        /// <summary>
        /// Change the header icon via name, e.g. "construction".
        /// </summary>
        public void SetIconByName(string icon) => SetIcon(UIData.UIIcons.GetIconSprite(icon), null);
    }
}
