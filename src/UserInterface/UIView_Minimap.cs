/*
 * Shows the minimap panel with a header for the current zone and a row of navigation buttons.
 * Initialization wires each button to open a named in-game view and attaches a short tooltip to
 * it. Opening the view spawns the minimap and zone-info definitions, and closing or resetting
 * removes them. Ping data broadcast to the view is applied only while a minimap definition exists.
 * Zone changes and zone-metadata changes both go to UpdateInfo, which picks one of three header
 * states from fog-of-war and player occupation.
 */
#region

using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Localization;
using Service.UI;
using Service.Zone;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

#endregion

namespace UserInterface
{
    public class UIView_Minimap : UIViewZone
    {
        #region FIELDS SERIALIZED

        [InjectService] private IAssetService assetService;
        [InjectService] private ILocalizationService localizationService;

        [SerializeField] private UIMinimap minimap;

        [SerializeField] private RectTransform zoneInfoOutput;

        [Header("Area Header")]
        [SerializeField]
        private GMImageComponent zoneIconOutput;

        [SerializeField] private UITextComponent label;
        [SerializeField] private UIZoneRadiation zoneRadiation;
        [SerializeField] private GameObject zoneRadiationContainer;

        [Header("Navigation")]
        [SerializeField]
        private UIButton zoneOverviewButton;
        [SerializeField] private UIButton poiOverviewButton;
        [SerializeField] private UIButton researchButton;
        [SerializeField] private UIButton tradeRoutesButton;
        [SerializeField] private UIButton eventsOverviewButton;
        [SerializeField] private UIButton statisticsButton;

        #endregion

        #region FIELDS

        /// <summary>
        /// Holds the definition spawned at open. Null means the view is closed or reset, and
        /// BroadcastDataToView uses that to drop ping data.
        /// </summary>
        private UIDef_Minimap_Default minimapDefinition;

        public override string ViewType => "Minimap";

        #endregion

        #region METHODS

        protected override void OnInitialize()
        {
            base.OnInitialize();

            //NAVIGATION
            zoneOverviewButton.OnClick.AddListener(() =>
                                                       uiService.OpenView(CanvasType.Ingame, "ZoneOverview"));
            SetTooltip(zoneOverviewButton, -1294041996);


            poiOverviewButton.OnClick.AddListener(() =>
                                                      uiService.OpenView(CanvasType.Ingame, "POIOverview"));
            SetTooltip(poiOverviewButton, -94435547);


            researchButton.OnClick.AddListener(() =>
                                                   uiService.OpenView(CanvasType.Ingame, "Research"));
            SetTooltip(researchButton, 1513105944);

            tradeRoutesButton.OnClick.AddListener(() =>
                                                      uiService.OpenView(CanvasType.Ingame, "TradeRouteOverview"));
            SetTooltip(tradeRoutesButton, -1602701657);

            eventsOverviewButton.OnClick.AddListener(() =>
                                                         uiService.OpenView(CanvasType.Ingame, "EventsOverview"));
            SetTooltip(eventsOverviewButton, 677988785);
            
            statisticsButton.OnClick.AddListener(() =>
                                                     uiService.OpenView(CanvasType.Ingame, "Statistics"));
            SetTooltip(statisticsButton, 718771750);
            
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            
            // Spawned on every open and cleared again in OnCloseViewFinished and ResetView, so
            // each open works on a fresh definition.
            minimapDefinition = minimap.SpawnDefinition<UIDef_Minimap_Default>();
            
            zoneInfoOutput.SpawnDefinition<UIDef_ZoneInfo>();
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);

            // Pings that arrive before the view opens or after it closes are discarded, not kept
            // for later.
            if (minimapDefinition == null)
            {
                return;
            }

