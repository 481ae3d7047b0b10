/*
 * Moves each entity that has a MovingPOIInteractableComponent toward the current node of its path
 * on every frame. Each frame the movement is limited to speed times deltaTime and the turn to
 * rotationSpeed times deltaTime. The entity's child objects are then repositioned from their
 * stored offsets so they follow it. A node counts as reached only once both position and rotation
 * arrive. The index then steps forward or back along the path, or wraps around when loop is set;
 * otherwise expeditionService stops the movement.
 */
using System.Collections.Generic;
using Components;
using Graph.POIGraph.Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;
using Transform = Graph.POIGraph.Data.Transform;

namespace Systems.Expeditions {
    public partial class POIInteractableMovementSystem : DefaultSystem<EZInterWorld> {
        public POIInteractableMovementSystem(EZInterWorld world) : base(world) { }

        public override void Destroy(EcsSystems systems) { }

        public override void Init(EcsSystems systems) { }

        public override void PreInit(EcsSystems systems) {
            filterSelected = world.Filter<MovingPOIInteractableComponent>().End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0) {
            foreach ((int entity, _) in filterSelected) {
                ref MovingPOIInteractableComponent movingComponent = ref world.GetMovingPOIInteractableComponent(entity);
                ref TransformComponent transformComponent = ref world.GetTransformComponent(entity);

                // currentNodeIndex must stay within path, so an empty path cannot be indexed here.
                Transform targetTransform = movingComponent.path[movingComponent.currentNodeIndex];
                Vector3 position = targetTransform.position;
                Quaternion rotation = Quaternion.Euler(targetTransform.rotation);

                Vector3 currentPosition = transformComponent._position;
                Quaternion currentRotation = transformComponent._rotation;

                // Squared distance is compared with the squared step, so a square root is taken
                // only when the node is within reach.
                float distance = (currentPosition - position).sqrMagnitude;
                float posDelta = movingComponent.speed * deltaTime;
                float angle = Quaternion.Angle(currentRotation, rotation);
                float rotDelta = movingComponent.rotationSpeed * deltaTime;

                bool reachedPos = false;
                bool reachedRot = false;

                // Example: the node is 2 units away (squared 4), speed is 5 and deltaTime is 0.5,
                // so the step is 2.5 and squares to 6.25. That exceeds 4, so the step is cut to
                // exactly 2 and the position is marked as reached.
                if (distance < posDelta * posDelta) {
                    posDelta = Mathf.Sqrt(distance);
                    reachedPos = true;
                }

                // Both tests are strict, so when deltaTime is zero both deltas are zero and
                // neither flag can be set that frame.
                if (angle < rotDelta) {
                    rotDelta = angle;
                    reachedRot = true;
                }

                // With the step clamped above, MoveTowards and RotateTowards land exactly on the
                // node's pose instead of stopping short.
                transformComponent.SetPosition(entity, Vector3.MoveTowards(currentPosition, position, posDelta), world);
                transformComponent.SetRotation(entity, Quaternion.RotateTowards(currentRotation, rotation, rotDelta), world);

                // Each child's stored Transform is an offset in the parent's frame: its position
                // is rotated by the parent's rotation and then added to the parent's position, and
                // its rotation is composed after the parent's.
                foreach (KeyValuePair<int, Transform> childPair in movingComponent.childObjects) {
                    ref TransformComponent childTransformComponent = ref world.GetTransformComponent(childPair.Key);

                    childTransformComponent.SetPosition(childPair.Key,
                        transformComponent._rotation * childPair.Value.position + transformComponent._position, world);

                    childTransformComponent.SetRotation(childPair.Key,
                        transformComponent._rotation * Quaternion.Euler(childPair.Value.rotation), world);
                }

                if (reachedPos && reachedRot) {
                    // With stopAtNode set, this branch is skipped, so the entity stops at the
                    // first node it reaches.
                    if (!movingComponent.stopAtNode) {
                        if (movingComponent.movingForward) {
                            if (movingComponent.currentNodeIndex < movingComponent.path.Count - 1) {
                                movingComponent.currentNodeIndex++;
                            }
                            else if (movingComponent.loop) {
                                // Forward looping wraps from the last node back to node 0, and
                                // backward looping wraps to the last node.
                                movingComponent.currentNodeIndex = 0;
                            }
                            else {
                                expeditionService.StopMovingInteractable(entity, world);
                            }
                        }
                        else {
                            if (movingComponent.currentNodeIndex > 0) {
                                movingComponent.currentNodeIndex--;
                            }
                            else if (movingComponent.loop) {
                                movingComponent.currentNodeIndex = movingComponent.path.Count - 1;
                            }
                            else {
                                expeditionService.StopMovingInteractable(entity, world);
                            }
                        }

                        // Skips the stop call below so the entity keeps moving toward the next
                        // node.
                        continue;
                    }

                    expeditionService.StopMovingInteractable(entity, world);
                }
            }
        }
    }
}
