/*
 * Spawns lights, effects or both for one interactable of the current expedition when the POI event
 * starts. Each spawn is delegated to the POI service with the event's index, the interactable, the
 * inter world and the expedition metadata. The event ends without changing the fluff data and
 * keeps no metadata of its own.
 */
using Components;
using Framework;
using Framework.Services;
using Graph.POIGraph.Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Expedition;
using Service.POI;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SetEffectSceneEventImpl : POIEventImpl<Graph.POIGraph.Events.SetEffectSceneEvent>
    {
        [InjectService] IPOIService poiService;
        [InjectService] IEntityManagerService entityManager;

        public SetEffectSceneEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            EZInterWorld interWorld = entityManager.GetInterWorld();
            // For both, lights are spawned before effects; an effect type outside these three
            // cases spawns nothing.
            switch (data.effectType)
            {
                case EffectType.both:
                    poiService.SpawnInteractableLights(data.index, data.interactable, interWorld, activeExpedition.expeditionMetaData);
                    poiService.SpawnInteractableEffects(data.index, data.interactable, interWorld, activeExpedition.expeditionMetaData);
                    break;
                case EffectType.lights:
                    poiService.SpawnInteractableLights(data.index, data.interactable, interWorld, activeExpedition.expeditionMetaData);
                    break;
                case EffectType.effects:
                    poiService.SpawnInteractableEffects(data.index, data.interactable, interWorld, activeExpedition.expeditionMetaData);
                    break;
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
