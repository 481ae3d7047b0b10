/*
 * Draws markers for the selected interzone units: one on each unit, a destination marker at the
 * last path node while the unit has the MOVING tag, a preview marker at its path preview position,
 * and one marker per remaining patrol waypoint. Each Tick drains the selected-units filter's
 * in/out queues. Adding a unit spawns its marker and registers five subscriptions (transform,
 * MOVING tag, patrol, path and path preview) whose callbacks keep the other markers current.
 * Removing a unit cancels those subscriptions and returns every marker tied to it. All markers
 * come from the UISpawner pool and are kept in dictionaries keyed by entity id.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Systems;
using UnityEngine;
using Uween;

namespace UserInterface
{
    public partial class UIWorldView_SelectionInfo : UIView, IUITickable
    {
        [SerializeField] private RectTransform worldInfoContainer;
        
        [InjectService]
        private IECSFilterService  ecsFilterService;

        [InjectService]
        private IEntityManagerService  entityManagerService;
        
        private string unitMarkerPath = Path.Join("UI", "Elements", "worldUnitMarker");
        /// <summary>
        /// One marker per selected unit, moved by OnUnitMoved.
        /// </summary>
        private Dictionary<int, WorldUI> selectedUnitsMarker = new Dictionary<int, WorldUI>();
        
        private string destinationMarkerPath = Path.Join("UI", "Elements", "worldDestinationMarker");
        private Dictionary<int, WorldUI> destinationMarkers = new Dictionary<int, WorldUI>();

        /// <summary>
        /// For each entity, index 0 is the waypoint after the current one, and later waypoints
        /// follow in order.
        /// </summary>
        private Dictionary<int, List<WorldUI>> patrolMarkers = new Dictionary<int, List<WorldUI>>();
        
        private string destinationPreviewMarkerPath = Path.Join("UI", "Elements", "worldDestinationPreviewMarker");
        private Dictionary<int, WorldUI> destinationPreviewMarkers = new Dictionary<int, WorldUI>();
        
        /// <summary>
        /// Five subscriptions per selected unit; RemoveSelectedUnit cancels all of them, so their
        /// order in the array does not matter.
        /// </summary>
        private Dictionary<int, IUnsubscribable[]> selectedUnitsSubscriptions = new Dictionary<int, IUnsubscribable[]>();
        private EcsFilter<FilterTransformComponent> selectedUnitsFilter;
        private FilterInOutData filterInOut_selectedUnits;
        
        public override string ViewType => "SelectedUnits";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            interWorld = entityManagerService.GetInterWorld();
            selectedUnitsFilter = ecsFilterService.GetInterzoneSelectedUnitsFilter();
            filterInOut_selectedUnits = selectedUnitsFilter.EnableInOut(true);
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            // Nulled when closing starts, so Tick stops draining while the close runs; the
            // remaining state is released in OnCloseViewFinished.
            filterInOut_selectedUnits = null;
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            selectedUnitsFilter = null;
            // The dictionary is cleared and the markers are returned without animation.
            selectedUnitsSubscriptions.Clear();
            ResetSelectedUnitsFilter();
        }

        public void Tick(float unscaledDeltaTime)
        {
            // Runs every Tick without a change check; the queue checks inside gate the work.
            if (filterInOut_selectedUnits != null)
            {
                OnSelectedUnitsFilterChanged();
            }
        }

        private void OnSelectedUnitsFilterChanged()
        {
            if (filterInOut_selectedUnits.HasEntitiesInNewQueue())
            {
                foreach (int newEntity in filterInOut_selectedUnits.added)
                {
                    AddSelectedUnit(newEntity);
                }
                filterInOut_selectedUnits.ClearAddedQueue();
            }
            
            if (filterInOut_selectedUnits.HasEntitiesInRemovedQueue())
            {
                foreach (int removedEntity in filterInOut_selectedUnits.removed)
                {
                    RemoveSelectedUnit(removedEntity);
                }
                filterInOut_selectedUnits.ClearRemovedQueue();
            }
        }

        private void AddSelectedUnit(int entity)
        {
            TransformComponent transform = interWorld.GetTransformComponent(entity);
            // A unit that is selected again reuses its marker if the marker is still in the
            // dictionary.
            if (!selectedUnitsMarker.TryGetValue(entity, out WorldUI worldUI))
            {
                worldUI = UISpawner<WorldUI>.SpawnUI(unitMarkerPath, worldInfoContainer);
                selectedUnitsMarker.Add(entity, worldUI);
            }
            // Reused and new markers go through the same hide-then-show calls.
            worldUI.HideAnimated(true, null);
            worldUI.AllowToShow(true, true);
            // The unit's render bounds are used when it has them, and a unit cube otherwise.
            if (interWorld.HasRenderComponent(entity, out RenderComponent renderComponent))
            {
                worldUI.Setup(entity, transform._position, null, renderComponent.bounds, false);
            }
            else
            {
                worldUI.Setup(entity, transform._position, null, new Bounds(Vector3.zero, Vector3.one), false);
            }
            
            // The option asks for the creation callback when the component is already present, so
            // markers are placed as soon as the unit is selected. OnUnitMoved serves as both the
            // creation and the change callback.
            IUnsubscribable transformSub = dataService.SubscribeToComponent<TransformComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnUnitMoved,
                OnUnitMoved);
            // MOVING is the same tag OnPathChanged checks. A change to it re-evaluates the
            // destination marker using the current path component.
            IUnsubscribable movementSub = dataService.SubscribeToTags(this, entity, EntityTagBits.MOVING, (_entity, _setTags, _unsetTags) =>
            {
                OnPathChanged(_entity, interWorld.GetPathComponent(_entity));
            });
            // OnPatrolEnded is passed as the removal callback and fades out every waypoint marker.
            IUnsubscribable patrolSub =
                dataService.SubscribeToComponent<PatrolComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnPatrolChanged, OnPatrolChanged, OnPatrolEnded);
            IUnsubscribable pathCompSub = dataService.SubscribeToComponent<PathComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnPathChanged,
                OnPathChanged);
            IUnsubscribable pathPreviewSub = dataService.SubscribeToComponent<PathPreviewComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnPathPreviewChanged,
                OnPathPreviewChanged);
            
            // Dictionary.Add throws on a duplicate key, so an entity must be removed before it is
            // added again.
            selectedUnitsSubscriptions.Add(entity, new IUnsubscribable[]{transformSub, movementSub, pathCompSub, pathPreviewSub, patrolSub});
        }

        private void OnPatrolEnded(int entity)
        {
            ReturnAll(entity, patrolMarkers, true);
        }

        private void OnPatrolChanged(int entity, PatrolComponent patrolComponent)
        {
            if (!patrolMarkers.TryGetValue(entity, out List<WorldUI> waypoints))
            {
                waypoints = new List<WorldUI>();
                patrolMarkers.Add(entity, waypoints);
            }

            int counter = 0;
            // Covers the waypoints after currentWaypointIndex. For example, with 5 waypoints and
            // index 1, waypoints 2, 3 and 4 give three markers; if 4 markers are cached, the first
            // three are reused and the fourth is returned below.
            for (int i = patrolComponent.currentWaypointIndex + 1, length = patrolComponent.waypoints.Length; i < length; i++)
            {
                WorldUI worldUI;
                if (counter < waypoints.Count)
                {
                    worldUI = waypoints[counter];
                    worldUI.Setup(entity, patrolComponent.waypoints[i], null,
                        interWorld.GetRenderComponent(entity).bounds,
                        false);
                }
                else
                {
                    worldUI = UISpawner<WorldUI>.SpawnUI(destinationMarkerPath, worldInfoContainer);
                    worldUI.Setup(entity, patrolComponent.waypoints[i], null,
                        interWorld.GetRenderComponent(entity).bounds,
                        false);
                    // Only newly spawned waypoint markers go through hide-then-show; reused ones
                    // are just set up again.
                    worldUI.HideAnimated(true, null);
                    worldUI.AllowToShow(true, true);
                    waypoints.Add(worldUI);
                }

                counter++;
            }
            
            // Surplus markers are returned from the end without animation.
            for (int i = waypoints.Count - 1; i >= counter; --i)
            {
                WorldUI worldUI = waypoints[i];
                UISpawner<WorldUI>.ReturnUI(worldUI);
                waypoints.Remove(worldUI);
            }
        }

        private void OnPathPreviewChanged(int entity, PathPreviewComponent pathPreviewComp)
        {
            Vector3 pos = pathPreviewComp.previewPosition;
            // The preview marker is spawned and sized once; later changes only move it.
            if (!destinationPreviewMarkers.TryGetValue(entity, out WorldUI worldUI))
            {
                worldUI = UISpawner<WorldUI>.SpawnUI(destinationPreviewMarkerPath, worldInfoContainer);
                destinationPreviewMarkers.Add(entity, worldUI);
                if (interWorld.HasRenderComponent(entity, out RenderComponent renderComponent))
                {
                    worldUI.Setup(entity, pos, null, renderComponent.bounds, false);
                }
                else
                {
                    worldUI.Setup(entity, pos, null, new Bounds(Vector3.zero, Vector3.one), false);
                }
            }
            else
            {
                worldUI.SetWorldPosition(pos);
            }
        }

        private void OnUnitMoved(int entity, TransformComponent transformComp)
        {
            if (selectedUnitsMarker.TryGetValue(entity, out WorldUI worldUI))
            {
                worldUI.SetWorldPosition(transformComp._position);
            }
        }

        private void RemoveSelectedUnit(int entity)
        {
            // The indexer throws if the entity has no subscriptions, so each removal must match an
            // earlier AddSelectedUnit.
            IUnsubscribable[] subs = selectedUnitsSubscriptions[entity];
            for (int i = 0, length = subs.Length; i < length; i++)
            {
                subs[i].Unsubscribe();
            }
            selectedUnitsSubscriptions.Remove(entity);
            // The unit and destination markers fade out, while the preview and patrol markers are
            // returned at once.
            ReturnUI(entity, selectedUnitsMarker, true);
            ReturnUI(entity, destinationMarkers, true);
            ReturnUI(entity, destinationPreviewMarkers, false);
            ReturnAll(entity, patrolMarkers, false);
        }
        
        private void ReturnAll(int entity, Dictionary<int, List<WorldUI>> cache, bool hideAnimated)
        {
            // On the animated path the cache entry is removed immediately and each element is
            // returned later, in its own hide callback.
            if (cache.TryGetValue(entity, out var worldUIs))
            {
                if (hideAnimated)
                {
                    for (int i = 0, length = worldUIs.Count; i < length; i++)
                    {
                        WorldUI worldUI = worldUIs[i];
                        // worldUI is declared inside the loop, so each callback captures its own
                        // element.
                        worldUI.HideAnimated(false, () => UISpawner<WorldUI>.ReturnUI(worldUI));
                    }
                }
                else
                {
                    UISpawner<WorldUI>.ReturnCollection(ref worldUIs, false);
                }
                cache.Remove(entity);
            }
        }

        private void ReturnUI(int entity, Dictionary<int, WorldUI> cache, bool hideAnimated)
        {
            if (cache.TryGetValue(entity, out WorldUI worldUI))
            {
                if (hideAnimated)
                {
                    // On the animated path the entry stays in the dictionary until the hide
                    // callback runs.
                    worldUI.HideAnimated(false, () =>
                    {
                        UISpawner<WorldUI>.ReturnUI(worldUI);
                        cache.Remove(entity);
                    });
                    return;
                }

                UISpawner<WorldUI>.ReturnUI(worldUI);
                cache.Remove(entity);
            }
        }


        /// <summary>
        /// The MOVING tag controls whether a destination marker exists. The marker goes to the last
        /// path node, so the path must have at least one node while the tag is set.
        /// </summary>
        private void OnPathChanged(int entity, PathComponent pathComponent)
        {
            // The destination marker is set up again on every path change while the unit has the
            // MOVING tag, and faded out otherwise.
            if (interWorld.HasTagAll(entity, EntityTagBits.MOVING))
            {
                if (!destinationMarkers.TryGetValue(entity, out WorldUI worldUI))
                {
                    worldUI = UISpawner<WorldUI>.SpawnUI(destinationMarkerPath, worldInfoContainer);
                    destinationMarkers.Add(entity, worldUI);
                }
                
                // The marker goes to the final node of the path and uses the unit's render bounds.
                worldUI.Setup(entity, pathComponent.nodes[pathComponent.nodes.Count - 1], null, interWorld.GetRenderComponent(entity).bounds, false);
                worldUI.HideAnimated(true, null);
                worldUI.AllowToShow(true, true);
            }
            else
            {
                ReturnUI(entity, destinationMarkers, true);
            }
        }

        private void ResetSelectedUnitsFilter()
        {
            // Returns every marker without animation and empties each cache.
            ReturnAllUIs(selectedUnitsMarker);
            ReturnAllUIs(destinationMarkers);
            ReturnAllUIs(destinationPreviewMarkers);
            
            foreach (KeyValuePair<int, List<WorldUI>> pair in patrolMarkers)
            {
                List<WorldUI> waypoints = pair.Value;
                UISpawner<WorldUI>.ReturnCollection(ref waypoints, false);
            }
            patrolMarkers.Clear();
        }

        private void ReturnAllUIs(Dictionary<int, WorldUI> cache)
        {
            foreach (KeyValuePair<int, WorldUI> valuePair in cache)
            {
                UISpawner<WorldUI>.ReturnUI(valuePair.Value);
            }
            cache.Clear();
        }

        public override void ResetView()
        {
            base.ResetView();
            ResetSelectedUnitsFilter();
        }
    }
}
