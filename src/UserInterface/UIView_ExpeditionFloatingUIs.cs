/*
 * Keeps one pooled floating marker for each entity that has both ExpeditionFloatingUIComponent and
 * TransformComponent. Opening the view builds an ECS filter with in/out tracking on the inter
 * world. Each Tick with changes then sets up markers for entities that were added and hides,
 * returns and forgets markers for entities that were removed. Clicking a marker sends every
 * selected unit to that entity's interaction group. Closing and resetting return all markers
 * without animation and drop the filter.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.Expedition;
using Systems;
using UnityEngine;

namespace UserInterface
{
   public partial class UIView_ExpeditionFloatingUIs : UIView, IUITickable
   {
      /*******************************  SERVICES  ********************************/
      [InjectService]
      private IEntityManagerService entityManagerService;

      [InjectService]
      private IExpeditionService expeditionService;

      [InjectService]
      private IECSFilterService ecsFilterService;

      [InjectService]
      private IAssetService assetService;


      /*******************************  VARIABLES  *******************************/
      [SerializeField]
      private RectTransform container;

      /// <summary>
      /// Resource path of the marker prefab that UISpawner pools.
      /// </summary>
      private string uiPath = Path.Join("UI", "Elements", "worldInfo_floatingUI");

      /// <summary>
      /// Maps each entity to its marker. Entries leave only after a hide animation completes or
      /// through ReturnAll.
      /// </summary>
      private Dictionary<int, WorldUI> uis = new Dictionary<int, WorldUI>();

      private EcsFilter<FilterTransformComponent> uiFilter;
      /// <summary>
      /// Null while the view is closed, which is what Tick checks.
      /// </summary>
      private FilterInOutData uiFilter_InOut;

      /******************************** METHODS ************************************/

      public override string ViewType => "FLOATINGUIS";

      /// <summary>
      /// Does nothing while closed or when the filter reports no changes.
      /// </summary>
      public void Tick(float unscaledDeltaTime)
      {
         if (uiFilter_InOut != null && uiFilter_InOut.HasChanges)
         {
            UpdateUIs();
         }
      }

      private void UpdateUIs()
      {
         if (uiFilter_InOut.HasEntitiesInNewQueue())
         {
            foreach (int entity in uiFilter_InOut.added)
            {
               TransformComponent  transformComponent         = interWorld.GetTransformComponent(entity);
               ExpeditionFloatingUIComponent expeditionFloatingUIComponent = interWorld.GetExpeditionFloatingUIComponent(entity);

               // An entity already in the map reuses its marker. A new one is spawned and kept
               // hidden until it has been set up.
               if (!uis.TryGetValue(entity, out WorldUI worldUI))
               {
                  worldUI = UISpawner<WorldUI>.SpawnUI(uiPath, this.container);
                  uis.Add(entity, worldUI);

                  worldUI.AllowToShow(false, false);
               }

               worldUI.Setup(entity, transformComponent._position, (assetService.GetSprite(expeditionFloatingUIComponent.iconHash)), interWorld.GetRenderComponent(entity).bounds, true);

               // The lambda captures this entity, so each marker targets its own interactable.
               worldUI.SetClickCallback(() => SendUnitsToInteractable(entity));
               worldUI.AllowToShow();
               // The subscription only syncs the marker's interactable flag and is set to end when
               // the component is removed.
               dataService.SubscribeToComponent<ExpeditionFloatingUIComponent>(this, entity, OptionsComponentSubscription.unsubscribeOnRemoval,
                  (_entity, _comp) =>
                  {
                     worldUI.SetInteractable(_comp.isInteractable);
                  });
            }
            // Clearing the queue stops the same entities from being handled again on the next
            // tick.
            uiFilter_InOut.ClearAddedQueue();
         }

         if (uiFilter_InOut.HasEntitiesInRemovedQueue())
         {
            foreach (int entity in uiFilter_InOut.removed)
            {
               if (uis.TryGetValue(entity, out WorldUI worldUI))
               {
                  // The marker stays in the map until the hide animation's callback returns it to
                  // the pool.
                  worldUI.HideAnimated(false, () =>
                  {
                     UISpawner<WorldUI>.ReturnUI(worldUI);
                     uis.Remove(entity);
                  });
               }
            }

            uiFilter_InOut.ClearRemovedQueue();
         }
      }

      /// <summary>
      /// Reads the target's interactable component once and passes it along for each unit in the
      /// interzone selection filter.
      /// </summary>
      private void SendUnitsToInteractable(int targetEntity)
      {
         POIInteractableComponent poiInteractableComponent = interWorld.GetPOIInteractableComponent(targetEntity);

         foreach((int, FilterTransformComponent) valueTuple in ecsFilterService.GetInterzoneSelectedUnitsFilter())
         {
            int entity = valueTuple.Item1;

            this.expeditionService.SendUnitToInteractionGroup(entity, targetEntity, poiInteractableComponent);
         }
      }

      protected override void OnOpenViewStarted(object data = null)
      {
         base.OnOpenViewStarted(data);

         interWorld = entityManagerService.GetInterWorld();
         
         uiFilter         = interWorld.Filter<ExpeditionFloatingUIComponent>().Inc<TransformComponent>().End<FilterTransformComponent>();
         uiFilter_InOut   = uiFilter.EnableInOut();
      }

      /// <summary>
      /// Returns markers immediately, without hide animations, and empties the map.
      /// </summary>
      private void ReturnAll()
      {
         foreach (var worldUI in uis.Values)
         {
            UISpawner<WorldUI>.ReturnUI(worldUI);
         }

         uis.Clear();
      }

      protected override void OnCloseViewStarted()
      {
         base.OnCloseViewStarted();

         ReturnAll();

         // With the in/out data cleared, Tick stops processing until the next open rebuilds the
         // filter.
         uiFilter            = null;
         uiFilter_InOut      = null;
      }

      public override void ResetView()
      {
         base.ResetView();

         ReturnAll();

         uiFilter = null;
         uiFilter_InOut = null;
         // Also drops the world reference, which OnOpenViewStarted fetches again.
         interWorld = null;
      }
   }
}
