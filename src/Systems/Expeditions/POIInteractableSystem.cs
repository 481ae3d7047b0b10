/*
 * For each entity with a pending MovingToPOIInteractionComponent, checks once whether it is close
 * enough to its target interactable and, if so, reports the interaction as reached to
 * expeditionService.
 */
using Components;
using Service.EntityManager;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems.Expeditions {
    public partial class POIInteractableSystem : DefaultSystem<EZInterWorld> {
        #region Constructors
        public POIInteractableSystem(EZInterWorld world) : base(world) { }
        #endregion

        #region Methods
        public override void Destroy(EcsSystems systems) { }

        public override void Init(EcsSystems systems) { }

        public override void PreInit(EcsSystems systems) {
            filterSelected = world.Filter(ComponentTags.MovingToPOIInteraction)
                .Inc<Components.MovingToPOIInteractionComponent>()
                .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0) {
            foreach ((int entity, var _) in filterSelected) {
                int targetEntity =
                    world.GetMovingToPOIInteractionComponent(entity).targetEntity;
                Vector3 entityPosition =
                    world.GetTransformComponent(entity)._position;

                Vector3 destination = expeditionPathfindingService.GetInteractableDestination(targetEntity,
                    world.GetPOIInteractableComponent(targetEntity), entityPosition, out Bounds? bounds);

                Vector3 position;

                // When bounds are returned, the check point is the entity itself if it is inside
                // them, which gives zero distance, or otherwise the nearest point on the box.
                // Example: a box spanning x 0 to 4 with the entity at x 6 gives x 4 and a squared
                // gap of 4.
                if (bounds != null) 
                    position = bounds.Value.Contains(entityPosition)
                        ? entityPosition
                        : bounds.Value.ClosestPoint(entityPosition);
                else
                    position = destination;

                
                // MAX_DISTANCE_TO_INTERACTABLE is compared against a squared distance, so it acts
                // as a squared threshold.
                if ((entityPosition - position).sqrMagnitude <= MAX_DISTANCE_TO_INTERACTABLE) {
                    expeditionService.OnInteractionGroupReached(entity, targetEntity);
                }

                // The component is removed whether or not the target was reached, so each request
                // is tested on a single frame only.
                world.DelMovingToPOIInteractionComponent(entity);
            }
        }
        #endregion
    }
}
