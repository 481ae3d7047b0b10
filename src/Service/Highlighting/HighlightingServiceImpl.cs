/*
 * Each Tick keeps HighlightingComponents in step with two sources. The first is every renderable,
 * non-removed entity with a transform in the HUD zone world and in the inter world (entities with
 * a UnitComponent excluded), coloured Selected. The second is the results of the current building
 * work-area query, coloured by how their buffs relate to the query's user data. Each pass records
 * what it wants this frame in a set and appends newly highlighted entities to a persistent list.
 * CleanUpHighlights then removes components from entities that neither pass wanted, since both
 * passes share one component per entity. Session changes reset the tracking.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.CoarseGrid;
using Service.EntityManager;
using Service.Input;
using Service.IngameUI;
using Service.UIBuildingAreaQuery;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Unity.Mathematics;
using UnityEngine;
using static Service.Terrain.ITerrainService;

namespace Service.Highlighting
{
    public class HighlightingServiceImpl : IHighlightingService, IService
    {
        [InjectService]
        private IUIBuildingAreaQueryService buildingAreaQueryService;
        [InjectService]
        private IngameUI.IIngameUIService ingameUIservice;
        [InjectService]
        private EntityManager.IEntityManagerService entityManagerService;

        /// <summary>
        /// Rebuilt by each tick's area-query pass and emptied at the end of CleanUpHighlights.
        /// </summary>
        private HashSet<int> thisFrameFoiEntities = new HashSet<int>();
        /// <summary>
        /// Entities now carrying an area-query highlight; persists across ticks. Cleanup and
        /// disable use one world, looked up from its first entry, for every entry.
        /// </summary>
        private List<int> lastFrameFoiEntities = new List<int>();

        /// <summary>
        /// Rebuilt every tick by the selection pass over both filters.
        /// </summary>
        private HashSet<int> thisFrameSelectedEntities = new HashSet<int>();
        /// <summary>
        /// Entities now carrying a selection highlight, in the order they were added; must stay in
        /// step with lastFrameSelectedLookup.
        /// </summary>
        private List<int> lastFrameSelectedEntities = new List<int>();
        // the same entities as lastFrameSelectedEntities, looked up in constant time
        private HashSet<int> lastFrameSelectedLookup = new HashSet<int>();

        /// <summary>
        /// Parents whose children were already highlighted during the current area-query pass.
        /// </summary>
        private HashSet<int> parentEntities = new HashSet<int>();

        /// <summary>
        /// Lets the area-query highlight be torn down once, on the tick the query stops returning
        /// results.
        /// </summary>
        private bool wasFoiModeActiveLastFrame = false;

        /// <summary>
        /// List lengths taken at the start of Tick, so cleanup only examines entries that existed
        /// before this tick's additions.
        /// </summary>
        private int countFromLastFrame_foi;
        private int countFromLastFrame_selected;

        private int entityBelowPointer;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
            ClearRuntimeData();
        }

        public void OnNewSession()
        {
            ClearRuntimeData();
        }

        public void OnQuit()
        {

        }

        public async Task OnSaveGameLoaded()
        {
            ClearRuntimeData();
            await Task.Yield();
        }

        public void Tick()
        {
            countFromLastFrame_foi = lastFrameFoiEntities.Count;
            countFromLastFrame_selected = lastFrameSelectedEntities.Count;

            EZEcsWorld ezecsWorld = entityManagerService.GetZoneWorld(ingameUIservice.GetCurrentZoneForHUD().Value);
            EcsFilter<NoFilterData> renderableFilter = ezecsWorld.Filter<TransformComponent>()
                                                     .TagsSet(EcsComponentTags.Renderable)
                                                     .TagsNotSet(EcsComponentTags.Removed)
                                                     .End(512);

            // Both selection passes run before the area-query pass, and cleanup runs last, because
            // cleanup needs both this-frame sets complete to decide which components stay.
            ProcessSelectedEntitiesFromFilter(ezecsWorld, renderableFilter);

            EZInterWorld interWorld = entityManagerService.GetInterWorld();
            EcsFilter<NoFilterData> renderableInterFilter = interWorld.Filter<TransformComponent>()
                                                        .Exc<UnitComponent>()
                                                        .TagsSet(EcsComponentTags.Renderable)
                                                        .TagsNotSet(EcsComponentTags.Removed)
                                                        .End(512);

            ProcessSelectedEntitiesFromFilter(interWorld, renderableInterFilter);

            IUIBuildingAreaQueryService.BuildingAreaQueryServiceData aqsd = buildingAreaQueryService.GetCurrentQueryData();

            bool foundAnyActive = false;

            // Active only with a non-null query holding at least one result; an empty result list
            // counts as inactive.
            if (aqsd.workAreaQuery != null)
            {
                if (aqsd.workAreaQuery.QueryResults != null && aqsd.workAreaQuery.QueryResults.Count > 0)
                {
                    foundAnyActive = true;
                }
            }

            if (foundAnyActive)
            {
                HighlightAreaQueryEntities(aqsd.workAreaQuery.QueryResults, aqsd.workAreaQuery.UserData);
                wasFoiModeActiveLastFrame = true;
            }
            else if (wasFoiModeActiveLastFrame)
            {
                // Removes all area-query highlights once, on the transition; later inactive ticks
                // do nothing here.
                DisableBuildingAreaQueryHighlight();
                wasFoiModeActiveLastFrame = false;
            }
            else
            {
                wasFoiModeActiveLastFrame = false;
            }

            CleanUpHighlights();
        }


        private void CleanUpHighlights()
        {
            // Disable may have emptied lastFrameFoiEntities earlier in this tick, so the counts
            // taken at its start are clamped to keep the loops inside the lists.
            countFromLastFrame_selected = Mathf.Min(countFromLastFrame_selected, lastFrameSelectedEntities.Count);
            countFromLastFrame_foi = Mathf.Min(countFromLastFrame_foi, lastFrameFoiEntities.Count);

            // Walking backwards means that removing the entry at the current index leaves the
            // lower, unvisited indices in place.
            for (int i = countFromLastFrame_selected - 1; i >= 0; --i)
            {
                int entity = lastFrameSelectedEntities[i];

                if (!thisFrameSelectedEntities.Contains(entity))
                {
                    var world = EcsUtils.GetGlobalEcsWorld(entity);

                    TryDeleteHighlightComponent(entity, world);

                    // The lookup is updated together with the list, so the entity is treated as
                    // new and gets a fresh highlight if it comes back.
                    lastFrameSelectedEntities.Remove(entity);
                    lastFrameSelectedLookup.Remove(entity);
                }
            }

            if (countFromLastFrame_foi > 0)
            {
                // One world, looked up from the first entry, is used for every area-query entity.
                var world = EcsUtils.GetGlobalEcsWorld(lastFrameFoiEntities[0]);

                for (int i = countFromLastFrame_foi - 1; i >= 0; --i)
                {
                    int entity = lastFrameFoiEntities[i];

                    if (!thisFrameFoiEntities.Contains(entity))
                    {
                        TryDeleteHighlightComponent(entity, world);

                        lastFrameFoiEntities.Remove(entity);
                    }
                }
            }

            // Clearing here gives each tick empty this-frame sets to fill.
            thisFrameSelectedEntities.Clear();
            thisFrameFoiEntities.Clear();
        }

        private void TryDeleteHighlightComponent(int entity, IGlobalEcsWorld world)
        {
            // Entities that are no longer valid are skipped with no component call.
            if (!world.IsEntityValid(entity))
            {
                return;
            }

            // An entity still wanted by the other category keeps its component; selection and area
            // highlights share one HighlightingComponent. One that only the selection still wants
            // gets its colour back, as the selection pass colours newly seen entities only.
            if (!thisFrameSelectedEntities.Contains(entity) &&
                !thisFrameFoiEntities.Contains(entity))
            {
                world.DelHighlightingComponent(entity);
            }
            else if (!thisFrameFoiEntities.Contains(entity))
            {
                RestoreSelectedHighlight(world, entity);
            }
        }

        private void RestoreSelectedHighlight(IGlobalEcsWorld world, int entity)
        {
            // Only recolours an existing component; none is added here.
            if (world.HasHighlightingComponent(entity))
            {
                ref HighlightingComponent highlightingComponent = ref world.GetHighlightingComponent(entity);
                highlightingComponent.color = HighlightingComponent.HighlightingColor.Selected;
                world.GetOrAddChangedComponent(entity).MarkAsChanged(ChangedComponent.FLAG_HIGHLIGHT);
            }
        }

        private void ProcessSelectedEntitiesFromFilter<T>(T world, EcsFilter<NoFilterData> filter) where T : IGlobalEcsWorld
        {
            foreach (var tuple in filter)
            {
                // Every filtered entity counts as wanted this frame, but only untracked ones get a
                // new highlight, so an existing highlight is not rewritten each tick.
                thisFrameSelectedEntities.Add(tuple.Item1);

                if (!lastFrameSelectedLookup.Contains(tuple.Item1))
                {
                    int count = lastFrameSelectedEntities.Count;
                    AddHighlight(world, tuple.Item1, HighlightingComponent.HighlightingColor.Selected, lastFrameSelectedEntities);
                    // AddHighlight appends only for valid entities, so checking the list length
                    // keeps the lookup matching the list.
                    if (lastFrameSelectedEntities.Count > count) lastFrameSelectedLookup.Add(tuple.Item1);
                }
            }
        }

        /// <summary>
        /// Entities the selection pass holds keep their component here, with the selection's
        /// colour back, because that pass owns the same highlight.
        /// </summary>
        private void DisableBuildingAreaQueryHighlight()
        {
            // Nothing to tear down without entries, and the world lookup below needs one.
            if (lastFrameFoiEntities.Count > 0)
            {
                var world = EcsUtils.GetGlobalEcsWorld(lastFrameFoiEntities[0]);

                foreach (var item in lastFrameFoiEntities)
                {
                    if (world.IsEntityValid(item))
                    {
                        if (!lastFrameSelectedLookup.Contains(item))
                        {
                            world.DelHighlightingComponent(item);
                        }
                        else
                        {
                            RestoreSelectedHighlight(world, item);
                        }
                    }
                }
            }

            // Both are emptied, so the next cleanup finds no area-query entries to check.
            thisFrameFoiEntities.Clear();
            lastFrameFoiEntities.Clear();
        }

        public Vector4[] GetHighlightingColors()
        {
            return HighlightingComponent.HighlightingColorLUT;
        }

        private void ClearRuntimeData()
        {
            entityBelowPointer = 0;

            // Runs before the selection tracking is cleared, so entities in both keep or lose
            // their component by the current lookup.
            DisableBuildingAreaQueryHighlight();

            // The ids of the ended session are reused by the next one's entities.
            lastFrameSelectedEntities.Clear();
            // Components on selection-highlighted entities are not removed here; only the tracking
            // is reset.
            lastFrameSelectedLookup.Clear();
        }

        private void HighlightAreaQueryEntities(List<CoarseQueryResult> queryResults, object userData)
        {
            // Each parent's children are highlighted at most once per call.
            parentEntities.Clear();

            HighlightingComponent.HighlightingColor color;

            List<int> buffTriggerIDs = null;
            bool malusOnSameBuildingTypes = false;
            ZoneBuffComponent? zoneBuffComponent = null;

            // The user data picks the colour rule. A BuffTriggerComponent source checks the
            // targets' zone buffs, and a ZoneBuffComponent source checks the targets' buff
            // triggers. A DeBuffComponent with malusOnSameBuildingsInFieldOfInfluence makes every
            // target Debuff. Anything else leaves targets NoAddOn.
            if (userData != null)
            {
                if (userData is BuffTriggerComponent btc)
                {
                    buffTriggerIDs = btc.buffTriggers;
                }
                else if (userData is ZoneBuffComponent zbc)
                {
                    zoneBuffComponent = zbc;
                }
                else if (userData is DeBuffComponent debuff)
                {
                    if (debuff.malusOnSameBuildingsInFieldOfInfluence)
                    {
                        malusOnSameBuildingTypes = true;
                    }
                }
            }

            if (queryResults.Count > 0)
            {
                // Every result is looked up in the world of the first result.
                var world = EcsUtils.GetGlobalEcsWorld(queryResults[0].entity);

                foreach (var item in queryResults)
                {
                    if (!world.IsEntityValid(item.entity))
                    {
                        continue;
                    }

                    // Invalid and non-renderable results are skipped before being recorded as
                    // wanted, so at cleanup they lose any area highlight they had.
                    if (!world.HasTagAll(item.entity, EcsComponentTags.Renderable))
                    {
                        continue;
                    }

                    thisFrameFoiEntities.Add(item.entity);

                    // Colour is worked out only when an entity first enters the highlight; a
                    // tracked entity keeps its colour until it drops out of the results.
                    if (!lastFrameFoiEntities.Contains(item.entity))
                    {
                        color = HighlightingComponent.HighlightingColor.NoAddOn;

                        if (buffTriggerIDs != null)
                        {
                            // Example: the query carries trigger ids {7}. A target whose zone buff
                            // has trigger 7 with health -1 turns Debuff; a matching buff with
                            // every value at or above zero leaves NoAddOn.
                            if (world is EZEcsWorld ezEcsWorld && ezEcsWorld.HasZoneBuffComponent(item.entity, out var zoneBuffComp))
                            {
                                for (int tid = 0, tidl = zoneBuffComp.triggerableBuffs.Length; tid < tidl; tid++)
                                {
                                    ZoneBuffComponent.TriggerableBuff tb = zoneBuffComp.triggerableBuffs[tid];
                                    if (buffTriggerIDs.Contains(tb.buffTriggerID) && AnyBuffNegative(tb.buff))
                                    {
                                        color = HighlightingComponent.HighlightingColor.Debuff;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (zoneBuffComponent.HasValue)
                        {
                            // Mirror of the branch above: the source's zone buffs are matched
                            // against the target's buff triggers.
                            if (world is EZEcsWorld ezEcsWorld && ezEcsWorld.HasBuffTriggerComponent(item.entity, out var btc))
                            {
                                for (int tid = 0, tidl = zoneBuffComponent.Value.triggerableBuffs.Length; tid < tidl; tid++)
                                {
                                    ZoneBuffComponent.TriggerableBuff tb = zoneBuffComponent.Value.triggerableBuffs[tid];
                                    if (btc.buffTriggers.Contains(tb.buffTriggerID) && AnyBuffNegative(tb.buff))
                                    {
                                        color = HighlightingComponent.HighlightingColor.Debuff;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (malusOnSameBuildingTypes)
                        {
                            color = HighlightingComponent.HighlightingColor.Debuff;
                        }

                        // For a renderable partial building part whose parent has iterations and
                        // children, every child of that parent is highlighted, not just the part
                        // that was hit.
                        if (world.HasTagAll(item.entity, EcsComponentTags.PartialBuildingPart | EcsComponentTags.Renderable)
                            && world.HasParentComponent(item.entity, out ParentComponent parentComponent)
                            && world.HasIterationsComponent(parentComponent.parentEntity)
                            && world.HasChildrenComponent(parentComponent.parentEntity, out ChildrenComponent childrenComponent))
                        {
                            if (!parentEntities.Contains(parentComponent.parentEntity))
                            {
                                for (int i = 0, l = childrenComponent.childEntities.Count; i < l; i++)
                                {
                                    // Children take the colour worked out for the part that was
                                    // hit.
                                    AddHighlight(world, childrenComponent.childEntities[i], color, lastFrameFoiEntities);
                                }

                                parentEntities.Add(parentComponent.parentEntity);
                            }
                        }
                        else
                        {
                            AddHighlight(world, item.entity, color, lastFrameFoiEntities);
                        }
                    }
                }
            }
        }

        private bool AnyBuffNegative(ZoneBuffComponent.Buff buff)
        {
            // Zero counts as not negative; any one of the three below zero is enough.
            return buff.happiness < 0f || buff.health < 0f || buff.radiation < 0f;
        }

        private void AddHighlight(IGlobalEcsWorld world, int entity, HighlightingComponent.HighlightingColor color, List<int> cache)
        {
            if (!world.IsEntityValid(entity))
            {
                return;
            }

            // An existing component, possibly set by the other pass, is recoloured, reset to full
            // alpha and marked changed; otherwise a new one is added with the colour and full
            // alpha.
            if (world.HasHighlightingComponent(entity))
            {
                ref HighlightingComponent highlightingComponent = ref world.GetHighlightingComponent(entity);
                highlightingComponent.color = color;
                highlightingComponent.alpha = 1f;
                world.GetOrAddChangedComponent(entity).MarkAsChanged(ChangedComponent.FLAG_HIGHLIGHT);
            }
            else
            {
                ref HighlightingComponent highlight = ref world.AddHighlightingComponent(entity);
                highlight.color = color;
                highlight.alpha = 1f;
            }

            // Appended with no duplicate check; ProcessSelectedEntitiesFromFilter compares list
            // lengths to tell whether anything was added.
            cache.Add(entity);
        }
    }
}
