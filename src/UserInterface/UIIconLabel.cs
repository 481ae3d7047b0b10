/*
 * Small element that pairs an icon with a text label. The icon sprite and tint can be set together
 * or separately, and the text comes either from a localization hash or from a literal string.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface {
    public class UIIconLabel : UIBaseEZ2 {
        [SerializeField]
        private UITextComponent     textOutput;
        [SerializeField]
        private GMImageComponent icon;

        /// <summary>
        /// Leaves the current tint unchanged.
        /// </summary>
        public void SetIcon(Sprite sprite) {
            icon.sprite = sprite;
        }

        public void SetIcon(Sprite sprite, Color color) {
            icon.sprite = sprite;
            icon.color  = color;
        }

        public void SetIconColor(Color color) {
            icon.color = color;
        }

        public void SetTextByLocaHash(int locaHash) {
            textOutput.SetTextByLocaHash(locaHash);
        }

        public void SetTextByString(string text) {
            textOutput.SetText(text);
        }
    }
}
