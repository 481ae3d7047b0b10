/*
 * Starts a sandstorm in a zone that lasts until the drought of the zone's sector ends, then marks
 * the sandstorm active in the zone state. For example, year 10.25 with a drought ending at 11.5
 * gives a duration of 1.25 and an end of 11.5. The sector's drought entry must already hold its
 * end time.
 */
using Framework.Services;
using UnityEngine;
using Service.Zone;
using Service.EntityManager;
using Service.ZoneState;
using Components;

namespace Service.GameDirector.Triggers
{
    public class SandstormTrigger : IDirectorZoneTrigger
    {
        [InjectService] private IZoneStateService zoneStateService;
        [InjectService] private ZoneServiceImpl zoneService;

        public void Trigger(ServiceData serviceData, int zoneID)
        {
            IZoneService.ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(zoneID);
            ServiceData.DroughtData droughtData = serviceData.drought[zoneMetaData.SectorId];
            ServiceData.SandstormData sandstormData = serviceData.sandstorm[zoneID];

            sandstormData.duration = droughtData.endTime - serviceData.currentYear;
            sandstormData.startTime = serviceData.currentYear;
            sandstormData.endTime = sandstormData.startTime + sandstormData.duration;

            zoneStateService.GetZoneStateData(zoneID).SetSandstormActive(true);

            Framework.Logger.Log("Triggering sandstorm in zone " + zoneID);
        }
    }
}
