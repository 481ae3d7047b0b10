/*
 * Lists the player's zones in a recycling scroll view. The zone list is read once in CreateUI, and
 * its count sets the row count. OnUpdateItem maps each row index to a zone ID and fills the row
 * from that zone's metadata. No subscription is made here, so the row count is fixed when the view
 * is created.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Zone;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_ZoneOverview : UIDefinitionEZ2
    {
        [InjectService]
        IZoneService zoneService;

        [InjectService]
        Service.Asset.IAssetService assetService;

        private UIZoneOverviewOutput prefab;

        private List<int> zones;

        public UIDef_ZoneOverview(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// Loaded on first access and cached while the reference stays non-null.
        /// </summary>
        private UIZoneOverviewOutput Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = UIPrefabLoader.LoadUIElement("zoneOverviewOutput").GetComponent<UIZoneOverviewOutput>();
                }
                return prefab;
            }
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Holds the observable's value at creation time; OnUpdateItem indexes into it.
            zones = zoneService.GetAllPlayerZones().Value;

            AddPooledScrollView<UIZoneOverviewOutput>(Prefab, zones.Count, OnUpdateItem);
        }

        private void OnUpdateItem(UnityEngine.EventSystems.UIBehaviour item, int dataIndex)
        {
            UIZoneOverviewOutput zoneOverviewOutput = (UIZoneOverviewOutput)item;

            // dataIndex stays below the count given to the scroll view, which is zones.Count at
            // creation.
            var metaData = zoneService.GetZoneMetaData(zones[dataIndex]);

            zoneOverviewOutput.Setup(metaData);
        }
    }
}
