/*
 * Sets a zone's sanded period to start now and end 1.42 years after its sandstorm ends, then marks
 * sanded active in the zone state. For example, year 11 with a sandstorm ending at 12 gives a
 * duration of 2.42 and an end of 13.42.
 */
using Framework.Services;
using UnityEngine;
using Service.Zone;
using Service.EntityManager;
using Service.ZoneState;
using Components;

namespace Service.GameDirector.Triggers
{
    public class SandedTrigger : IDirectorZoneTrigger
    {
        [InjectService] private IZoneStateService zoneStateService;
        [InjectService] private ZoneServiceImpl zoneService;

        public void Trigger(ServiceData serviceData, int zoneID)
        {
            ServiceData.SandstormData sandstormData = serviceData.sandstorm[zoneID];
            ServiceData.SandedData sandedData = serviceData.sanded[zoneID];

            sandedData.duration = sandstormData.endTime - serviceData.currentYear + 1.42f;
            sandedData.startTime = serviceData.currentYear;
            sandedData.endTime = sandedData.startTime + sandedData.duration;

            Framework.Logger.Log("Triggering sanded in zone " + zoneID);
            zoneStateService.GetZoneStateData(zoneID).SetSandedActive(true);
        }
    }
}
