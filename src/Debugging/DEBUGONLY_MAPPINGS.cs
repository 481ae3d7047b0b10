using Service.Asset;

namespace Debugging
{
    /// <summary>
    /// A static class that maps IDs to their corresponding static values, including buildings, meshes, professions,
    /// resources, and traders. This class is useful for debugging purposes as it allows for easy retrieval of human-readable
    /// values from their IDs.
    /// </summary>
    public static class DEBUGONLY_MAPPINGS
    {
        /// <summary>
        /// Runs every table's Init in turn. Each one only adds or overwrites entries, so calling
        /// this again leaves the same contents.
        /// </summary>
        public static void Init(IAssetService assetService)
        {
            DEBUGONLY_Meshes.Init(assetService);
            DEBUGONLY_Buildings.Init(assetService);
            DEBUGONLY_Resources.Init(assetService);
            DEBUGONLY_Professions.Init(assetService);
            DEBUGONLY_Traders.Init(assetService);
        }
    }
}