            // Only MinimapPingData is acted on; any other payload passes through here with no
            // effect beyond the base call.
            switch (data)
            {
                case MinimapPingData pings:
                    {
                        // The add and remove lists are independent and either may be null. Within
                        // one message all additions are processed before any removals.
                        if (pings.addPings != null)
                        {
                            for (int i = 0, c = pings.addPings.Count; i < c; i++)
                            {
                                Vector3 pos = pings.addPings[i];
                                minimapDefinition.AddPingAtPosition(pos);
                            }
                        }
                
                        if (pings.removePings != null)
                        {
                            for (int i = 0, c = pings.removePings.Count; i < c; i++)
                            {
                                Vector3 pos = pings.removePings[i];
                                minimapDefinition.RemovePingAtPosition(pos);
                            }
                        }
                        break;
                    }
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // Closing also resets the radiation UI, which ResetView leaves as it is.
            minimap.HideZoneOutline();
            minimap.ResetDefinition();
            minimapDefinition = null;
            
            zoneInfoOutput.DespawnDefinition();
            zoneRadiation.ResetUI();
        }

        public override void ResetView()
        {
            base.ResetView();
            
            // Clears the definitions the same way close does, but leaves the zone outline and
            // radiation UI untouched.
            minimap.ResetDefinition();
            minimapDefinition = null;
            
            zoneInfoOutput.DespawnDefinition();
        }

        /// <summary>
        /// UpdateInfo reads the zone from the base class's currentZoneID rather than from this
        /// argument.
        /// </summary>
        protected override void OnZoneChanged(int newZoneID)
        {
            UpdateInfo();
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            UpdateInfo();
        }

        /// <summary>
        /// The outline is shown for the current zone in every case. Fog not removed gives a grey
        /// placeholder label with icon, radiation and zone info hidden. A revealed zone the player
        /// does not occupy gives a placeholder label in the default colour, with zone info and
        /// radiation shown but no icon. An occupied zone shows its name, its coloured icon and all
        /// info.
        /// </summary>
        private void UpdateInfo()
        {
            minimap.ShowOutlineForZone(currentZoneID);

            var meta = zoneService.GetZoneMetaData(currentZoneID);

            // Returns early so the fogged state never reaches the radiation Setup calls below.
            if (!meta.IsFogOfWarRemoved())
            {
                localizationService.Localize(1732806321, label);
                label.color = Color.grey;
                zoneIconOutput.gameObject.SetActive(false);
                // Radiation is reset before its container is hidden, so it is cleared rather than
                // left holding the previous zone.
                zoneRadiation.ResetUI();
                zoneRadiationContainer.SetActive(false);
                zoneInfoOutput.gameObject.SetActive(false);
                return;
            }

            if (!meta.IsZoneOccupiedByPlayer())
            {
                localizationService.Localize(915499476, label);
                label.color = UIManager.UISettings.GetColor("text-default");
                zoneIconOutput.gameObject.SetActive(false);
                zoneInfoOutput.gameObject.SetActive(true);

                zoneRadiation.Setup(currentZoneID);
                zoneRadiationContainer.SetActive(true);
            }
            else
            {
                label.SetText(meta.ZoneName);
                label.color = UIManager.UISettings.GetColor("text-default");
                zoneIconOutput.gameObject.SetActive(true);
                zoneIconOutput.color = meta.Color;
                // The icon is tinted with the zone's metadata colour and its sprite is looked up
                // by the zone's IconID.
                zoneIconOutput.sprite = assetService.GetZoneIcon(meta.IconID);
                zoneInfoOutput.gameObject.SetActive(true);

                zoneRadiation.Setup(currentZoneID);
                zoneRadiationContainer.SetActive(true);
            }
        }

        /// <summary>
        /// Builds a TooltipData anchored to the button's RectTransform, using the short tooltip
        /// definition with the given localization hash as its text.
        /// </summary>
        private void SetTooltip(UIButton uiElement, int locaHash)
        {
            uiElement.SetTooltipData(new TooltipData(uiElement.transform as RectTransform,
                                                     typeof(UIDef_ShortTooltip),
                                                     new UIDef_ShortTooltipData
                                                     {locaHash = locaHash}));
        }

        #endregion
    }
}
