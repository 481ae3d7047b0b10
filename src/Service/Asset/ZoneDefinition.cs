/*
 * Holds the Unity textures and metadata of one zone, built by FromAsset from a ZoneAsset's ToUnity
 * result, with the asset's id and string ID copied over. DisposeTextures, which Dispose calls,
 * destroys the heightmap and the texture array entries and then clears both fields.
 */
using Assets;

using UnityEngine;

namespace Service.Asset
{
    public class ZoneDefinition : System.IDisposable
    {
        public int ID { get; private set; }
        public string DEBUGONLY_STRINGID { get; private set; }

        [Tooltip("Heightmap of the zone")]
        public Texture2D heightmap;
        [Tooltip("Zone Texturedata arrayrnrn[0]:rnRG = NormalsrnB = Ambient OcclusionrnA = n/arnrn[1]:rnR = Plateau MaskrnG = WetnessrnB = LakesrnA = Roughness [2]:R: Scrap, G: Trees, B: Soil-Type")]
        public Texture2D[] textureData;
        [Tooltip("Metadata of the zone")]
        public ZoneAsset.MetaData metaData;

        public static ZoneDefinition FromAsset(ZoneAsset zoneAsset)
        {
            ZoneDefinition r = new ZoneDefinition();

            ZoneAsset.UnityResult u = zoneAsset.ToUnity();

            r.heightmap = u.height;
            // The three data textures go into a fixed three-slot array in the order data0, data1,
            // data2.
            r.textureData = new Texture2D[3];
            r.textureData[0] = u.data0;
            r.textureData[1] = u.data1;
            r.textureData[2] = u.data2;
            r.DEBUGONLY_STRINGID = zoneAsset.stringID;
            r.ID = zoneAsset.id;
            r.metaData = u.metaData;

            return r;
        }

        public void DisposeTextures()
        {
            Object.Destroy(heightmap);
            // A null textureData, as left by an earlier call, is treated as empty, and null
            // entries are skipped.
            foreach (Texture2D td in textureData ?? new Texture2D[0])
            {
                if (td != null)
                    Object.Destroy(td);
            }

            heightmap = null;
            textureData = null;

        }

        public void Dispose()
        {
            DisposeTextures();
        }
    }
}
