using System;

namespace Assets
{
    /// <summary>
    /// One entity definition file (.ent): the components an entity of this kind is created with,
    /// each naming its component struct in "$type", and its ECS entity type. The lowest four bits
    /// of the type hold the main kind (1 building, 2 settler, 3 world resource, 5 unit, 7 other),
    /// the high bits the subtype flags.
    /// </summary>
    public class EntityDefinitionAsset : IDisposable
    {
        public int id;
        public string stringID;
        public ulong ecsEntityTypeWithSubtypeTag;
        public object[] components;

        public static EntityDefinitionAsset FromBytes(byte[] bytes)
        {
            EntityDefinitionAsset asset = AssetJson.FromBytes<EntityDefinitionAsset>(bytes);
            if (asset.components == null)
            {
                asset.components = new object[0];
            }

            return asset;
        }

        /// <summary>
        /// Drops the asset's references. The component array itself is handed on to the
        /// EntityDefinition and stays alive there.
        /// </summary>
        public void Dispose()
        {
            components = null;
            stringID = null;
        }
    }
}
