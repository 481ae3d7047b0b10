namespace UserInterface
{
    /// <summary>
    /// Data of one production chain: the resource it ends in and the building and recipe that
    /// make it.
    /// </summary>
    public class UIDef_ProductionChainData
    {
        public int outputResourceID;
        public int buildingID;
        public int recipeID;
    }
}
