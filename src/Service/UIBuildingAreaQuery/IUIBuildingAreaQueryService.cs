/*
 * Declares a service that runs and tracks area queries around buildings, with a serializable
 * container holding six named query slots. Each BuildingAreaQueryData works out a world position
 * for its entity, queries the coarse grid within a fixed radius, stores the results and notifies
 * its registered listeners. The constructor only sets up state and runs no query. Results appear
 * after ForceUpdate or UpdateQuery, or after an Update call that sees a moved position or has
 * always-update turned on. ProximityBuffBuildingAreaQueryData adds an observable set of resource
 * amounts that is swapped together with the query.
 */
using Components;

using Data;

using Generator;

using Leopotam.EcsLite;

using Service.Asset;
using Service.CoarseGrid;
using Service.Data;

using System;
using System.Collections.Generic;

using Unity.Mathematics;

using UnityEngine;

namespace Service.UIBuildingAreaQuery {
    [EZService]
    public partial interface IUIBuildingAreaQueryService : Framework.Services.IService {
        BuildingAreaQueryServiceData GetCurrentQueryData();

        void ResetCurrentQueries();

        bool TryInitializeFieldOfInfluenceQuery(int entity, bool showUI, bool alwaysUpdate = false);

        bool TryQueryForAllProximityBuffs(int entity, EntityDefinition entityDefinition, bool alwaysUpdate);

        void Tick(float unscaledDeltaTime);

        [Serializable]
        public partial class BuildingAreaQueryServiceData {
            /// <summary>
            /// Each slot is an independent query object; only proximityBuffWorkAreaQuery uses the
            /// resource-aware subclass.
            /// </summary>
            public BuildingAreaQueryData workAreaQuery;
            public BuildingAreaQueryData resourceSlotQuery;
            public BuildingAreaQueryData closestInWorkAreaQuery;
            public ProximityBuffBuildingAreaQueryData proximityBuffWorkAreaQuery;
            public BuildingAreaQueryData proximityBuffingOthersWorkAreaQuery;
            public BuildingAreaQueryData buffTriggerWorkAreaQuery;

            public partial class BuildingAreaQueryData {

                /// <summary>
                /// These injected services are filled by the InjectServicesFor call in the
                /// constructor and are used by every position lookup and query.
                /// </summary>
                [Framework.Services.InjectService]
                protected ICoarseGridService coarseGridService;

                [Framework.Services.InjectService]
                protected Service.Terrain.ITerrainService terrainService;

                [Framework.Services.InjectService]
                protected Service.FieldOfInfluence.IFieldOfInfluenceService fieldOfInfluenceService;

                /// <summary>
                /// Mirrors the subscriptions on onQueryChanged, because an event cannot be checked
                /// for membership or enumerated from here; AddListener and RemoveListener rely on
                /// it to reject duplicates and unknown listeners.
                /// </summary>
                private List<ChangeEvent> listeners;

                public delegate void ChangeEvent();

                private event ChangeEvent onQueryChanged;

                private int entity;
                private int worldArrayIndex;
                private bool queryClosest;
                private bool alwaysUpdate;
                private bool useFieldOfInfluencePositionIfPresent;

                public BuildingAreaQueryData(int entity, int worldArrayIndex, CoarseQuery query, float radius, bool queryClosest = false, bool useFieldOfInfluencePositionIfPresent = true) {
                    listeners = new List<ChangeEvent>();
                    queryResults = new List<CoarseQueryResult>();

                    // Injection must come first, because the services it fills are needed as soon
                    // as any query or position lookup runs.
                    Framework.Core.GetInstance().InjectServicesFor(this, true);

                    this.query = query;
                    this.entity = entity;
                    this.worldArrayIndex = worldArrayIndex;
                    this.queryClosest = queryClosest;
                    this.useFieldOfInfluencePositionIfPresent = useFieldOfInfluencePositionIfPresent;
                    // Always-update starts off whatever the caller wants; it can only be enabled
                    // afterwards through ToggleAlwaysUpdate.
                    alwaysUpdate = false;

                    // The entity's packed world decides where its position comes from. If it is
                    // neither world type, both fields stay null and GetWorldPosition falls back to
                    // the pointer position.
                    EcsWorld packedWorld = EcsWorld.GetPackedWorld(entity, true);
                    if (packedWorld is EZMiscWorld miscWorld) {
                        this.miscWorld = miscWorld;
                    } else if (packedWorld is EZEcsWorld zoneWorld) {
                        this.zoneWorld = zoneWorld;
                    }
                    this.workAreaRadius = radius;
                }

