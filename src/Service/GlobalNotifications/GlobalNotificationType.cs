namespace Service.GlobalNotifications
{
    /// <summary>
    /// The global notification types: the keys of the active notifications. The first ones mirror
    /// the zone notification types they are raised for; InterzoneVehicle (7) holds vehicle
    /// entities instead of zone ids.
    /// </summary>
    public enum GlobalNotificationType
    {
        None = 0,
        Warehouse = 1,
        Export = 2,
        Restriction = 3,
        SpecialContractFulfillmentProgress = 4,
        TutorialObjective = 5,
        Expedition = 6,
        InterzoneVehicle = 7,
    }
}
