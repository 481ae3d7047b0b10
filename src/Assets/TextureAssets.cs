using System;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// One texture as stored in a content file: its size and format and the raw pixel data of all
    /// its mip levels, in the layout Texture2D.LoadRawTextureData expects (base64 in the JSON).
    /// </summary>
    public class TextureData
    {
        public int width;
        public int height;
        public TextureFormat format;
        public bool useMipMaps;
        public bool isLinear;
        public byte[] data;

        /// <summary>
        /// Creates a new Unity texture from the data; the caller owns and destroys it.
        /// </summary>
        public Texture2D ToUnity()
        {
            Texture2D texture = new Texture2D(width, height, format, useMipMaps, isLinear);
            if (data != null && data.Length > 0)
            {
                texture.LoadRawTextureData(data);
                texture.Apply(false, false);
            }

            return texture;
        }
    }

    /// <summary>
    /// A generic texture (.tex under Textures/Generic): three layers that go into the three
    /// generic texture arrays at slice id.
    /// </summary>
    public class GenericTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;
        public TextureData tex1;
        public TextureData tex2;

        public struct UnityResult
        {
            public Texture2D tex0;
            public Texture2D tex1;
            public Texture2D tex2;
        }

        public static GenericTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<GenericTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity(), tex1 = tex1.ToUnity(), tex2 = tex2.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = tex1 = tex2 = null;
        }
    }

    /// <summary>
    /// A texture with alpha (.tex under Textures/GenericAlpha), one layer at slice id.
    /// </summary>
    public class GenericAlphaTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;

        public struct UnityResult
        {
            public Texture2D tex0;
        }

        public static GenericAlphaTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<GenericAlphaTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = null;
        }
    }

    /// <summary>
    /// An effect texture (.tex under Textures/Effects), one layer at slice id.
    /// </summary>
    public class EffectTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;

        public struct UnityResult
        {
            public Texture2D tex0;
        }

        public static EffectTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<EffectTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = null;
        }
    }

    /// <summary>
    /// A terrain texture (.tex under Textures/Terrain): two layers at slice id.
    /// </summary>
    public class TerrainTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;
        public TextureData tex1;

        public struct UnityResult
        {
            public Texture2D tex0;
            public Texture2D tex1;
        }

        public static TerrainTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<TerrainTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity(), tex1 = tex1.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = tex1 = null;
        }
    }

    /// <summary>
    /// A vegetation leaves texture (.tex under Textures/VegetationLeaves): two layers at slice id.
    /// </summary>
    public class LeavesTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;
        public TextureData tex1;

        public struct UnityResult
        {
            public Texture2D tex0;
            public Texture2D tex1;
        }

        public static LeavesTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<LeavesTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity(), tex1 = tex1.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = tex1 = null;
        }
    }

    /// <summary>
    /// An opaque vegetation texture (.tex under Textures/VegetationOpaque): two layers at slice id.
    /// </summary>
    public class OpaqueVegetationTextureAsset : IDisposable
    {
        public int id;
        public TextureData tex0;
        public TextureData tex1;

        public struct UnityResult
        {
            public Texture2D tex0;
            public Texture2D tex1;
        }

        public static OpaqueVegetationTextureAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<OpaqueVegetationTextureAsset>(bytes);
        }

        public UnityResult ToUnity()
        {
            return new UnityResult { tex0 = tex0.ToUnity(), tex1 = tex1.ToUnity() };
        }

        public void Dispose()
        {
            tex0 = tex1 = null;
        }
    }

    /// <summary>
    /// A sprite (.spr under Textures/Sprites, ZoneIcons or UITextures). The part of stringID
    /// before the first underscore names the atlas it is packed into.
    /// </summary>
    public class SpriteAsset : IDisposable
    {
        public int id;
        public string stringID;
        public Vector2 pivot;
        public TextureData texture;

        public static SpriteAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<SpriteAsset>(bytes);
        }

        public void Dispose()
        {
            texture = null;
        }
    }
}
