// Stand-in for the game's render pipeline: the pipeline asset and its settings (nothing is drawn).
// The settings keep what the game writes into them.
using System;
using UnityEngine;

namespace Renderer
{
    /// <summary>
    /// The render pipeline's settings asset.
    /// </summary>
    public class CustomRenderPipelineAsset : ScriptableObject
    {
        public RPData data = new RPData();

        [Serializable]
        public class RPData
        {
            public ShadowSettings shadows = new ShadowSettings();

            [Serializable]
            public class ShadowSettings
            {
                /// <summary>
                /// Edge length of a shadow atlas in texels.
                /// </summary>
                public enum TextureSize
                {
                    _256 = 256,
                    _1024 = 1024,
                    _2048 = 2048,
                    _4096 = 4096
                }

                public Directional directional = new Directional();

                [Serializable]
                public class Directional
                {
                    public TextureSize atlasResolution;
                }
            }
        }
    }
}
