/*
 * This view lists the events from the UI event queue that have goals and are past the acceptance
 * state, as a pooled scroll view of toggles. It shows details of the selected event: title, intro,
 * character, goals, rewards, location and remaining time. Opening rebuilds activeEvents and can
 * preselect a GeneralEvent passed as data. With no qualifying events, a no-events panel replaces
 * the content. currentSelectedItem indexes into activeEvents and is shared by item binding, toggle
 * handling and detail output. Closing despawns goals and rewards, disposes the scroll view and
 * drops the list.
 */
namespace UserInterface
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    using Service.EventService;
    using Service.EventService.Events;
    using Service.Sector;

    using GentlyUI.ModularUI;
    using GentlyUI.UIElements;


    using System.Collections.Generic;
    using Service.Zone;
    using Service.Asset;
    using Service.Localization;
    using Service.IngameUI;

    public class UIView_EventsOverview : UIView
    {
        [Framework.Services.InjectService] private IEventService eventService;
        [Framework.Services.InjectService] private IZoneService zoneService;
        [Framework.Services.InjectService] private ISectorService sectorService;
        [Framework.Services.InjectService] private IAssetService assetService;
        [Framework.Services.InjectService] private ILocalizationService localizationService;
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;

        [SerializeField] private GMPooledScrollView eventsSelectionScrollView;
        
        [Header("Mission Info")]
        [SerializeField] private UICharacterVisual avatarOutput;
        [SerializeField] private UITextComponent titleOutput;
        [SerializeField] private UITextComponent messageOutput;
        [SerializeField] private RectTransform goalsContainer;
        [Header("Rewards")]
        [SerializeField] private GameObject rewards;
        [SerializeField] private UITextComponent rewardsHeadline;
        [SerializeField] private RectTransform rewardsContainer;
        [Space]

        [SerializeField] private GameObject noEventsInfo;
        [SerializeField] private GameObject content;

        [SerializeField, Header("Location Info")] private GameObject locationInfoContainer;
        [SerializeField] private UITextComponent locationNameOutput;
        [SerializeField] private GMImageComponent iconOutput;
        [SerializeField] private GMImageComponent background;

        [SerializeField, Header("Timer")] private UITextComponent timerLabel;
        [SerializeField] private UITextComponent timerOutput;

        /// <summary>
        /// This is the index into activeEvents of the event whose details are shown. It is only
        /// meaningful while activeEvents is non-empty.
        /// </summary>
        private int currentSelectedItem;
        /// <summary>
        /// The list is created on open and set to null on close. It holds the events as read at
        /// open time, and this class does not refresh it while the view stays open.
        /// </summary>
        private List<GeneralEvent> activeEvents = default;

        public override string ViewType => "EventsOverview";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // A fresh list is needed on every open because OutputEvents only ever appends to it.
            activeEvents = new List<GeneralEvent>();

            if (data is GeneralEvent)
            {
                var generalEvent = (GeneralEvent)data;
                OutputEvents(generalEvent);
            }
            else
            {
                OutputEvents();
            }

            // The timer label is its localized text with a colon appended, set after the events
            // are output.
            timerLabel.SetText(localizationService.GetLocalization(-163677910) + ":");
        }

        /// <summary>
        /// Outputs the current active events in the ui
        /// </summary>
        /// <param name="eventToSelect"> Event to open </param>
        private void OutputEvents(GeneralEvent eventToSelect = default)
        {
            // Get amount of sectors and clusters
            var totalSectorsAmount = sectorService.SectorCount();
            var totalClustersAmount = zoneService.GetZoneCount();

            // Get events and the amount of event goals that are already active
            var eventQueue = eventService.GetUIEventQueueObservable().Value;
            // The count is read once, and each queued event is filtered into activeEvents in queue
            // order.
            for (int i = 0, l = eventQueue.Count; i < l; i++)
            {
                ProcessEvent(eventQueue[i]);
            }

            if (activeEvents.Count > 0)
            {
                if (eventToSelect != null)
                {
                    // Example: passing the third qualifying event selects index 2. An event that
                    // is not in the list, such as one without goals, gives -1 and falls back to
                    // the first entry.
                    currentSelectedItem = activeEvents.IndexOf(eventToSelect);
                    if (currentSelectedItem < 0)
                    {
                        currentSelectedItem = 0;
                    }
                }
                else
                {
                    currentSelectedItem = 0;
                }

                noEventsInfo.SetActive(false);
                content.SetActive(true);

                eventsSelectionScrollView.ToggleUI(true);
                // The pool gets one item per active event, and each item is bound through
                // OnUpdateItem with its data index.
                eventsSelectionScrollView.Initialize<UIToggle>(eventsSelectionScrollView.ItemPrefab, activeEvents.Count, OnUpdateItem);

                // The details panel starts on the selected event, which is the preselected one or
                // else the first.
                OutputEvent(activeEvents[currentSelectedItem]);
            }
            else
            {
                noEventsInfo.SetActive(true);
                content.SetActive(false);
                eventsSelectionScrollView.ToggleUI(false);
            }
        }

        private void OnUpdateItem(UIBehaviour item, int dataIndex)
        {
            var toggle = item as UIToggle;
            // A missing localization pack falls back to loca hash 0 for the label.
            toggle.SetLabel(localizationService.GetLocalization(activeEvents[dataIndex].currenLocalizationPack?.title ?? 0));
            toggle.SetIsOnWithoutNotify(currentSelectedItem == dataIndex);
            // The callback is set again each time a pooled item is bound, so a reused item reports
            // the dataIndex it currently shows.
            toggle.SetToggleCallback((bool _isOn) => OnToggleChanged(toggle, _isOn, dataIndex));
        }

        /// <summary>
        /// Switching a toggle on moves the selection, outputs that event and redraws the displayed
        /// items so their on state follows currentSelectedItem. Switching off the selected entry is
        /// reverted, so clicking the selected entry cannot deselect it.
        /// </summary>
        private void OnToggleChanged(UIToggle toggle, bool isOn, int dataIndex)
        {
            if (isOn)
            {
                var generalEvent = activeEvents[dataIndex];

                currentSelectedItem = dataIndex;
                OutputEvent(generalEvent);

                eventsSelectionScrollView.UpdateAllDisplayedItems();
            }
            else
            {
                if (currentSelectedItem == dataIndex)
                {
                    // reset toggle
                    toggle.SetIsOnWithoutNotify(true);
                }
            }
        }

        /// <summary>
        /// Display details from event
        /// </summary>
        /// <param name="generalEvent">Generic event</param>
        private void OutputEvent(GeneralEvent generalEvent)
        {
            // Mission Info
            titleOutput.SetTextByLocaHash(generalEvent.currenLocalizationPack?.title ?? 0);
            messageOutput.SetTextByLocaHash(generalEvent.currenLocalizationPack?.intro ?? 0);
            // The avatar shows the character of the event's parent chain, not of the event itself.
            avatarOutput.SetCharacter(generalEvent.parentChain.eventChainData.character);
            
            // Goals
            goalsContainer.SpawnDefinition<UIDef_EventGoals>(
                    new UIDef_EventGoalsData()
                    {
                        generalEvent = generalEvent,
                        uiElementType = "eventGoalOutputLarge"
                    });

            // Rewards
            rewardsContainer.SpawnDefinition<UIDef_EventRewards<UIButton>>(
                    new UIDef_EventRewardsData()
                    {
                        generalEvent = generalEvent,
                        toggleContainer = rewards,
                        rewardsHeadline = rewardsHeadline,
                        outputContainer = rewardsContainer
                    });

            // Location
            var zoneEvent = generalEvent as ZoneEvent;
            // ZoneEvent and ZoneEntityEvent both carry a zoneId and fill the location block the
            // same way. Any other event type hides the block.
            if (zoneEvent != null)
            {
                var zoneMetaData = zoneService.GetZoneMetaData(zoneEvent.zoneId);
                UpdateLocationUI(
                        assetService.GetZoneIcon(zoneMetaData.IconID),
                        zoneMetaData.Color,
                        zoneMetaData.SecondaryColor,
                        zoneMetaData.ZoneName);
                
                locationInfoContainer.SetActive(true);
            }
            else
            {
                var zoneEntityEvent = generalEvent as ZoneEntityEvent;
                if (zoneEntityEvent != null)
                {
                    var zoneMetaData = zoneService.GetZoneMetaData(zoneEntityEvent.zoneId);
                    UpdateLocationUI(
                            assetService.GetZoneIcon(zoneMetaData.IconID),
                            zoneMetaData.Color,
                            zoneMetaData.SecondaryColor,
                            zoneMetaData.ZoneName);
                    locationInfoContainer.SetActive(true);
                }
                else
                {
                    locationInfoContainer.SetActive(false);
                }
            }

            // Timer
            if (generalEvent.duration > 0)
            {
                timerOutput.gameObject.transform.parent.gameObject.SetActive(true);
                // The remaining time is duration minus timeRunning. For example, 600 and 150 give
                // 450 seconds to format.
                timerOutput.SetText(ingameUIService.FormatSecondsToTimeOutput(generalEvent.duration - generalEvent.timeRunning));
            }
            else
            {
                // A duration of 0 or less hides the timer's parent object, the label included.
                timerOutput.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The icon is tinted with the zone's primary colour and the background with its secondary
        /// colour.
        /// </summary>
        private void UpdateLocationUI(Sprite icon, Color primaryColor, Color backgroundColor, string title)
        {
            iconOutput.sprite = icon;
            iconOutput.color = primaryColor;
            background.color = backgroundColor;

            locationNameOutput.SetText(title);
        }

        /// <summary>
        /// Checks if events has event goals. If this is the case event is added to event list
        /// </summary>
        /// <param name="generalEvent">Generic event</param>
        private void ProcessEvent(GeneralEvent generalEvent)
        {
            // EventState is compared by underlying value, so only states declared after Acceptance
            // pass. An event with no goals is skipped whatever its state.
            if (generalEvent.currentEvent.goals.Count > 0 && generalEvent.eventState > EventState.Acceptance)
            {
                activeEvents.Add(generalEvent);
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            goalsContainer.DespawnDefinition();
            rewardsContainer.DespawnDefinition();

            // The scroll view is disposed after the definitions are despawned. The next open
            // initializes it again from the new list.
            eventsSelectionScrollView.Dispose();

            activeEvents = null;
        }
    }
}
