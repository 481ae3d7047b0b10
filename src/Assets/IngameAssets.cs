using Data;
using SharedData.Data.RuinSets;

namespace Assets
{
    /// <summary>
    /// An entry of the IngameResources package.
    /// </summary>
    public class IngameResourceAsset
    {
        public IngameResource resource;
    }

    /// <summary>
    /// An entry of the IngameProfessions package.
    /// </summary>
    public class IngameProfessionAsset
    {
        public IngameProfession profession;
    }

    /// <summary>
    /// An entry of the IngameTraders package; the package ID is the key the trader is looked up by.
    /// </summary>
    public class IngameTraderAsset
    {
        public int id;
        public IngameTrader trader;
    }

    /// <summary>
    /// An entry of the IngameCharacters package.
    /// </summary>
    public class IngameCharacterAsset
    {
        public int id;
        public IngameCharacter character;
    }

    /// <summary>
    /// An entry of the IngameEventContainers package.
    /// </summary>
    public class IngameEventContainerAsset
    {
        public int id;
        public IngameEventContainer ingameEventContainer;
    }

    /// <summary>
    /// One ruin set file (.rst).
    /// </summary>
    public class IngameRuinSetAsset
    {
        public int id;
        public IngameRuinSet ruinSet;

        public static IngameRuinSetAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<IngameRuinSetAsset>(bytes);
        }
    }

    /// <summary>
    /// One technology file (.tec). The technology names its concrete kind (building, seed, entity)
    /// in "$type".
    /// </summary>
    public class TechnologyAsset
    {
        public Data.Technology.TechnologyBase technology;

        public static TechnologyAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<TechnologyAsset>(bytes);
        }
    }

    /// <summary>
    /// One session options preset file (.sopt).
    /// </summary>
    public class SessionOptionsPresetAsset
    {
        public SessionOptionsPreset sessionOptionPreset;

        public static SessionOptionsPresetAsset FromBytes(byte[] bytes)
        {
            return AssetJson.FromBytes<SessionOptionsPresetAsset>(bytes);
        }
    }
}
