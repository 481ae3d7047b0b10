/*
 * Pooled, ticked panel for one event: a header that opens the events overview, spawned goal and
 * reward lists, a target button for zone events, and a countdown. Setup fills everything from the
 * event; for zone events and zone-entity events the target shows zone icon, colors and name, and
 * clicking it focuses either the zone's town center or the entity with the camera. Tick refreshes
 * the remaining time and shows the icon animation only while the pointer is over the header.
 * ResetPooledUI despawns the goals and hides that animation before the panel is reused.
 */
using GentlyUI.Core;
using GentlyUI.UIElements;
using Framework.Services;
using Service.EventService.Events;
using GentlyUI.ModularUI;
using Service.Zone;
using Service.Asset;
using Service.UI;
using UnityEngine.Events;
using Service.IngameUI;
using Service.GameplayCamera;
using UnityEngine;
using Service.Input;
using GentlyUI;

namespace UserInterface
{
    public class UIEventOutput : UIBaseEZ2, IPooledUIResetter, IUITickable
    {
        [InjectService] private Service.Localization.ILocalizationService localizationService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.IngameUI.IIngameUIService ingameUIService;
        [InjectService] private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService] private Service.Input.IInputService inputService;

        [SerializeField] private UIButton header, targetOutput;
        [SerializeField] private GMAnimatedContainer iconAnim;
        [SerializeField] private GMImageComponent targetBackground, targetSubBackground;
        [SerializeField] private RectTransform goalsContainer;
        
        [SerializeField, Header("Rewards")] private UITextComponent rewardsHeadline;
        [SerializeField] private GameObject rewardsMain;
        [SerializeField] private RectTransform rewardsContainer;

        [SerializeField, Header("Timer")] private UITextComponent timerOutput;

        private GeneralEvent generalEvent;

        public override void Initialize()
        {
            base.Initialize();
            targetOutput.Initialize();
            iconAnim.Initialize();
            // Hidden immediately so that a fresh panel starts without the hover icon until Tick
            // sees the pointer over the header.
            iconAnim.HideContainer(true);
        }

        public void Setup(GeneralEvent generalEvent)
        {
            this.generalEvent = generalEvent;
            // When the event has no localization pack, 0 is passed as the title hash.
            header.SetLabel(localizationService.GetLocalization(generalEvent.currenLocalizationPack?.title ?? 0));
            header.SetClickCallback(() =>
            {
                // Clicking the header opens the "EventsOverview" view on the ingame canvas,
                // passing this event.
                uiService.OpenView(CanvasType.Ingame, "EventsOverview", generalEvent);
            });

            // Goals are spawned into goalsContainer, which ResetPooledUI despawns.
            UIDefinitionSpawner.SpawnDefinition<UIDef_EventGoals>(goalsContainer, new UIDef_EventGoalsData
            { 
                generalEvent = generalEvent
            });

            if (generalEvent is ZoneEvent zoneEvent)
            {
                IZoneService.ZoneMetaData zoneMetaDatas = zoneService.GetZoneMetaData(zoneEvent.zoneId);
                // Zone metadata supplies the icon, the primary color, the secondary color used as
                // background, and the zone name used as tooltip text.
                UpdateTargetUI(
                    assetService.GetZoneIcon(zoneMetaDatas.IconID),
                    zoneMetaDatas.Color, 
                    zoneMetaDatas.SecondaryColor,
                    zoneMetaDatas.ZoneName);
                targetOutput.SetClickCallback(() =>
                {
                    ingameUIService.FocusTownCenter(zoneEvent.zoneId);
                });
                targetOutput.ToggleUI(true);
            }
            else if (generalEvent is ZoneEntityEvent zoneEntityEvent)
            {
                IZoneService.ZoneMetaData zoneMetaDatas = zoneService.GetZoneMetaData(zoneEntityEvent.zoneId);
                UpdateTargetUI(
                    assetService.GetZoneIcon(zoneMetaDatas.IconID),
                    zoneMetaDatas.Color,
                    zoneMetaDatas.SecondaryColor,
                    zoneMetaDatas.ZoneName);
                targetOutput.SetClickCallback(() =>
                {
                    gameplayCameraService.FocusEntityWithCamera(zoneEntityEvent.entity);
                });
                targetOutput.ToggleUI(true);
            }
            else
            {
                // Events without a target hide the target button and clear only the sub
                // background; targetBackground keeps its previous color.
                targetSubBackground.color = Color.clear;
                targetOutput.ToggleUI(false);
            }

            // Show timer only if the event has a duration
            timerOutput.transform.parent.gameObject.SetActive(generalEvent.duration > 0);

            // Rewards
            UIDefinitionSpawner.SpawnDefinition<UIDef_EventRewards<UIValueOutput>>(rewardsContainer, new UIDef_EventRewardsData()
            {
                generalEvent = generalEvent,
                toggleContainer = rewardsMain,
                rewardsHeadline = rewardsHeadline,
                outputContainer = rewardsContainer,
                uiElementType = "valueOutput_resource",
            });
        }

        private void UpdateTargetUI(Sprite icon, Color primaryColor, Color backgroundColor, string tooltipText)
        {
            // A clear primary color resets the icon's override colors instead of tinting the icon
            // transparent.
            if (primaryColor == Color.clear)
            {
                targetOutput.IconVisualElement.ResetOverrideColors();
            }
            else
            {
                targetOutput.IconVisualElement.SetDefaultColor(primaryColor);
            }
            targetOutput.SetIcon(icon);
            targetBackground.color = backgroundColor;

            // Color is a struct, so changing this local copy's alpha only affects the sub
            // background; an opaque red gives a red main background and a red sub background at 40
            // percent alpha.
            backgroundColor.a = 0.4f;
            targetSubBackground.color = backgroundColor;

            targetOutput.SetTooltipData(new TooltipData(targetOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData_String() { text = tooltipText }));
        }

        public void ResetPooledUI()
        {
            UIDefinitionSpawner.DespawnDefinition(goalsContainer);
            iconAnim.HideContainer(true);
        }

        /// <summary>
        /// No cache is needed, so this is empty.
        /// </summary>
        public void CreatePooledUICache() { }

        public void Tick(float unscaledDeltaTime)
        {
            if (generalEvent.duration > 0)
            {
                // Example: a duration of 300 with 120 seconds elapsed shows 180 seconds, formatted
                // by the ingame UI service.
                float remainingTime = generalEvent.duration - generalEvent.timeRunning;
                timerOutput.SetText(ingameUIService.FormatSecondsToTimeOutput(remainingTime));
            }

            // The pointer position from the input service is tested against the header's rectangle
            // through the UI camera on every tick.
            if (RectTransformUtility.RectangleContainsScreenPoint(header.transform as RectTransform, inputService.GetCurrentInputState().pointerPosition, UIManager.UICamera))
            {
                iconAnim.ShowContainer(false);
            }
            else
            {
                iconAnim.HideContainer(false);
            }
        }
    }
}
