/*
 * Zone trigger whose Trigger method changes nothing: neither the director data nor any zone state
 * is touched.
 */
using Components;
using Framework.Services;
using Service.EntityManager;
using Service.Zone;
using Service.ZoneState;
using UnityEngine;

namespace Service.GameDirector.Triggers
{
    public class RainTrigger : IDirectorZoneTrigger
    {
        [InjectService] private IZoneStateService zoneStateService;
        [InjectService] private ZoneServiceImpl zoneService;

        public void Trigger(ServiceData serviceData, int zoneID)
        {
        }
    }
}
