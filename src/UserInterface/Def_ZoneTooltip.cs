/*
 * Tooltip that shows only a header with the zone's name, icon and color. ParseData looks up the
 * zone metadata and icon by zone id, and CreateTooltipHeader then uses them. The content stays
 * empty apart from what the base class adds.
 */
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings;
using Service.Asset;
using Service.GameDirector;
using Service.Radiation;
using Service.SessionOptions;
using Service.Zone;
using SharedData;
using UnityEngine;
using UserInterface;

namespace UserInterface
{
    public class UIDef_ZoneTooltipData : UITooltipDataBase
    {
        /// <summary>The zone's id.</summary>
        public int zoneID;
    }


    public class UIDef_ZoneTooltip : UIDef_TooltipBase
    {
        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IAssetService assetService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private IZoneService zoneService;


        private UIDef_ZoneTooltipData currentData;

        private IZoneService.ZoneMetaData zoneMeta;
        private Sprite zoneIcon;

        private UIHeader header;


        public UIDef_ZoneTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }


        /// <summary>
        /// Besides storing the data, fetches the metadata and icon here, so the header built
        /// afterwards has them.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ZoneTooltipData tdata)
            {
                currentData = tdata;
                zoneMeta = zoneService.GetZoneMetaData(currentData.zoneID);
                zoneIcon = assetService.GetZoneIcon(zoneMeta.IconID);
                return true;
            }

            return false;
        }


        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddHeaderIcon("header_tooltip", zoneMeta.ZoneName, zoneIcon, zoneMeta.Color);
        }


        /// <summary>
        /// Adds nothing; the footer texts and any appended definitions still come from the base
        /// class.
        /// </summary>
        protected override void CreateTooltipContent(object data = null)
        {
        }


        public override void OnDispose()
        {
            base.OnDispose();

            // Drops the cached metadata and icon along with the base cleanup.
            zoneMeta = null;
            zoneIcon = null;
        }
    }
}
