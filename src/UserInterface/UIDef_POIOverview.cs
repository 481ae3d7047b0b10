/*
 * Lists the POIs the player can act on in a pooled scroll view and marks one of them as
 * highlighted. CreateUI collects the qualifying entities once into pois and sizes the list to
 * match; the list does not refresh itself afterwards. The static highlight methods redraw the rows
 * of the most recently created instance, so they need CreateUI to have run first.
 */
using Backtrace.Unity.Model;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using OdinSerializer;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.POI;
using Service.Zone;
using SharedData.Data.POIs;
using System.Collections.Generic;
using Components;
using Systems;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_POIOverview : UIDefinitionEZ2
    {
        [InjectService]
        private IECSFilterService ecsFilterService;

        [InjectService] private IEntityManagerService entityManagerService;

        private UIPOIOverviewOutput prefab;
        private UIPOIOverviewOutput Prefab
        {
            get
            {
                if (prefab == null)
                    prefab = UIPrefabLoader.LoadUIElement("poiOverviewOutput").GetComponent<UIPOIOverviewOutput>();
                return prefab;
            }
        }

        private static UIDef_POIOverview _instance;

        private GMPooledScrollView scrollView;
        /// <summary>
        /// Entity IDs in the order the filter returned them; a row index maps straight into this
        /// list.
        /// </summary>
        private List<int> pois;

        public UIDef_POIOverview(UIDefinitionContainer container, object data = null)
            : base(container, data)
        {

        }

        public int POICount => pois.Count;

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            _instance = this;

            pois = new List<int>();

            var interWorld = entityManagerService.GetInterWorld();
            foreach (var entityTransformFilter in ecsFilterService.GetPOIs())
            {
                var entity = entityTransformFilter.Item1;
                ref var pc = ref interWorld.GetPOIComponent(entity);
                ref var inventory = ref interWorld.GetPOIInventoryComponent(entity);

                // Undiscovered sites are left out, and completed ones only stay while they still
                // hold goods.
                if (pc.poiState == POIState.UNDISCOVERED)
                {
                    continue;
                }

                if (pc.poiState == POIState.COMPLETED && inventory.HasResources() == false)
                {
                    continue;
                }

                // Only POIs with metadata are listed, even when their state would qualify.
                if (pc.hasMetadata)
                    pois.Add(entity);
            }

            scrollView = AddPooledScrollView<UIPOIOverviewOutput>(Prefab, pois.Count, OnUpdateItem);
        }

        private void OnUpdateItem(UIBehaviour item, int dataIndex)
        {
            var outputItem = item as UIPOIOverviewOutput;
            var entity = pois[dataIndex];

            // The highlight flag is recomputed from the static field on every row refresh.
            outputItem.Setup(entity, _currentHighlightedPOI == entity);
        }

        /// <summary>
        /// Shared by all instances, and set to 0 when the highlight is removed.
        /// </summary>
        private static int _currentHighlightedPOI;

        public static void SetPOIHighlighted(int poiEntity)
        {
            _currentHighlightedPOI = poiEntity;
            _instance.scrollView.UpdateAllDisplayedItems();
        }

        public static void RemovePOIHighlight(int poiEntity)
        {
            // Only the POI that is currently highlighted can clear the highlight, so a late call
            // for an older POI leaves a newer highlight in place.
            if (_currentHighlightedPOI == poiEntity)
            {
                _currentHighlightedPOI = 0;
                _instance.scrollView.UpdateAllDisplayedItems();
            }
        }
    }
}
