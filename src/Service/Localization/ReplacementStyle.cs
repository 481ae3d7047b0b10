/*
 * Pairs a text style with a color that defaults to transparent Color.clear.
 */
using UnityEngine;

namespace Service.Localization
{
    public class ReplacementStyle
    {
        public enum TextStyle
        {
            Default,
            Italic,
            Bold
        }

        public TextStyle textStyle;

        public Color color = Color.clear;
    }
}
