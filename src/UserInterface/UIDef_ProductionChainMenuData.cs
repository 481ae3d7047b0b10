namespace UserInterface
{
    /// <summary>
    /// Data of the production chain menu of a building.
    /// </summary>
    public class UIDef_ProductionChainMenuData
    {
        /// <summary>
        /// The entity definition ID of the building.
        /// </summary>
        public int buildingID;
    }
}
