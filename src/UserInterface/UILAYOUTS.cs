/*
 * Names the layouts that UI definitions pass to content-building calls, as string constants so
 * callers share one spelling. UILAYOUTS holds the general layout names. UILAYOUTS_MAINMENU holds
 * the main-menu names, each with the "MainMenu/" prefix that the main-menu pages also use in their
 * literal layout and element paths.
 */
namespace UserInterface
{
    /// <summary>
    /// The general layout names have no folder prefix. For example, Row equals the "row" literal
    /// that the default menu passes to AddContent for its loot-toggle row.
    /// </summary>
    public class UILAYOUTS
    {
        public const string CategoryContainer = "category_container";
        public const string Content = "content";
        /// <summary>
        /// This value matches the "content_footer" literal that the load details page opens around
        /// its scroll view and button row.
        /// </summary>
        public const string ContentFooter = "content_footer";
        public const string ContentFooterHorizontal = "content_footer_horizontal";
        public const string ContentHorizontal = "content_horizontal";
        public const string ContentStandalone = "content_standalone";
        public const string Footer = "footer";
        public const string FooterAttached = "footer_attached";
        public const string Grid = "grid";
        public const string Header = "header";
        public const string HeaderFullscreenWindow = "header_fullscreenWindow";
        public const string HeaderInspector = "header_inspector";
        public const string HeaderInspectorBase = "header_inspector_base";
        public const string HeaderTooltip = "header_tooltip";
        public const string HeaderView = "header_view";
        public const string HeaderWindow = "header_window";
        public const string HeaderZonePanel = "header_zonePanel";
        public const string HorizontalLayout = "horizontalLayout";
        public const string Row = "row";
        public const string ToggleGroup = "toggleGroup";
        public const string ToggleGroupHorizontal = "toggleGroup_horizontal";
        public const string VerticalLayout = "verticalLayout";
    }

    /// <summary>
    /// Main-menu layouts, all under the "MainMenu/mm_" prefix.
    /// </summary>
    public class UILAYOUTS_MAINMENU
    {
        public const string ButtonRow = "MainMenu/mm_buttonRow";
        public const string Content = "MainMenu/mm_content";
        public const string ContentSimple = "MainMenu/mm_contentSimple";
        public const string ContentSimpleWrapper = "MainMenu/mm_contentSimpleWrapper";
        public const string Header = "MainMenu/mm_header";
        public const string HeaderAdvanced = "MainMenu/mm_header_advanced";
        public const string HeaderImage = "MainMenu/mm_header_image";
        public const string HeaderNoClose = "MainMenu/mm_header_noClose";
        public const string HeaderSleek = "MainMenu/mm_header_sleek";
        public const string HeaderSleekVar = "MainMenu/mm_header_sleekVar";
        public const string HorizontalLayoutSession = "MainMenu/mm_horizontalLayout_session";
        public const string Row = "MainMenu/mm_row";
        /// <summary>
        /// This value matches the literal row the load details page opens for its load and remove
        /// buttons.
        /// </summary>
        public const string RowNoMinHeight = "MainMenu/mm_rowNoMinHeight";
        public const string RowStretched = "MainMenu/mm_rowStretched";
        public const string SessionMode = "MainMenu/mm_sessionMode";
        public const string ToggleGroup = "MainMenu/mm_toggleGroup";
        public const string VerticalLayoutPadding = "MainMenu/mm_verticalLayout_padding";
        public const string VerticalLayoutSession = "MainMenu/mm_verticalLayout_session";
        public const string VerticalPusher = "MainMenu/mm_verticalPusher";
    }
}
