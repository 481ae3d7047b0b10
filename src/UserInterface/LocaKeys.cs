using Assets;
using GarreTo.Runtime;

namespace UserInterface
{
    /// <summary>
    /// Turns a localization key into its hash, the same way every string ID of the content is
    /// hashed.
    /// </summary>
    public static class LocaHash
    {
        public static int GetLocaHash(string locaKey)
        {
            return locaKey.ToID();
        }
    }

    /// <summary>
    /// The texts shown when placing a building or production cells fails.
    /// </summary>
    public static class LocaText
    {
        public const int Get_Resource_Missing_ID = LocalizationKeys.ui_missingConstructionResources;
        public const int Get_Build_NoResourceSlot_ID = LocalizationKeys.ui_noResourceSlot;
        public const int Get_Build_WrongGroundType_ID = LocalizationKeys.ui_wrongGroundType;
        public const int Get_Build_MaxCellsReached_ID = LocalizationKeys.ui_warnings_maxCellCount;
    }

    /// <summary>
    /// The texts of the trade route info of a vehicle.
    /// </summary>
    public static class LocaConstants
    {
        public const int UI_VehicleWaitingOnTradeRoute = LocalizationKeys.ui_tradeRouteUnitInfo_activeTradeRoute;
        public const int UI_VehiclePausedOnTradeRoute = LocalizationKeys.ui_tradeRouteUnitInfo_pausedTradeRoute;
        public const int UI_TradeRouteBroadcastShort_Pause = LocalizationKeys.ui_tradeRouteUnitInfo_pauseTradeRoute;
        public const int UI_TradeRouteBroadcastShort_Start = LocalizationKeys.ui_tradeRouteUnitInfo_resumeTradeRoute;
    }

    /// <summary>
    /// The texts of the resource bar customization; each is the hash of its key.
    /// </summary>
    public static class _LocaID
    {
        public static readonly int designResourceBarResourcesHeadline = LocaHash.GetLocaHash(nameof(designResourceBarResourcesHeadline));
        public static readonly int designResourceBarTabResources = LocaHash.GetLocaHash(nameof(designResourceBarTabResources));
        public static readonly int designResourceBarTabItems = LocaHash.GetLocaHash(nameof(designResourceBarTabItems));
    }

    /// <summary>
    /// Localization keys: the goal text as a hash, the UI texts as keys that are looked up by name
    /// (through the UI data service's GetLocaHash).
    /// </summary>
    public static class LOCA
    {
        public const int goal_buildingAmount = LocalizationKeys.ui_events_goals_buildingamountgoal;

        public static class UI
        {
            public const string SELECT_NEXT_BUILDING = nameof(SELECT_NEXT_BUILDING);
            public const string SHOW_PRODUCTION_CHAIN = nameof(SHOW_PRODUCTION_CHAIN);
            public const string TOOLTIP_EVENT_ACCEPT = nameof(TOOLTIP_EVENT_ACCEPT);
            public const string TOOLTIP_EVENT_ACKNOWLEDGE = nameof(TOOLTIP_EVENT_ACKNOWLEDGE);
            public const string TOOLTIP_EVENT_DECLINE = nameof(TOOLTIP_EVENT_DECLINE);
            public const string TOOLTIP_EVENT_FOCUS = nameof(TOOLTIP_EVENT_FOCUS);
        }

        public static class UITechnology
        {
            public const string TECH_STARTUNLOCKED = nameof(TECH_STARTUNLOCKED);
            public const string TECH_PHISICSTATEUNKNOWN = nameof(TECH_PHISICSTATEUNKNOWN);
        }
    }

    /// <summary>
    /// The tabs of the save menu, by index.
    /// </summary>
    public enum GameSaveTypes
    {
        NewSave = 0,
        Overwrite = 1,
    }
}
