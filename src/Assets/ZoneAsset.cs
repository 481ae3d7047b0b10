using SharedData.Data.RuinSets;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// One zone or terrain stamp file (.zone): the height map, the three data textures and the
    /// zone's metadata. Positions in the metadata are zone UV coordinates (0..1); the zone turns
    /// them into world coordinates once it is placed.
    /// </summary>
    public class ZoneAsset
    {
        public int id;
        public string stringID;
        public TextureData height;
        public TextureData data0;
        public TextureData data1;
        public TextureData data2;
        public MetaData metaData;

        public struct UnityResult
        {
            public Texture2D height;
            public Texture2D data0;
            public Texture2D data1;
            public Texture2D data2;
            public MetaData metaData;
        }

        public class MetaData
        {
            /// <summary>
            /// The outline of the playable area.
            /// </summary>
            public Vector2[] zoneOutline;

            /// <summary>
            /// One closed outline per lake, scrap field and forest.
            /// </summary>
            public Vector2[][] waterOutlines;
            public Vector2[][] scrapOutlines;
            public Vector2[][] treeOutlines;

            public float waterAmount;
            public float scrapAmount;
            public float treeAmount;

            public SoilArea[] soilAreas;
            public ResourceSlot[] resourceSlots;
            public RuinSetPlacement[] ruinSets;
            public IngameRuinSet.RoadAnchor[] roadAnchors;

            public struct SoilArea
            {
                public Vector2[] area;
                public Vector2 position;
                public float amount;
            }

            /// <summary>
            /// A place where a resource deposit can be put; resourceID is -1 while no resource is
            /// assigned.
            /// </summary>
            public struct ResourceSlot
            {
                public ResourceSlotType slotType;
                public Vector2 position;
                public int resourceID;

                /// <summary>
                /// Values run 0..n-1; resources name the slot type they spawn in.
                /// </summary>
                public enum ResourceSlotType
                {
                    Default = 0,
                }
            }

            /// <summary>
            /// A place reserved for a ruin set of the given size.
            /// </summary>
            public struct RuinSetPlacement
            {
                public Vector2 position;
                public IngameRuinSet.RuinSetSize size;
            }
        }

        public static ZoneAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<ZoneAsset>(bytes);
        }

        /// <summary>
        /// Creates new Unity textures; the caller owns and destroys them.
        /// </summary>
        public UnityResult ToUnity()
        {
            return new UnityResult
            {
                height = height.ToUnity(),
                data0 = data0.ToUnity(),
                data1 = data1.ToUnity(),
                data2 = data2.ToUnity(),
                metaData = metaData,
            };
        }
    }
}
