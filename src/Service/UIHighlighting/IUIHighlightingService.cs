using Framework.Services;
using Generator;
using GentlyUI.UIElements;
using Service.EventService.Events;
using UserInterface;

namespace Service.UIHighlighting
{
    /// <summary>
    /// Highlights UI elements for the player: generic highlights by an identifier (a building,
    /// profession or technology ID) and specific highlights by a UI area. Starts and stops are
    /// counted, so a highlight stays on until every requester has stopped it.
    /// </summary>
    [EZService]
    public interface IUIHighlightingService : IService
    {
        /// <summary>
        /// The UI areas a specific highlight can point at. A type can be switched off with the
        /// global event variable "DisableHighlight_" followed by its name.
        /// </summary>
        public enum UIHighlightType
        {
            BuildMenu = 0,
            RoadsMenu = 1,
            Research = 2,
            Professions = 3,
            OccupyZone = 4,
            StartCellProduction = 5,
            TradeRoutes = 6,
        }

        void StartGenericHighlight(int genericHighlightIdentifier);
        void StopGenericHighlight(int genericHighlightIdentifier);
        void RegisterGenericUIHighlight(int highlightIdentifier, GMSelectable interactable);
        void UnregisterGenericUIHighlight(int highlightIdentifier);

        void StartUIHighlight(UIHighlightType highlightingType, object data = null);
        void StopUIHighlight(UIHighlightType highlightingType);
        /// <summary>
        /// The data the first running start of this type was given; null when it is not running.
        /// </summary>
        object GetCustomDataForSpecificHighlight(UIHighlightType highlightingType);
        void RegisterSpecificUIHighlight(UIHighlightSpecific specificHighlight);
        /// <summary>
        /// Gives the interactable a specific highlight of this type and registers it.
        /// </summary>
        void RegisterSpecificUIHighlight(GMSelectable interactable, UIHighlightType highlightType);
        void UnregisterSpecificUIHighlight(GMSelectable interactable);

        /// <summary>
        /// True when the chain of the event allows UI highlighting.
        /// </summary>
        bool IsHighlightingAllowedForEvent(GeneralEvent generalEvent);
    }
}
