/*
 * Shows a warning marker at each interzone vehicle that carries settlers, for as long as the
 * vehicle stays in that filter. Opening the view enables in/out tracking on the filter. Each Tick,
 * when the tracking reports changes, added entities get a pooled marker and removed entities have
 * theirs faded out and returned. interWorldWarnings keeps one marker per entity, and close and
 * reset return all of them at once.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.ECSFilter;
using Service.EntityManager;
using Systems;
using static UserInterface.UIData;
using Uween;
using UnityEngine;

namespace UserInterface
{
    public class UIWorldView_InterWorldWarnings : UIView, IUITickable
    {
        [SerializeField] private RectTransform worldWarningsContainer;
        
        
        [InjectService]
        private IECSFilterService  ecsFilterService;
        
        [InjectService]
        private IEntityManagerService  entityManagerService;

        private string worldWarningUIPath = Path.Join("UI", "Elements", "worldUnitWarning");
        /// <summary>
        /// Maps each vehicle entity to its warning marker.
        /// </summary>
        private Dictionary<int, WorldUI> interWorldWarnings = new();
        private EcsFilter<FilterTransformComponent> vehicleWithSettlersFilter;
        private FilterInOutData filterInOut_vehicleWithSettler;
        
        public override string ViewType => "InterWorldWarnings";
        
        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            vehicleWithSettlersFilter = ecsFilterService.GetInterzoneVehicleWithSettlerFilter();
            // Tick reads the added and removed queues from this data; the field is null when the
            // view is closed.
            filterInOut_vehicleWithSettler = vehicleWithSettlersFilter.EnableInOut(true);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            vehicleWithSettlersFilter = null;
            filterInOut_vehicleWithSettler = null;
            ResetAllInterWorldWarnings();
        }

        public void Tick(float unscaledDeltaTime)
        {
            // HasChanges is checked before any queue is drained, so quiet ticks do no work.
            if (filterInOut_vehicleWithSettler != null && filterInOut_vehicleWithSettler.HasChanges)
            {
                OnVehicleWithSettlersFilterChanged();
            }
        }

        private void OnVehicleWithSettlersFilterChanged()
        {
            if (filterInOut_vehicleWithSettler.HasEntitiesInNewQueue())
            {
                // Additions are handled before removals, and each queue is cleared once its batch
                // is done.
                foreach (int newEntity in filterInOut_vehicleWithSettler.added)
                {
                    AddVehicleWithSettlers(newEntity);
                }
                filterInOut_vehicleWithSettler.ClearAddedQueue();
            }
            
            if (filterInOut_vehicleWithSettler.HasEntitiesInRemovedQueue())
            {
                foreach (int removedEntity in filterInOut_vehicleWithSettler.removed)
                {
                    RemoveVehicleWithSettlers(removedEntity);
                }
                filterInOut_vehicleWithSettler.ClearRemovedQueue();
            }
        }

        private void AddVehicleWithSettlers(int entity)
        {
            // A new marker is placed once at the vehicle's position with the settler icon and
            // warning state, and starts hidden.
            if (!interWorldWarnings.TryGetValue(entity, out WorldUI worldUI))
            {
                EZInterWorld interWorld = entityManagerService.GetInterWorld();
                worldUI = UISpawner<WorldUI>.SpawnUI(worldWarningUIPath, worldWarningsContainer);
                interWorldWarnings.Add(entity, worldUI);
                TransformComponent transformComponent = interWorld.GetTransformComponent(entity);
                worldUI.Setup(entity, transformComponent._position, UIIcons.GetIconSprite("vehicleWithSettlers"), new Bounds(Vector3.zero, Vector3.one), true);
                worldUI.ToggleWarning(true);
                worldUI.AllowToShow(false, false);
            }
            
            // Reached for both new and existing markers, so an entity already in the dictionary is
            // shown again.
            worldUI.AllowToShow(true, true);
        }

        private void RemoveVehicleWithSettlers(int entity)
        {
            if (interWorldWarnings.TryGetValue(entity, out WorldUI worldUI))
            {
                // The dictionary entry is removed only in the hide callback, after the element has
                // gone back to the pool.
                worldUI.HideAnimated(false, ()=>
                {
                    UISpawner<WorldUI>.ReturnUI(worldUI);
                    interWorldWarnings.Remove(entity);
                });
            }
        }

        private void ResetAllInterWorldWarnings()
        {
            // Returns every marker at once without animation.
            foreach (KeyValuePair<int, WorldUI> valuePair in interWorldWarnings)
            {
                UISpawner<WorldUI>.ReturnUI(valuePair.Value);
            }
            interWorldWarnings.Clear();
        }

        public override void ResetView()
        {
            base.ResetView();
            ResetAllInterWorldWarnings();
        }
    }
}
