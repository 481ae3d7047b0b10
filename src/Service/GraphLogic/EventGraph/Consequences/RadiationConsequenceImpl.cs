/*
 * Changes radiation in living player zones, either at once or as a timed storm. With
 * applyInstantly set, the consequence's influence value is added directly. Otherwise the zone
 * state is marked radiating for the event's duration and the radiation service receives a
 * per-second storm rate taken from director settings. A sector event repeats this for each alive
 * occupied zone and, in storm mode, scales each zone's rate by its own random factor. A general
 * event only logs a warning.
 */
using Service.EventService.Events;
using Service.Sector;
using Service.Zone;
using Service.Radiation;
using Service.ZoneState;
using UnityEngine;
using Framework;
using Service.Asset;
using Modsettings;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class RadiationConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.RadiationConsequence>
    {
        [Framework.Services.InjectService]
        private IRadiationService radiationService;
        [Framework.Services.InjectService]
        private IZoneService zoneService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;
        [Framework.Services.InjectService]
        private IZoneStateService zoneStateService;
        [Framework.Services.InjectService]
        private IAssetService assetService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            IZoneService.ZoneMetaData zMD = zoneService.GetZoneMetaData(parentEvent.zoneId);
            // Dead zones get no radiation change in either mode.
            if (!zMD.IsAlive())
            {
                return;
            }

            if (data.applyInstantly)
            {
                radiationService.ChangeRadiation(parentEvent.zoneId, data.influenceValue);
            }
            else
            {
                //Settings
                float radiationAmountPerSecond = assetService.GetSettings().directorSettings.radiationEventSettings.radiationStormIncrementRate / 60;
                // The storm lasts the whole event duration starting now. Unlike the weather
                // consequences, it uses no relative start or end.
                zoneStateService.GetZoneStateData(parentEvent.zoneId).SetRadiationActive(true, parentEvent.duration);
                radiationService.SetRadiationStormEffect(parentEvent.zoneId, radiationAmountPerSecond);
            }
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            // Only alive occupied zones are affected, since dead is excluded (true, false).
            var zoneIds = sectorService.GetOccupiedPlayerZonesForSector(parentEvent.sectorId, true, false);

            if (data.applyInstantly)
            {
                for (int i = 0, iLen = zoneIds.Count; i < iLen; i++)
                {
                    radiationService.ChangeRadiation(zoneIds[i], data.influenceValue);
                }
            }
            else
            {
                ModDirectorSettings directorSettings = assetService.GetSettings().directorSettings;
                float radiationAmountPerSecond = assetService.GetSettings().directorSettings.radiationEventSettings.radiationStormIncrementRate / 60;
                for (int i = 0, iLen = zoneIds.Count; i < iLen; i++)
                {
                    // Unity's float Random.Range draws from [1 − r, 1 + r]. For example, r = 0.2
                    // gives a multiplier between 0.8 and 1.2, drawn separately for each zone.
                    float random = Random.Range(1f - directorSettings.radiationEventSettings.zoneRadiationAmountRandomization, 1f + directorSettings.radiationEventSettings.zoneRadiationAmountRandomization);
                    zoneStateService.GetZoneStateData(zoneIds[i]).SetRadiationActive(true, parentEvent.duration);
                    radiationService.SetRadiationStormEffect(zoneIds[i], radiationAmountPerSecond * random);
                }
            }
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to influence happiness in the intermediate area via consequence!");
        }
    }
}
