/*
 * Holds the unit inspector's injected services, an isClosing flag and two enums that choose what
 * its action button and transfer button do.
 */
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_Inspector_Unit
    {
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.POI.IPOIService poiService;
        [InjectService] private Service.UIHighlighting.IUIHighlightingService uiHighlightingService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.InventoryTransfer.IInventoryTransferService inventoryTransferService;
        [InjectService] private Service.Trade.ITradeService tradeService;
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;
        [InjectService] private Service.Unit.IUnitService unitService;
        [InjectService] private Service.ZoneOccupation.IZoneOccupationService zoneOccupationService;

        private bool isClosing;

        /// <summary>What the action button of the unit inspector does.</summary>
        private enum ActionButtonType
        {
            /// <summary>
            /// None is 0, the enum default, so an ActionButtonType that is never assigned reads as
            /// None.
            /// </summary>
            None,
            OccupyZone,
            StartExpedition,
            StartBridgeExpedition,
            LootRuin,
            Trade,
        }

        /// <summary>Where the transfer button of the unit inspector sends the unit's inventory.</summary>
        private enum TransferButtonType
        {
            /// <summary>
            /// None is 0 here as well; NotInteractable is a separate value, so code can tell it
            /// apart from None.
            /// </summary>
            None,
            NotInteractable,
            ToZone,
            ToVehicle,
            ToPOI,
            FromRuin,
        }
    }
}
