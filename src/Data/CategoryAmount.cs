namespace Data
{
    /// <summary>
    /// A capacity for one resource category, e.g. the storage a building adds.
    /// </summary>
    public struct CategoryAmount
    {
        public int categoryID;
        public int amount;
    }
}
