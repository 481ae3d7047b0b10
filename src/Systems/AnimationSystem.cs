/*
 * Turns entity state changes into animation playback requests and then carries them out. Each Run
 * first reads the added and removed queues of three in-out filters (settler corpses, pathfinders
 * and working buildings). For each entity that entered or left one of these filters it writes a
 * ChangeAnimationComponent with a Change or Stop action. A final loop then handles every entity
 * that holds such a request: it maps animation UIDs to mesh-specific indices, calls the render
 * service, and deletes the request. Walk, run and idle animations depend on zone conditions, and
 * the building and zone-aware paths run only when the world is an EZEcsWorld. PreInit must run
 * before Run, because it creates every filter and queue that Run reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OdinSerializer;
using Leopotam.EcsLite;
using Components;
using Generator;
using Framework.Services;
using UnityEngine;
using Service.EntityManager;
using Service.Render;
using Service.Asset;
using Service.ZoneHappiness;
using Service.ZoneState;
using static Assets.MeshAsset.MeshDataBlob;

namespace Systems
{
    /// <summary>
    /// Uses ChangeAnimationComponent as a one-shot request: the queue handling in Run and any other
    /// code may add one, and the executing loop at the end of Run consumes it.
    /// </summary>
    public class AnimationSystem : DefaultSystem<EcsWorld>
    {
        /// <summary>
        /// Matches entities that hold a pending ChangeAnimationComponent together with the render
        /// and visuals data needed to play it, excluding entities tagged ToDestroy.
        /// </summary>
        private EcsFilter<NoFilterData> filter;
        private EcsFilter<NoFilterData> filter_pathfinder;
        /// <summary>
        /// Holds the added and removed lists for filter_pathfinder, so Run reacts only when an
        /// entity starts or stops matching, not on every frame.
        /// </summary>
        private FilterInOutData filter_pathfinderQueue;
        private EcsFilter<NoFilterData> filter_building;
        /// <summary>
        /// Assigned only when the world is an EZEcsWorld and left null otherwise, so Run reads it
        /// only inside the ezworld != null branch.
        /// </summary>
        private FilterInOutData filter_buildingQueue;
        private EcsFilter<NoFilterData> filter_settlerCorpse;
        private FilterInOutData filter_settlerCorpseQueue;

        [InjectService] private IRenderService renderService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IZoneHappinessService zoneHappinessService;
        [InjectService] private IZoneStateService zoneStateService;

        /// <summary>
        /// Animation UID played once on entities that enter the corpse filter.
        /// </summary>
        private int deadAnimation;

        /// <summary>
        /// Zone happiness strictly below this picks the low-happiness set: 0.29 selects it, while
        /// 0.3 falls through to the default set.
        /// </summary>
        private const float LOW_HAPPINESS = 0.3f;

        private Dictionary<int, UInt32> TEMP_entityAttachment = new Dictionary<int, uint>();

        public AnimationSystem(EcsWorld world) : base(world)
        {
            // Read once at construction, so later changes to the settings asset do not reach this
            // system.
            this.deadAnimation = assetService.GetSettings().animations.deadAnimation;
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Corpse filter: entities with visuals and the combined Settler, Unit and Corpse tag
            // mask that are not about to be destroyed.
            filter_settlerCorpse = this.world.Filter<VisualsComponent>().TagsSet(TagManager.TAG_Settler | TagManager.TAG_Unit | TagManager.TAG_Corpse).TagsNotSet(TagManager.TAG_ToDestroy).End();
            filter_settlerCorpseQueue = filter_settlerCorpse.EnableInOut();

            filter_pathfinder = this.world.Filter<AnimationPathfinderComponent>().TagsSet(TagManager.TAG_Pathfinder).TagsNotSet(TagManager.TAG_ToDestroy).End();
            filter_pathfinderQueue = filter_pathfinder.EnableInOut();

            // Building animations are handled only in EZEcsWorld worlds, which is why
            // filter_buildingQueue can stay null.
            if (this.world is EZEcsWorld)
            {
                filter_building = this.world.Filter<AnimationBuildingComponent>().TagsSet(TagManager.TAG_Building | TagManager.TAG_Working | TagManager.TAG_DirtyWorking).TagsNotSet(TagManager.TAG_Rubble | TagManager.TAG_Construction | TagManager.TAG_ToDestroy).End();
                filter_buildingQueue = filter_building.EnableInOut();
            }

            // Plain filter with no in-out queue, because every request on it is consumed once and
            // then deleted.
            filter = this.world.Filter<ChangeAnimationComponent>().Inc<RenderComponent>().Inc<VisualsComponent>().TagsNotSet(TagManager.TAG_ToDestroy).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Stays null in non-EZ worlds, which switches off the zone-aware and building branches
            // below.
            EZEcsWorld ezworld = null;

            if (this.world is EZEcsWorld)
            {
                ezworld = (EZEcsWorld)this.world;
            }

            // A new corpse gets the dead animation once, without looping, so it stays on its last
            // frame instead of repeating.
            if (filter_settlerCorpseQueue.HasEntitiesInNewQueue())
            {
                foreach (int entity in filter_settlerCorpseQueue.added)
                {
                    ref ChangeAnimationComponent changeAnimationComponent = ref gworld.GetOrAddChangeAnimationComponent(entity);
                    changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;
                    changeAnimationComponent.animationID = deadAnimation;
                    changeAnimationComponent.loop = false;
                }

                // Clears the added queue so that the same corpses are not queued again on the next
                // frame.
                filter_settlerCorpseQueue.ClearAddedQueue();
            }

            // Leaving the corpse filter needs no animation change, but the removed queue is still
            // cleared so it does not build up.
            if (filter_settlerCorpseQueue.HasEntitiesInRemovedQueue())
            {
                filter_settlerCorpseQueue.ClearRemovedQueue();
            }

            if (ezworld != null)
            {
                // pathfinder
                if (filter_pathfinderQueue.HasEntitiesInNewQueue())
                {
                    foreach (int entity in filter_pathfinderQueue.added)
                    {
                        // Every path below keeps looping on, so the on-the-way animation repeats
                        // until the entity leaves the pathfinder filter.
                        ref ChangeAnimationComponent changeAnimationComponent = ref ezworld.GetOrAddChangeAnimationComponent(entity);
                        changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;
                        changeAnimationComponent.loop = true;

                        // Priority: a non-zero animationOnWay wins; otherwise a Run fluff request
                        // picks the run set and any other request picks the walk set. An entity
                        // without a fluff component gets the walk set.
                        if (ezworld.HasProcessingFluffComponent(entity))
                        {
                            ref ProcessingFluffComponent processingFluffComponent = ref ezworld.GetProcessingFluffComponent(entity);

                            if (processingFluffComponent.animationOnWay != 0)
                            {
                                changeAnimationComponent.animationID = processingFluffComponent.animationOnWay;
                                // Skips to the next entity, because the animation ID is already
                                // chosen.
                                continue;
                            }

                            {
                                ref AnimationPathfinderComponent animationPathfinderComponent = ref ezworld.GetAnimationPathfinderComponent(entity);

                                if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Run)
                                {
                                    changeAnimationComponent.animationID = GetRunAnimation(ezworld.ZoneID, animationPathfinderComponent);
                                }
                                else
                                {
                                    changeAnimationComponent.animationID = GetWalkAnimation(ezworld.ZoneID, animationPathfinderComponent);
                                }
                                continue;
                            }
                        }
                        {

                            // Reached only when there is no ProcessingFluffComponent, because the
                            // fluff branches above end in continue.
                            ref AnimationPathfinderComponent animationPathfinderComponent = ref ezworld.GetAnimationPathfinderComponent(entity);
                            changeAnimationComponent.animationID = GetWalkAnimation(ezworld.ZoneID, animationPathfinderComponent);
                            continue;
                        }
                    }
                }
            }
            else
            {
                // In non-EZ worlds every new pathfinder runs, and zone -1 forces the default run
                // animation.
                if (filter_pathfinderQueue.HasEntitiesInNewQueue())
                {
                    foreach (int entity in filter_pathfinderQueue.added)
                    {
                        AnimationPathfinderComponent animationPathfinderComponent = gworld.GetAnimationPathfinderComponent(entity);

                        ref ChangeAnimationComponent changeAnimationComponent = ref gworld.GetOrAddChangeAnimationComponent(entity);
                        changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;
                        changeAnimationComponent.animationID = GetRunAnimation(-1, animationPathfinderComponent);
                        changeAnimationComponent.loop = true;
                    }
                }
            }

            // Runs in both world kinds: when movement ends, the entity switches to an end
            // animation or to idle.
            if (filter_pathfinderQueue.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filter_pathfinderQueue.removed)
                {
                    AnimationPathfinderComponent animationPathfinderComponent = gworld.GetAnimationPathfinderComponent(entity);

                    ref ChangeAnimationComponent changeAnimationComponent = ref gworld.GetOrAddChangeAnimationComponent(entity);
                    changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;

                    bool animationSet = false;

                    if (ezworld != null)
                    {
                        if (ezworld.HasProcessingFluffComponent(entity))
                        {
                            ref ProcessingFluffComponent processingFluffComponent = ref ezworld.GetProcessingFluffComponent(entity);

                            // A non-zero animationAtEnd is played with its own loop flag. A
                            // follow-up is chained only if one is set and the end animation does
                            // not loop; otherwise idle is queued as the next animation. Example:
                            // animationAtEnd=A, loopAnimationAtEnd=false, followupAnimation=0
                            // plays A once and then idle.
                            if (processingFluffComponent.animationAtEnd != 0)
                            {
                                changeAnimationComponent.animationID = processingFluffComponent.animationAtEnd;
                                changeAnimationComponent.loop = processingFluffComponent.loopAnimationAtEnd;

                                if (processingFluffComponent.followupAnimation != 0 && !changeAnimationComponent.loop)
                                {
                                    changeAnimationComponent.nextAnimationID = processingFluffComponent.followupAnimation;
                                }
                                else
                                {
                                    changeAnimationComponent.nextAnimationID = GetIdleAnimation(ezworld.ZoneID, animationPathfinderComponent);
                                }


                                animationSet = true;

                                // Faces the entity toward orientationAtEnd degrees around the Y
                                // axis as the end animation starts.
                                ezworld.GetTransformComponent(entity).SetRotation(entity, Quaternion.Euler(0, processingFluffComponent.orientationAtEnd, 0), ezworld);
                            }
                        }
                    }

                    // Fallback idle uses zone -1, so it always takes the default idle set, even in
                    // an EZ world with a sandstorm.
                    if (!animationSet)
                    {
                        changeAnimationComponent.animationID = GetIdleAnimation(-1, animationPathfinderComponent);
                        changeAnimationComponent.loop = true;
                    }
                }
            }

            // Clears both pathfinder queues only after both have been handled.
            filter_pathfinderQueue.ClearQueues();

            if (ezworld != null)
            {
                // building
                if (filter_buildingQueue.HasEntitiesInNewQueue())
                {
                    // A building entering the filter carries the Working and DirtyWorking tags, so
                    // its working animation starts and loops.
                    foreach (int entity in filter_buildingQueue.added)
                    {
                        AnimationBuildingComponent animationBuildingComponent = ezworld.GetAnimationBuildingComponent(entity);

                        ref ChangeAnimationComponent changeAnimationComponent = ref ezworld.GetOrAddChangeAnimationComponent(entity);
                        changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;
                        changeAnimationComponent.animationID = animationBuildingComponent.working;
                        changeAnimationComponent.loop = true;
                    }
                }

                if (filter_buildingQueue.HasEntitiesInRemovedQueue())
                {
                    foreach (int entity in filter_buildingQueue.removed)
                    {
                        // Leaving the filter (no longer working, turned into rubble or
                        // construction, or marked for destruction) stops playback instead of
                        // choosing another animation.
                        ref ChangeAnimationComponent changeAnimationComponent = ref ezworld.GetOrAddChangeAnimationComponent(entity);
                        changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Stop;
                    }
                }

                filter_buildingQueue.ClearQueues();
            }


            // Executing
            foreach ((int entity, NoFilterData data) in filter)
            {
                // A copy is enough here, because the component is deleted at the end of the
                // iteration.
                ChangeAnimationComponent changeAnimationComponent = gworld.GetChangeAnimationComponent(entity);
                RenderComponent renderComponent = gworld.GetRenderComponent(entity);


                switch (changeAnimationComponent.action)
                {
                    case ChangeAnimationComponent.AnimationAction.Change:

                        VisualsComponent visualsComponent = gworld.GetVisualsComponent(entity);
                        // Animation UIDs are global, but playback needs the index inside this
                        // entity's mesh animation data, so the mesh asset resolves them.
                        CompressedAnimationData compressedAnimationData = assetService.GetMesh(visualsComponent.meshAssetID).animationData;

                        int animationIndex = compressedAnimationData.GetAnimationIndexForUID(changeAnimationComponent.animationID);
                        int nextAnimationIndex = -1;

                        // A nextAnimationID of 0 means no chained animation, which is passed on as
                        // index -1.
                        if (changeAnimationComponent.nextAnimationID != 0)
                        {
                            nextAnimationIndex = compressedAnimationData.GetAnimationIndexForUID(changeAnimationComponent.nextAnimationID);
                        }

                        renderService.PlayInstanceAnimation(renderComponent.renderInstanceID, animationIndex, changeAnimationComponent.loop, nextAnimationIndex);

                        // Moving entities have their speed matched to the animation: a positive
                        // pathfinderSpeed in the meta is used as is, and 0 or less falls back to
                        // 2.0. Example: meta speed 3.5 gives speed 3.5, and meta speed 0 gives
                        // 2.0.
                        if (gworld.HasPathfinderComponent(entity))
                        {
                            CompressedAnimationData.AnimationMeta animationMeta = compressedAnimationData.GetAnimationMetaByIndex(animationIndex);
                            ref PathfinderComponent pathfinderComponent = ref gworld.GetPathfinderComponent(entity);
                            if (animationMeta.pathfinderSpeed > 0)
                            {
                                pathfinderComponent.speed = animationMeta.pathfinderSpeed;
                            }
                            else
                            {
                                pathfinderComponent.speed = 2.0f;
                            }
                        }

                        break;
                    case ChangeAnimationComponent.AnimationAction.Stop:

                        renderService.StopInstanceAnimation(renderComponent.renderInstanceID);

                        break;
                    // Any action other than Change or Stop fails loudly instead of being dropped.
                    default:
                        throw new Exception("ChangeAnimationComponent: Action type not implemented!");
                }

                // Removing the request makes each one apply exactly once; a later change needs a
                // new ChangeAnimationComponent.
                gworld.DelChangeAnimationComponent(entity);
            }
        }

        /// <summary>
        /// Returns the walk UID from the first matching set in this order: sandstorm, then
        /// sickness, then low happiness, then default. A zone with both a sandstorm and sickness
        /// gets the sandstorm walk. A zoneID of -1 skips all zone checks.
        /// </summary>
        private int GetWalkAnimation(int zoneID, AnimationPathfinderComponent animationPathfinderComponent)
        {
            if (zoneID == -1)
            {
                return animationPathfinderComponent.defaultAnimations.walk;
            }
            else
            {
                if (zoneStateService.GetZoneStateData(zoneID).InSandstorm())
                {
                    return animationPathfinderComponent.sandstormAnimations.walk;
                }
                else if (zoneStateService.GetZoneStateData(zoneID).IsSicknessActive())
                {
                    return animationPathfinderComponent.sicknessAnimations.walk;
                }
                else if (zoneHappinessService.GetCurrentHappiness(zoneID) < LOW_HAPPINESS)
                {
                    return animationPathfinderComponent.lowHappinessAnimations.walk;
                }
                else
                {
                    return animationPathfinderComponent.defaultAnimations.walk;
                }
            }
        }

        /// <summary>
        /// Same priority as GetWalkAnimation (sandstorm, sickness, low happiness, default), but
        /// returns the run UID of the chosen set; -1 returns the default run.
        /// </summary>
        private int GetRunAnimation(int zoneID, AnimationPathfinderComponent animationPathfinderComponent)
        {
            if (zoneID == -1)
            {
                return animationPathfinderComponent.defaultAnimations.run;
            }
            else
            {
                if (zoneStateService.GetZoneStateData(zoneID).InSandstorm())
                {
                    return animationPathfinderComponent.sandstormAnimations.run;
                }
                else if (zoneStateService.GetZoneStateData(zoneID).IsSicknessActive())
                {
                    return animationPathfinderComponent.sicknessAnimations.run;
                }
                else if (zoneHappinessService.GetCurrentHappiness(zoneID) < LOW_HAPPINESS)
                {
                    return animationPathfinderComponent.lowHappinessAnimations.run;
                }
                else
                {
                    return animationPathfinderComponent.defaultAnimations.run;
                }
            }
        }

        /// <summary>
        /// Same priority chain, but returns the idle UID; it is used as the animation queued after
        /// an end animation and as the fallback when movement stops.
        /// </summary>
        private int GetIdleAnimation(int zoneID, AnimationPathfinderComponent animationPathfinderComponent)
        {
            if (zoneID == -1)
            {
                return animationPathfinderComponent.defaultAnimations.idle;
            }
            else
            {
                if (zoneStateService.GetZoneStateData(zoneID).InSandstorm())
                {
                    return animationPathfinderComponent.sandstormAnimations.idle;
                }
                else if (zoneStateService.GetZoneStateData(zoneID).IsSicknessActive())
                {
                    return animationPathfinderComponent.sicknessAnimations.idle;
                }
                else if (zoneHappinessService.GetCurrentHappiness(zoneID) < LOW_HAPPINESS)
                {
                    return animationPathfinderComponent.lowHappinessAnimations.idle;
                }
                else
                {
                    return animationPathfinderComponent.defaultAnimations.idle;
                }
            }
        }
    }
}
