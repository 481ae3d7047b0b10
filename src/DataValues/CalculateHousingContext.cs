namespace DataValues
{
    /// <summary>
    /// User data of the housing proximity query: the specialization a house must share with the
    /// building, the building itself, and whether the house's own field of influence must reach it.
    /// </summary>
    public class CalculateHousingContext
    {
        public int specialization;
        public int buildingEntity;
        public bool checkRadius;
    }
}
