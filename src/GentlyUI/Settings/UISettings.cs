using System;
using System.Collections.Generic;
using GentlyUI.Animation;
using GentlyUI.ModularUI;
using UnityEngine;

namespace GentlyUI.Settings
{
    /// <summary>
    /// The named style values of the UI: colors, gradients, paddings, the default button element
    /// and the container animation used for each screen anchor.
    /// </summary>
    public class UISettings : ScriptableObject
    {
        [Serializable]
        public class NamedColor
        {
            public string name;
            public Color color = Color.white;
        }

        [Serializable]
        public class NamedGradient
        {
            public string name;
            public Gradient gradient;
        }

        [Serializable]
        public class NamedPadding
        {
            public string name;
            public int value;
        }

        [Serializable]
        public class AnchorAnimationPreset
        {
            public UIContainerSpawner.Anchor anchor;
            public ContainerAnimationPreset preset = new ContainerAnimationPreset();
        }

        [SerializeField] private List<NamedColor> colors = new List<NamedColor>();
        [SerializeField] private List<NamedGradient> gradients = new List<NamedGradient>();
        [SerializeField] private List<NamedPadding> paddings = new List<NamedPadding>();
        [SerializeField] private List<AnchorAnimationPreset> containerAnimationPresets = new List<AnchorAnimationPreset>();
        [SerializeField] private string defaultButton = "button";

        public string DefaultButton => defaultButton;

        /// <summary>
        /// Unknown names log a warning and give magenta, so they stand out on screen.
        /// </summary>
        public Color GetColor(string colorName)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                if (colors[i].name == colorName)
                    return colors[i].color;
            }
            Debug.LogWarning($"UISettings: no color named '{colorName}'.");
            return Color.magenta;
        }

        /// <summary>
        /// Unknown names log a warning and give a white gradient.
        /// </summary>
        public Gradient GetGradient(string gradientName)
        {
            for (int i = 0; i < gradients.Count; i++)
            {
                if (gradients[i].name == gradientName && gradients[i].gradient != null)
                    return gradients[i].gradient;
            }
            Debug.LogWarning($"UISettings: no gradient named '{gradientName}'.");
            return new Gradient();
        }

        /// <summary>
        /// Unknown names log a warning and give 0.
        /// </summary>
        public int GetPadding(string paddingName)
        {
            for (int i = 0; i < paddings.Count; i++)
            {
                if (paddings[i].name == paddingName)
                    return paddings[i].value;
            }
            Debug.LogWarning($"UISettings: no padding named '{paddingName}'.");
            return 0;
        }

        /// <summary>
        /// Without a preset for the anchor, a plain fade is used.
        /// </summary>
        public ContainerAnimationPreset GetContainerAnimationPresetForAnchor(UIContainerSpawner.Anchor anchor)
        {
            for (int i = 0; i < containerAnimationPresets.Count; i++)
            {
                if (containerAnimationPresets[i].anchor == anchor && containerAnimationPresets[i].preset != null)
                    return containerAnimationPresets[i].preset;
            }
            return new ContainerAnimationPreset();
        }
    }
}
