using System;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// One particle effect file (.eff): the shader parameters of the effect and the slices of the
    /// effect texture array it draws with.
    /// </summary>
    public class EffectAsset : IDisposable
    {
        public int id;
        public EffectData data;

        public class EffectData
        {
            /// <summary>
            /// Parameters handed to the effect shader, one vector per parameter slot.
            /// </summary>
            public Vector4[] shaderData;

            /// <summary>
            /// Slices of the effect texture array (AssetService.EffectTextures) the effect uses.
            /// </summary>
            public int[] textures;
        }

        public static EffectAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<EffectAsset>(bytes);
        }

        /// <summary>
        /// Only the asset lets go of the data; the EffectData stays valid for whoever took it.
        /// </summary>
        public void Dispose()
        {
            data = null;
        }
    }
}
