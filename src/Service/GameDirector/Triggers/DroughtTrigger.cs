/*
 * Starts a drought in a sector from a weather catastrophe event chain picked at random, after
 * checking the chain has a drought consequence. That consequence is set to last one game year. The
 * sector's drought end time, in years, is stored, and SandstormTrigger later reads it.
 */
using Framework.Services;
using Graph.EventGraph;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Service.EventService;
using Service.EventService.Events;
using Service.Sector;
using System.Collections.Generic;
using UnityEngine;


namespace Service.GameDirector.Triggers
{
    public class DroughtTrigger : IDirectorSectorTrigger
    {
        [InjectService] private ISectorService sectorService;
        [InjectService] private IEventService eventService;
        [InjectService] private GameTime.IGameTimeService gameTimeService;
        public void Trigger(ServiceData serviceData, int sectorID)
        {
            List<EventChain> droughtEventChains = eventService.GetEventChainsFiltered(EventFlag.Catastrophe, (CatastropheFlagData catastropheFlagData) =>
                { return eventService.CatastropheEventChainFilter(catastropheFlagData, CatastropheFlag.Weather); });

            // No matching chain: nothing is started or stored.
            if (droughtEventChains.Count <= 0) return;

            EventChain droughtEventChain = eventService.GetNewZoneEventChainInstance(droughtEventChains[UnityEngine.Random.Range(0, droughtEventChains.Count)].eventChainData.id);

            if (eventService.GetConsequence<DroughtConsequence>(droughtEventChain, out Event droughtConsequence) == null)
            {
                Framework.Logger.Warning(string.Format("Drought event chain {0} has no drought consequence!", droughtEventChain.eventChainData.id));
                return;
            }

            ServiceData.DroughtData droughtData = serviceData.drought[sectorID];
            float secondsPerYear = gameTimeService.GetSecondsPerYear();
            float droughtDurationYears = 1f;
            // The end is one year after the first event's duration converted from seconds. For
            // example, year 10 with a 600 s first event and 1200 s per year gives 10 + 0.5 + 1 =
            // 11.5.
            float endTimeYears = serviceData.currentYear + droughtEventChain.eventChainData.firstEvent.baseDuration / secondsPerYear + droughtDurationYears;
            droughtData.endTime = endTimeYears;
            droughtConsequence.baseDuration = droughtDurationYears * secondsPerYear;
            eventService.StartEventChain<SectorEvent>(droughtEventChain, sectorID, 0, 0);
        }
    }
}