                private CoarseQuery query;

                /// <summary>
                /// The same list is reused and refilled in place by the coarse grid query, so a
                /// caller holding QueryResults sees the new contents after each run.
                /// </summary>
                private List<CoarseQueryResult> queryResults;

                private CoarseQueryResult? closestResult;

                /// <summary>
                /// Reruns at once even if the position has not changed, so listeners see results
                /// for the new query straight away.
                /// </summary>
                public virtual void UpdateQuery(CoarseQuery newQuery) {
                    query = newQuery;
                    ForceUpdate();
                }
                /// <summary>
                /// Refreshes the cached position and queries without the change test that Update
                /// applies.
                /// </summary>
                public void ForceUpdate() {
                    lastWorldPosition = GetWorldPosition();
                    PerformQuery();
                }

                public int Entity => entity;

                public object UserData => query.userData;

                public List<CoarseQueryResult> QueryResults => queryResults;

                public CoarseQueryResult? ClosestResult => closestResult;

                private float workAreaRadius;

                private Vector3 lastWorldPosition;

                /// <summary>
                /// This is the position used by the last query, not a fresh lookup.
                /// </summary>
                public Vector3 CurrentPosition => lastWorldPosition;

                public void ToggleAlwaysUpdate(bool enableAlwaysUpdate) {
                    alwaysUpdate = enableAlwaysUpdate;
                }

                /// <summary>
                /// Meant to be polled. For example, with always-update off and the entity still at
                /// (10, 0, 5), nothing runs and no listener fires. Unity's Vector3 inequality
                /// treats near-identical positions as equal, so tiny drift does not trigger a
                /// query.
                /// </summary>
                public void Update() {
                    Vector3 worldPosition = GetWorldPosition();
                    if (alwaysUpdate || worldPosition != lastWorldPosition) {
                        lastWorldPosition = worldPosition;
                        PerformQuery();
                    }
                }

                /// <summary>
                /// Order of precedence: the pointer while move-field-of-influence mode is active
                /// (if allowed), then the field-of-influence center in a zone world (if allowed and
                /// present), then the zone or misc transform, then the pointer.
                /// </summary>
                private Vector3 GetWorldPosition() {
                    if (fieldOfInfluenceService.IsMoveFieldOfInfluenceModeActive() && useFieldOfInfluencePositionIfPresent) {
                        return terrainService.GetPositionAtPointer();
                    }

                    if (zoneWorld != null) {
                        if (useFieldOfInfluencePositionIfPresent && zoneWorld.HasFieldOfInfluenceComponent(entity)) {
                            return zoneWorld.GetFieldOfInfluenceComponent(entity).center;
                        }

                        return zoneWorld.GetTransformComponent(entity)._position;
                    }

                    if (miscWorld != null) {
                        return miscWorld.GetTransformComponent(entity)._position;
                    }

                    return terrainService.GetPositionAtPointer();
                }

