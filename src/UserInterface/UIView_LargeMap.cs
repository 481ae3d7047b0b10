/*
 * Passes minimap ping changes broadcast to the large map view on to the minimap's current
 * definition, adding pings first and then removing them.
 */
using UnityEngine;

namespace UserInterface
{
    public class UIView_LargeMap : UIView
    {
        [SerializeField] private UIMinimap minimap;
        
        public override string ViewType => "LargeMap";

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);

            // Broadcasts that arrive before the minimap has a definition are dropped, not queued.
            if (minimap.CurrentDefinition == null)
            {
                return;
            }
            
            // Either list may be null. Adds run before removes, so a position that appears in both
            // lists is passed to RemovePingAtPosition last.
            if (data is MinimapPingData pingData)
            {
                if (pingData.addPings != null)
                {
                    for (int i = 0, c = pingData.addPings.Count; i < c; i++)
                    {
                        var pingLocation = pingData.addPings[i];
                        minimap.CurrentDefinition.AddPingAtPosition(pingLocation);
                    }
                }

                if (pingData.removePings != null)
                {
                    for (int i = 0, c = pingData.removePings.Count; i < c; i++)
                    {
                        var pingLocation = pingData.removePings[i];
                        minimap.CurrentDefinition.RemovePingAtPosition(pingLocation);
                    }
                }
            }
        }
    }
}
