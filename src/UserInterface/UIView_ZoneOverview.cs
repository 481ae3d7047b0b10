/*
 * Shows the player's zones as a list next to a zone minimap. Picking a zone on the map focuses its
 * town center and opens the in-game UI. The list is spawned only when the player owns at least one
 * zone; otherwise an info object is shown instead, and close despawns the list.
 */
using UnityEngine.Events;
using GentlyUI.ModularUI;
using Service.IngameUI;
using Service.Zone;
using UnityEngine;

namespace UserInterface
{
    public class UIView_ZoneOverview : UIView
    {
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;
        [Framework.Services.InjectService] private IZoneService zoneService;

        [SerializeField] private UIMinimap map;
        [SerializeField] private GameObject noZonesInfo;

        public override string ViewType => "ZoneOverview";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            if (zoneService.GetAllPlayerZones().Value.Count > 0)
            {
                UIDefinitionSpawner.SpawnDefinition<UIDef_ZoneOverview>(definitionContainer);
                noZonesInfo.SetActive(false);
            }
            else
                noZonesInfo.SetActive(true);

            // The method group is put into an explicit UnityAction<int> so it can be passed as the
            // minimap's selection callback.
            UnityAction<int> action = SelectZone;
            map.SpawnDefinition<UIDef_Minimap_Zones>(action);
        }

        private void SelectZone(int zoneID)
        {
            ingameUIService.FocusTownCenter(zoneID);
            ingameUIService.OpenIngameUI();
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            UIDefinitionSpawner.DespawnDefinition(definitionContainer);
        }
    }
}
