namespace Service.GameDirector
{
    /// <summary>
    /// Which of a zone's per-state production and consumption figures (the zone state index that
    /// IZoneInventoryService.GetProduction and GetConsumption take) a director estimate reads.
    /// </summary>
    public static class ProductionType
    {
        /// <summary>
        /// The figures under drought, which the drought estimate focuses on once the announcement
        /// is over.
        /// </summary>
        public const int Focused = (int)global::Data.ZoneState.DROUGHT;
    }
}
