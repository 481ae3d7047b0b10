/*
 * Requests an animation change by writing to an entity's change-animation component, and tells the
 * fluff data not to trigger its own animation at the end of the event. The target is the
 * interactable named in the event data, or the explorer that triggered the event when no name is
 * given. Forced execution skips the event entirely.
 */
using UnityEngine;
using Framework;
using Framework.Services;
using Service.GraphLogic.POIGraph;
using Service.EntityManager;
using Service.GraphLogic;
using Service.POI;
using SharedData.Data.Expeditions;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class PlayAnimationEventImpl : POIEventImpl<Graph.POIGraph.Events.PlayAnimationEvent>
    {
        [InjectService] private IPOIService poiService;
        [InjectService] private IEntityManagerService entityManager;

        public PlayAnimationEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            string animatedObjectId = data.animatedObject;
            int animatedObjectEntity;
            if (!string.IsNullOrEmpty(animatedObjectId))
            {
                animatedObjectEntity = activeExpedition.expeditionMetaData.
                    GetEntityByInteractableID(animatedObjectId);
            }
            else
            {
                // A null or empty name animates the triggering explorer itself.
                animatedObjectEntity = explorerEntity;
            }

            // GetOrAdd reuses an existing component, so these fields overwrite any values already
            // set on it.
            ref var changeAnimationComponent = ref entityManager.GetInterWorld().
                GetOrAddChangeAnimationComponent(animatedObjectEntity);
            changeAnimationComponent.action = Components.ChangeAnimationComponent.AnimationAction.Change;
            changeAnimationComponent.animationID = data.animation;
            changeAnimationComponent.loop = data.loop;
            changeAnimationComponent.nextAnimationID = data.nextAnimation;
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        protected override GraphLogicServiceImpl.POIEventFluffData
            ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            // The null-conditional call lets a null fluffData pass through as null. Otherwise the
            // fluff data is told not to trigger its animation.
            fluffData?.PreventAnimationFromTriggering();

            return fluffData;
        }
    }
}
