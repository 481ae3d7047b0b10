using static Service.ZoneNotifications.IZoneNotificationsService;

namespace UserInterface
{
    /// <summary>
    /// The zone notifications whose output steps through the entities behind them when clicked;
    /// the values are the notification type ids of the zone notification service.
    /// </summary>
    public enum GameNotificationType
    {
        CorpsesAvailable = ZoneNotificationTypes.TYPE_CORPSES,
        NeedWorker = ZoneNotificationTypes.TYPE_EMPTYWORKAREAS,
        BuildingNeedsMaterials = ZoneNotificationTypes.TYPE_NOBUILDERS,
    }
}
