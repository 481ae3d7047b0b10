namespace Systems
{
    /// <summary>
    /// Road types as a road cell stores them (its lowest four bits, see the roads service); the
    /// buildable types and their values come from the roads settings (Modsettings.Roads.RoadType).
    /// </summary>
    public enum RoadType : byte
    {
        /// <summary>
        /// No road; also what the road service reports for a building without a road connection
        /// to the town centre.
        /// </summary>
        NONE = 0,
    }
}
