/*
 * Defines how the in-game views relate to each other, using four string-keyed tables that are
 * handed to the UIRootEZ2 base through property overrides, together with the VIEWS_INGAME name
 * constants the tables use. The open, close and toggle tables map a view name to a list of other
 * view names, and the escape table maps a view name to a single name. Initialization closes every
 * view, and a coroutine can later open the HUD at the end of a frame. The tables are instance
 * fields built at construction, so changes to them affect only this root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public class UIIngameRoot : UIRootEZ2
    {
        /// <summary>
        /// Open table. Many listed names are themselves keys, which forms chains such as HUD →
        /// LowerHUD → Minimap → AnalyticsToolbar and Events, or TradeRouteEditor → TradeRouteWindow
        /// → Hub and LargeMap. The "HUD" literal key is the same string as VIEWS_INGAME.HUD.
        /// Indexer-style initializers assign, so a repeated key would silently replace the earlier
        /// list instead of throwing.
        /// </summary>
        private Dictionary<string, List<string>> openDefinition = new Dictionary<string, List<string>>
        {
            ["HUD"] = new List<string> { VIEWS_INGAME.UpperHUD, VIEWS_INGAME.LowerHUD},
            [VIEWS_INGAME.UpperHUD] = new List<string> { VIEWS_INGAME.Timeline, VIEWS_INGAME.ZoneNotifications, VIEWS_INGAME.NotificationHighlight, VIEWS_INGAME.PauseInfo },
            [VIEWS_INGAME.HUD_ResourceBar] = new List<string> { VIEWS_INGAME.ZonePanel },
            [VIEWS_INGAME.LowerHUD] = new List<string> { VIEWS_INGAME.GlobalInfo, VIEWS_INGAME.Minimap, VIEWS_INGAME.MainButtons },
            [VIEWS_INGAME.Minimap] = new List<string> { VIEWS_INGAME.AnalyticsToolbar, VIEWS_INGAME.Events },
            [VIEWS_INGAME.ActionMenu_Buildings] = new List<string> { VIEWS_INGAME.ActionMenu },
            [VIEWS_INGAME.ActionMenu_Vehicles] = new List<string> { VIEWS_INGAME.ActionMenu },
            [VIEWS_INGAME.ActionMenu_Roads] = new List<string> { VIEWS_INGAME.ActionMenu },
            [VIEWS_INGAME.TradeRouteWindow] = new List<string> { VIEWS_INGAME.Hub, VIEWS_INGAME.LargeMap },
            [VIEWS_INGAME.TradeRouteOverview] = new List<string> { VIEWS_INGAME.TradeRouteWindow },
            [VIEWS_INGAME.TradeRouteEditor] = new List<string> { VIEWS_INGAME.TradeRouteWindow },
            [VIEWS_INGAME.Research] = new List<string> { VIEWS_INGAME.Hub },
            [VIEWS_INGAME.ZoneOverview] = new List<string> { VIEWS_INGAME.Hub, VIEWS_INGAME.LargeMap },
            [VIEWS_INGAME.POIOverview] = new List<string> { VIEWS_INGAME.Hub, VIEWS_INGAME.LargeMap },
            [VIEWS_INGAME.EventsOverview] = new List<string> { VIEWS_INGAME.Hub },
            [VIEWS_INGAME.Statistics] = new List<string> { VIEWS_INGAME.Hub },
            [VIEWS_INGAME.OccupyZone] = new List<string> { VIEWS_INGAME.Minimap }
        };

        /// <summary>
        /// Close table. The Hub entry lists exactly the six panels whose open entries list Hub.
        /// TradeRouteWindow, ZoneOverview and POIOverview close LargeMap, and they are the same
        /// views whose open entries list LargeMap. Keep these pairs in step when adding a panel.
        /// OccupyZone → Inspector and Instructions → Toolbar exist only in this table.
        /// </summary>
        private Dictionary<string, List<string>> closeDefinition = new Dictionary<string, List<string>>
        {
            [VIEWS_INGAME.OccupyZone] = new List<string>() { VIEWS_INGAME.Inspector },
            ["HUD"] = new List<string> { VIEWS_INGAME.UpperHUD, VIEWS_INGAME.LowerHUD},
            [VIEWS_INGAME.UpperHUD] = new List<string> {
                VIEWS_INGAME.ZoneNotifications,
                VIEWS_INGAME.Timeline,
                VIEWS_INGAME.NotificationHighlight,
                VIEWS_INGAME.PauseInfo
            },
            [VIEWS_INGAME.HUD_ResourceBar] = new List<string> { VIEWS_INGAME.ZonePanel },
            [VIEWS_INGAME.LowerHUD] = new List<string> { VIEWS_INGAME.GlobalInfo, VIEWS_INGAME.Minimap, VIEWS_INGAME.MainButtons },
            [VIEWS_INGAME.Minimap] = new List<string> { VIEWS_INGAME.AnalyticsToolbar, VIEWS_INGAME.Events },
            [VIEWS_INGAME.Hub] = new List<string>
            {
                VIEWS_INGAME.TradeRouteWindow,
                VIEWS_INGAME.ZoneOverview,
                VIEWS_INGAME.POIOverview,
                VIEWS_INGAME.Research,
                VIEWS_INGAME.EventsOverview,
                VIEWS_INGAME.Statistics
            },
            [VIEWS_INGAME.Instructions] = new List<string> { VIEWS_INGAME.Toolbar },
            [VIEWS_INGAME.TradeRouteWindow] = new List<string> { VIEWS_INGAME.LargeMap },
            [VIEWS_INGAME.ZoneOverview] = new List<string> { VIEWS_INGAME.LargeMap },
            [VIEWS_INGAME.POIOverview] = new List<string> { VIEWS_INGAME.LargeMap }
        };

        /// <summary>
        /// Toggle table. The three ActionMenu_ views each list the other two, TradeRouteEditor and
        /// TradeRouteOverview list each other, and the six hub panels each list the other five. A
        /// view added to one of these groups therefore has to be added to every member's list as
        /// well as getting its own entry.
        /// </summary>
        private Dictionary<string, List<string>> toggleDefinition = new Dictionary<string, List<string>>
        {
            [VIEWS_INGAME.HUD] = new List<string>{ VIEWS_INGAME.OccupyZone, VIEWS_INGAME.Hub },
            [VIEWS_INGAME.TradeWindow] = new List<string>{ VIEWS_INGAME.HUD, VIEWS_INGAME.Hub },
            [VIEWS_INGAME.OccupyZone] = new List<string>{ VIEWS_INGAME.HUD, VIEWS_INGAME.Hub },
            [VIEWS_INGAME.Hub] = new List<string>{ VIEWS_INGAME.HUD, VIEWS_INGAME.Inspector },
            [VIEWS_INGAME.ActionMenu_Buildings] = new List<string>{ VIEWS_INGAME.ActionMenu_Vehicles, VIEWS_INGAME.ActionMenu_Roads },
            [VIEWS_INGAME.ActionMenu_Vehicles] = new List<string>{ VIEWS_INGAME.ActionMenu_Buildings, VIEWS_INGAME.ActionMenu_Roads },
            [VIEWS_INGAME.ActionMenu_Roads] = new List<string>{ VIEWS_INGAME.ActionMenu_Buildings, VIEWS_INGAME.ActionMenu_Vehicles },
            [VIEWS_INGAME.TradeRouteEditor] = new List<string>{ VIEWS_INGAME.TradeRouteOverview },
            [VIEWS_INGAME.TradeRouteOverview] = new List<string>{ VIEWS_INGAME.TradeRouteEditor },
            [VIEWS_INGAME.TradeRouteWindow] = new List<string>{ VIEWS_INGAME.Research, VIEWS_INGAME.ZoneOverview,VIEWS_INGAME.EventsOverview, VIEWS_INGAME.POIOverview, VIEWS_INGAME.Statistics},
            [VIEWS_INGAME.ZoneOverview] = new List<string>{ VIEWS_INGAME.TradeRouteWindow, VIEWS_INGAME.Research, VIEWS_INGAME.EventsOverview, VIEWS_INGAME.POIOverview, VIEWS_INGAME.Statistics},
            [VIEWS_INGAME.Research] = new List<string>{ VIEWS_INGAME.TradeRouteWindow, VIEWS_INGAME.ZoneOverview,VIEWS_INGAME.EventsOverview, VIEWS_INGAME.POIOverview, VIEWS_INGAME.Statistics},
            [VIEWS_INGAME.EventsOverview] = new List<string>{ VIEWS_INGAME.TradeRouteWindow, VIEWS_INGAME.ZoneOverview, VIEWS_INGAME.Research, VIEWS_INGAME.POIOverview, VIEWS_INGAME.Statistics},
            [VIEWS_INGAME.POIOverview] = new List<string>{ VIEWS_INGAME.TradeRouteWindow, VIEWS_INGAME.ZoneOverview, VIEWS_INGAME.Research, VIEWS_INGAME.EventsOverview, VIEWS_INGAME.Statistics},
            [VIEWS_INGAME.Statistics] = new List<string>{ VIEWS_INGAME.TradeRouteWindow, VIEWS_INGAME.ZoneOverview, VIEWS_INGAME.Research, VIEWS_INGAME.EventsOverview, VIEWS_INGAME.POIOverview},
        };

        /// <summary>
        /// Escape table, mapping a view to one target name. TradeRouteEditor maps to
        /// TradeRouteOverview, and OccupyZone and TradeWindow map to HUD; the remaining three keys
        /// map to string.Empty.
        /// </summary>
        private Dictionary<string, string> escapeDefinition = new Dictionary<string, string>
        {
            [VIEWS_INGAME.TradeRouteEditor] = VIEWS_INGAME.TradeRouteOverview,
            [VIEWS_INGAME.OccupyZone] = VIEWS_INGAME.HUD,
            [VIEWS_INGAME.TradeWindow] = VIEWS_INGAME.HUD,
            [VIEWS_INGAME.TransferResources] = string.Empty,
            [VIEWS_INGAME.ActionMenu] = string.Empty,
            [VIEWS_INGAME.Professions] = string.Empty
        };

        /// <summary>
        /// Each override returns the same dictionary instance every time, so any change made to it
        /// through these properties persists for the lifetime of this root.
        /// </summary>
        protected override Dictionary<string, List<string>> OpenDefinition => openDefinition;
        protected override Dictionary<string, List<string>> CloseDefinition => closeDefinition;
        protected override Dictionary<string, List<string>> ToggleDefinition => toggleDefinition;
        protected override Dictionary<string, string> EscapeDefinition => escapeDefinition;

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            // Runs after base.AfterInitialize, so the root leaves initialization with all views
            // closed.
            CloseAllViews();
        }



        /// <summary>
        /// Must be started with StartCoroutine; calling it directly only creates the iterator and
        /// runs nothing. It waits until the end of the current frame, then opens HUD with a null
        /// second argument.
        /// </summary>
        IEnumerator EndOfFrameShowHUD()
        {
            yield return new WaitForEndOfFrame();

            OpenView(VIEWS_INGAME.HUD, null);
        }
    }

    /// <summary>
    /// View-name constants whose values match their names; these strings are the keys and list
    /// entries of the tables above. Being const, they are compiled into any assembly that
    /// references them.
    /// </summary>
    public class VIEWS_INGAME
    {
        public const string HUD = "HUD";
        public const string UpperHUD = "UpperHUD";
        public const string LowerHUD = "LowerHUD";

        public const string DebugView = "DebugView";
        public const string Inspector = "Inspector";

        public const string GlobalInfo = "GlobalInfo";
        public const string ZoneNotifications = "ZoneNotifications";
        public const string NotificationHighlight = "NotificationHighlight";
        public const string HUD_ResourceBar = "HUD_ResourceBar";
        public const string Timeline = "Timeline";
        public const string ZonePanel = "ZonePanel";
        public const string PauseInfo = "PauseInfo";
        public const string PauseMenu = "PauseMenu";

        public const string MainButtons = "MainButtons";

        public const string ActionMenu = "ActionMenu";
        public const string ActionMenu_Buildings = "ActionMenu_Buildings";
        public const string ActionMenu_Roads = "ActionMenu_Roads";
        public const string ActionMenu_Vehicles = "ActionMenu_Vehicles";
        public const string Professions = "Professions";

        public const string ZoneOverview = "ZoneOverview";
        public const string POIOverview = "POIOverview";
        public const string TradeRouteWindow = "TradeRouteWindow";
        public const string TradeRouteOverview = "TradeRouteOverview";
        public const string TradeRouteEditor = "TradeRouteEditor";
        public const string Research = "Research";
        public const string EventsOverview = "EventsOverview";
        public const string Statistics = "Statistics";
        public const string TransferResources = "TransferResources";
        public const string TradeWindow = "TradeWindow";
        public const string OccupyZone = "OccupyZone";
        public const string DynamicWindow = "DynamicWindow";

        public const string PointerContext = "PointerContext";

        public const string Events = "Events";

        /// <summary>
        /// Target of the open entries for all six hub panels, and the key whose close list contains
        /// them.
        /// </summary>
        public const string Hub = "Hub";
        public const string Minimap = "Minimap";
        public const string Instructions = "Instructions";
        public const string Toolbar = "Toolbar";
        public const string AnalyticsToolbar = "AnalyticsToolbar";
        public const string LargeMap = "LargeMap";

        public const string OverlayFlyUp = "OverlayFlyUp";
    }
}
