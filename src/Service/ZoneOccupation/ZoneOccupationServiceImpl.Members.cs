namespace Service.ZoneOccupation
{
    public partial class ZoneOccupationServiceImpl
    {
        /// <summary>
        /// The world of the zone being occupied; the landing stage is created in it.
        /// </summary>
        private global::Components.EZEcsWorld world;

        /// <summary>
        /// The world of the unit that brought the cargo to the zone.
        /// </summary>
        private global::Components.EZInterWorld unitWorld;
    }
}