                /// <summary>
                /// In closest mode, listeners fire only when the nearest entity appears, disappears
                /// or becomes a different entity. For example, if the old closest is entity 7 and
                /// the new one is also 7 at another distance, the stored result is replaced but no
                /// event fires.
                /// </summary>
                private void PerformQuery() {
                    if (queryClosest) {
                        if (coarseGridService.QueryNearestEntityInRadius(worldArrayIndex, lastWorldPosition, workAreaRadius, query, out CoarseQueryResult newResult)) {
                            bool changed = false;
                            if (closestResult.HasValue) {
                                changed = closestResult.Value.entity != newResult.entity;
                            } else {
                                changed = true;
                            }
                            closestResult = newResult;
                            if (changed) {
                                onQueryChanged?.Invoke();
                            }
                        } else {
                            bool changed = closestResult.HasValue;
                            closestResult = null;
                            if (changed) {
                                onQueryChanged?.Invoke();
                            }
                        }
                    } else {
                        // In radius mode, listeners fire after every run, even when the results
                        // are the same as before.
                        coarseGridService.QueryRandomEntitiesInRadius(worldArrayIndex, lastWorldPosition, workAreaRadius, 0, query, queryResults);
                        onQueryChanged?.Invoke();
                    }
                }

                /// <summary>
                /// A duplicate is logged and ignored. With triggerImmediately, the listener runs
                /// once right away so it can start from the current results, before it is recorded
                /// in the list.
                /// </summary>
                public void AddListener(ChangeEvent listener, bool triggerImmediately = true) {
                    if (listeners.Contains(listener)) {
                        Debug.LogError("Listener already attached.");
                        return;
                    }

                    onQueryChanged += listener;
                    if (triggerImmediately) {
                        listener();
                    }

                    listeners.Add(listener);
                }

                /// <summary>
                /// Unsubscribes only the listeners that were registered through AddListener.
                /// </summary>
                public void RemoveAllListeners() {
                    for (int i = 0, len = listeners.Count; i < len; ++i) {
                        onQueryChanged -= listeners[i];
                    }
                    listeners.Clear();
                }

                /// <summary>
                /// Does nothing for a listener that was never added.
                /// </summary>
                public void RemoveListener(ChangeEvent listener) {
                    if (!listeners.Contains(listener)) {
                        return;
                    }

                    onQueryChanged -= listener;
                    listeners.Remove(listener);
                }
            }

            /// <summary>
            /// Keeps the relevant resource amounts in an ObservableData so other code can watch
            /// them change, and caches their count, which is 0 when the array is null.
            /// </summary>
            public class ProximityBuffBuildingAreaQueryData : BuildingAreaQueryData {
                private ObservableData<ResourceAmount[]> relevantResources;
                private int relevantResourcesCount;
                private bool checkSpecializationBuff;

                public ObservableData<ResourceAmount[]> RelevantResources => relevantResources;
                public int RelevantResourcesCount => relevantResourcesCount;
                public bool CheckSpecializationBuff => checkSpecializationBuff;

                public ProximityBuffBuildingAreaQueryData(
                    ResourceAmount[] relevantResources,
                    bool checkSpecializationBuff,
                    int entity,
                    int worldArrayIndex,
                    CoarseQuery query,
                    float radius,
                    bool queryClosest = false,
                    bool useFieldOfInfluencePositionIfPresent = true
                ) : base(entity, worldArrayIndex, query, radius, queryClosest, useFieldOfInfluencePositionIfPresent) {
                    this.relevantResources = new ObservableData<ResourceAmount[]>(relevantResources);
                    relevantResourcesCount = relevantResources != null ? relevantResources.Length : 0;
                    this.checkSpecializationBuff = checkSpecializationBuff;
                }

                /// <summary>
                /// This is an overload, not an override; the inherited one-argument UpdateQuery
                /// still works and leaves the resources unchanged. The resources are set before the
                /// base call, so listeners fired by the rerun already see the new values.
                /// </summary>
                public virtual void UpdateQuery(ResourceAmount[] relevantResources, CoarseQuery newQuery) {
                    this.relevantResources.Value = relevantResources;
                    relevantResourcesCount = relevantResources != null ? relevantResources.Length : 0;
                    base.UpdateQuery(newQuery);
                }
            }
        }
    }
}
