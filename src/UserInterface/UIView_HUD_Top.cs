/*
 * Opens the resource bar view while the current zone is occupied by the player and closes it
 * otherwise, checking again on every zone change and zone metadata change.
 */
namespace UserInterface
{
    public class UIView_HUD_Top : UIViewZone
    {
        public override string ViewType => "UpperHUD";
        
        protected override void OnZoneChanged(int newZoneID)
        {
            OnZoneUpdated();
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            OnZoneUpdated();
        }

        private void OnZoneUpdated()
        {
            if (zoneService.GetZoneMetaData(currentZoneID).IsZoneOccupiedByPlayer())
            {
                uiService.OpenView(CanvasType.Ingame, "HUD_ResourceBar");
            }
            else
            {
                uiService.CloseView(CanvasType.Ingame, "HUD_ResourceBar");
            }
        }
    }
}
