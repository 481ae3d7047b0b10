/*
 * Runs a HUD strip of notification elements: pooled zone notifications from the zone notification
 * service, event-driven warnings and timer notifications, and two fixed entries for research
 * progress and trade route errors. Opening the view creates fresh dictionaries, subscribes to each
 * sector's events, to research and to trade route errors. Zone changes replace the zone event and
 * notification subscriptions. Each change handler spawns or reuses elements and slides them in
 * with LazyShow; elements that are no longer needed slide out with LazyReturn, whose tween
 * completion removes the dictionary entry and returns the element to its spawner.
 * UpdateBackgroundAndContainers then toggles the containers and the background, and closing
 * returns every remaining element and leaves the dictionaries null until the next open.
 */
using System.Collections.Generic;
using System.IO;
using Service.Asset;
using Service.Data;
using Service.EventService;
using Service.EventService.Events;
using Service.Localization;
using Service.Sector;
using Service.Technology;
using static Service.Technology.ServiceData;
using Service.TradeRoute;
using Service.ZoneNotifications;
using static Service.ZoneNotifications.IZoneNotificationsService.ZoneNotificationsServiceData;
using Framework.Services;
using Data.Technology;
using Components;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using static UserInterface.UIData;
using Uween;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface
{
    /// <summary>
    /// UI View that shows zone notifications, event warnings, research progress and trade route errors.
    /// </summary>
    public class UIView_ZoneNotifications : UIViewZone
    {
        [InjectService] private IZoneNotificationsService zoneNotificationService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IEventService eventService;
        [InjectService] private ISectorService sectorService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private ILocalizationService localizationService;
        
        [SerializeField] private GMAnimatedContainer background;
        [SerializeField] private RectTransform zoneNotificationsContainer;
        [SerializeField] private RectTransform globalContainer;
        
        [SerializeField, Space]
        private UIWarningNotificationOutput researchInfo;
        [SerializeField]
        private UIWarningNotificationOutput tradeRouteError;
        
        /// <summary>
        /// Prefab paths passed to SpawnElement; zone notifications and timer notifications share
        /// the first, and warnings use the second.
        /// </summary>
        private string outputPath = Path.Join("UI", "Elements", "notificationOutput_zone");
        private string warningPath = Path.Join("UI", "Elements", "notificationWarningOutput");
        
        /// <summary>
        /// Keyed by zone notification type, so each type has at most one element here at a time.
        /// </summary>
        private Dictionary<int, UIZoneNotificationOutput> outputs;
        /// <summary>
        /// Keyed by the style from GetWarningToNotificationStyleMapping, so a second event with a
        /// style that is already shown gets no element of its own.
        /// </summary>
        private Dictionary<int, UIWarningNotificationOutput> warnings;
        /// <summary>
        /// Event-linked notifications, keyed by style like the warnings but placed in the zone
        /// container.
        /// </summary>
        private Dictionary<int, UIZoneNotificationOutput> timerNotifications;
        
        /// <summary>
        /// Minimum layout widths that LazyShow tweens to: TargetWidth for zone elements and
        /// TargetWidthWarnings for warnings and the fixed entries; LazyReturn and LazyHide tween
        /// the width back to 0.
        /// </summary>
        private const float TargetWidth = 60f;
        private const float TargetWidthWarnings = 55f;
        private const float ShowHideDuration = 0.25f;
        private const float Delay = 0.25f;
        
        /// <summary>
        /// Both flags are combined in PlaySounds; setup code clears playSounds while it rebuilds,
        /// so elements created during a bulk refresh are set up without sound.
        /// </summary>
        private bool isViewOpen;
        private bool playSounds;
        /// <summary>
        /// Follows only the timer of the current research; OnResearchChanged replaces it and
        /// ResetSubscriptions drops it.
        /// </summary>
        private IUnsubscribable researchProgressSubscription;
        private IUnsubscribable notificationSubscription;
        private IUnsubscribable zoneEventSubscription;
        
        /// <summary>
        /// Tooltip data that is changed in place: OnResearchChanged writes valueLabel and value and
        /// then marks researchTooltip dirty.
        /// </summary>
        private UIDef_ValueTooltipData researchTooltipData;
        private TooltipData researchTooltip;
        
        private bool PlaySounds => isViewOpen && playSounds;

        public override string ViewType => "ZoneNotifications";

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Icon, title, description and colour stay fixed; the research name and progress are
            // filled in later by OnResearchChanged.
            researchTooltipData = new UIDef_ValueTooltipData
            {
                icon = UIIcons.GetIconSprite("techPoint"),
                title = -1060800640,
                description = -888307601,
                valueColor = UIManager.UISettings.GetColor("research-default")
            };

            researchTooltip = new TooltipData(researchInfo.transform as RectTransform, 
                typeof(UIDef_ValueTooltip), researchTooltipData);
            researchInfo.SetTooltipData(researchTooltip);
            // Clicking the research entry opens the Research view.
            researchInfo.SetClickCallback(() => uiService.OpenView(CanvasType.Ingame, "Research"));
            
            tradeRouteError.SetTooltipData(new TooltipData(tradeRouteError.transform as RectTransform, 
                typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    icon = UIIcons.GetIconSprite("tradeRoute"),
                    title = 241971951,
                    description = 27160814
                }));
            
            // Clicking the trade route entry opens the trade route overview.
            tradeRouteError.SetClickCallback(() => uiService.OpenView(CanvasType.Ingame, "TradeRouteOverview"));
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            // Both flags stay false until every subscription below is registered, so the setup
            // elements get PlaySounds false.
            isViewOpen = false;
            playSounds = false;
            
            // The dictionaries are rebuilt on each open because OnCloseViewFinished sets them to
            // null, and the handlers registered below use them.
            outputs = new Dictionary<int, UIZoneNotificationOutput>();
            warnings = new Dictionary<int, UIWarningNotificationOutput>();
            timerNotifications = new Dictionary<int, UIZoneNotificationOutput>();
            
            background.Initialize();
            // Starts hidden so that the final UpdateBackgroundAndContainers(true) shows the
            // background at once only if some container has content.
            background.HideContainer(true);
            
            base.OnOpenViewStarted(data);
            
            int sectorCount = sectorService.SectorCount();
            for (int i = 0; i < sectorCount; i++)
            {
                // A copy of the loop variable, so each lambda passes its own sector index and not
                // the shared i.
                int sectorIndex = i;
                eventService.GetActiveSectorEvents(i).SubscribeTo(this, _events => OnEventsChanged(sectorIndex, _events), true);
            }

            technologyService.GetCurrentResearchObservable().SubscribeTo(this, OnResearchChanged, true);
            tradeRouteService.GetTradeRouteWithErrorsCountObservable().SubscribeTo(this, OnTradeRouteErrorsChanged, true);
            
            playSounds = true;
            isViewOpen = true;

            UpdateBackgroundAndContainers(true);
        }

        private void OnResearchChanged(List<Research> research)
        {
            // Drops the timer subscription of the previous research first, so only one research
            // timer drives the entry.
            dataService.UnsubscribeAndSetNull(ref researchProgressSubscription);

            if (research.Count > 0)
            {
                // Only the first entry of the research list is shown.
                Research res = research[0];
                TechnologyBase technology = assetService.GetTechnology(res.technology);
                
                string itemName = string.Empty;
                // For building technologies the name comes from the building's entity info
                // component; all other technologies use their own UI name hash.
                if (technology is TechnologyBuilding techBuilding)
                {
                    assetService.GetEntityDefinition(techBuilding.building).GetComponent(out EntityInfoComponent infoComponent);
                    itemName = localizationService.GetLocalization(infoComponent.nameLocaHash);
                }
                else
                {
                    itemName = localizationService.GetLocalization(technology.ui.nameLocaHash);
                }

                researchTooltipData.valueLabel = itemName;
                
                researchProgressSubscription = res.timer.SubscribeTo(this, _timer =>
                {
                    // Progress is the elapsed timer divided by the research time; for example 30
                    // of 120 gives 0.25 for both the bar and the tooltip value.
                    researchInfo.SetTimerOutput(_timer / technology.researchTime);
                    researchTooltipData.value = _timer / technology.researchTime;
                    researchTooltip.MarkDirty();
                }, true);
                // isWarning is true, so the entry widens to TargetWidthWarnings.
                LazyShow(researchInfo.gameObject, true);
            }
            else
            {
                // Hidden, not returned, because the research entry is a fixed serialized element
                // and not a pooled one.
                LazyHide(researchInfo.gameObject);
            }
            
            UpdateBackgroundAndContainers(false);
        }

        private void OnTradeRouteErrorsChanged(int tradeRoutesWithErrorCount)
        {
            // The entry shows while at least one trade route has errors; a count of zero hides it.
            if (tradeRoutesWithErrorCount > 0)
            {
                LazyShow(tradeRouteError.gameObject, true);
            }
            else
            {
                LazyHide(tradeRouteError.gameObject);
            }
            
            UpdateBackgroundAndContainers(false);
        }

        protected override void OnZoneChanged(int newZoneID)
        {
            // A zone switch and a change to zone meta data both rebuild the zone-specific
            // subscriptions the same way.
            TryInitializeZoneSpecificNotifications();
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            TryInitializeZoneSpecificNotifications();
        }

        private void TryInitializeZoneSpecificNotifications()
        {
            // Silences sounds while the current zone's existing notifications and events are set
            // up again.
            playSounds = false;
            
            // This also drops the research timer subscription, which is why OnResearchChanged is
            // called again at the end with the current research list.
            ResetSubscriptions();

            // The lambda reads the currentZoneID field when it runs, not the value it had at
            // subscription time.
            zoneEventSubscription = eventService.GetActiveZoneEvents(currentZoneID).SubscribeTo(this, _events => OnEventsChanged(currentZoneID, _events), true);
            
            // Only a living zone gets zone notifications; otherwise all zone notification outputs
            // are animated out.
            if (zoneService.GetZoneMetaData(currentZoneID).IsAlive())
            {
                notificationSubscription = zoneNotificationService.GetZoneNotificationsData(currentZoneID).SubscribeTo(this, _changed => OnNotificationsChanged(currentZoneID), true);
                
            }
            else
            {
                ReturnAllZoneSpecificNotifications();
            }

            List<Research> research = technologyService.GetCurrentResearchObservable().Value;
            OnResearchChanged(research);

            playSounds = true;
        }

        private void OnNotificationsChanged(int zoneID)
        {
            // The data is read again from the service instead of from the callback argument, so
            // the full current list is processed.
            ZoneNotificationsData notifications = zoneNotificationService.GetZoneNotificationsData(zoneID);
            
            for (int i = 0; i < notifications.activeNotifications.Count; i++)
            {
                int active = notifications.activeNotifications[i];

                //exclude event driven danger notifications from these lists
                if(active == (int) EZ2EnumPool.ZoneNotification.DangerFire) continue;
                // Danger types are skipped here because ProcessEvent shows them from events as
                // timer notifications or warnings.
                if(active == (int) EZ2EnumPool.ZoneNotification.DangerEarthquake) continue;
                
                if (active == (int) EZ2EnumPool.ZoneNotification.DangerMeteor ||
                    active == (int) EZ2EnumPool.ZoneNotification.DangerRadiation) continue;
                
                // An output that already exists is reused, so repeated changes do not spawn
                // duplicates.
                if (!outputs.TryGetValue(active, out UIZoneNotificationOutput output))
                {
                    output = SpawnElement<UIZoneNotificationOutput>(outputPath, zoneNotificationsContainer);
                    outputs.Add(active, output);
                }
                // Showing a reused output again replaces a pending removal tween of an earlier
                // change, so its completion no longer returns the output.
                LazyShow(output.gameObject, false);
                
                // Sets up the output again on every change, with the current HUD zone and sound
                // setting.
                OutputNotification(output, active);
            }

            // Staggers removals by 0.25 s each: the first stale output starts at once, the second
            // after 0.25 s, the third after 0.5 s.
            int count = 0;
            foreach (KeyValuePair<int, UIZoneNotificationOutput> output in outputs)
            {
                if (!notifications.activeNotifications.Contains(output.Key))
                {
                    // The entry is removed in the tween completion and not here, so the dictionary
                    // is not changed while it is being enumerated.
                    LazyReturn(output.Value, () => outputs.Remove(output.Key), count * 0.25f);
                    count++;
                }
            }
            
            UpdateBackgroundAndContainers(false);
        }

        private void ReturnAllZoneSpecificNotifications()
        {
            // Uses the same 0.25 s stagger as OnNotificationsChanged; each completion removes its
            // entry and updates the containers.
            int count = 0;
            
            foreach (KeyValuePair<int, UIZoneNotificationOutput> output in outputs)
            {
                LazyReturn(output.Value, () => outputs.Remove(output.Key), count * 0.25f);
                count++;
            }
        }

        private void OutputNotification(UIZoneNotificationOutput notificationOutput, int notificationType)
        {
            // Setup receives the zone the HUD currently shows and whether sounds may play.
            notificationOutput.Setup<EZ2EnumPool.ZoneNotification>(notificationType, ingameUIService.GetCurrentZoneForHUD().Value, PlaySounds);
        }

        protected override void OnCloseViewStarted()
        {
            // Subscriptions are dropped before the base close begins.
            ResetSubscriptions();
            
            base.OnCloseViewStarted();
        }

        private void ResetSubscriptions()
        {
            // Drops the zone notification, zone event and research timer subscriptions; it also
            // runs on every zone change.
            dataService.UnsubscribeAndSetNull(ref notificationSubscription);
            dataService.UnsubscribeAndSetNull(ref zoneEventSubscription);
            dataService.UnsubscribeAndSetNull(ref researchProgressSubscription);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            foreach (UIZoneNotificationOutput notificationOutputs in outputs.Values)
            {
                // Stops running tweens first, so show or remove animations do not keep running on
                // elements that go back to the pool.
                notificationOutputs.gameObject.PauseTweens();
                UISpawner<UIZoneNotificationOutput>.ReturnUI(notificationOutputs);
            }
            outputs.Clear();
            // The dictionary is set to null, so only the next OnOpenViewStarted makes it usable
            // again.
            outputs = null;
            
            foreach (UIWarningNotificationOutput notificationWarningOutputs in warnings.Values)
            {
                notificationWarningOutputs.gameObject.PauseTweens();
                UISpawner<UIWarningNotificationOutput>.ReturnUI(notificationWarningOutputs);
            }
            warnings.Clear();
            warnings = null;
            
            foreach (UIZoneNotificationOutput notificationOutputs in timerNotifications.Values)
            {
                notificationOutputs.gameObject.PauseTweens();
                UISpawner<UIZoneNotificationOutput>.ReturnUI(notificationOutputs);
            }
            timerNotifications.Clear();
            timerNotifications = null;
        }

        private void OnEventsChanged(int sectorID, List<SectorEvent> sectorEvents)
        {
            // Stale elements are scheduled for removal before the current events are processed;
            // ProcessEvent skips styles that are already present, so repeated updates do not
            // duplicate elements.
            CleanUpWarnings(sectorID, sectorEvents);
            CleanUpTimerNotifications(sectorID, sectorEvents);
            for (int i = 0, cnt = sectorEvents.Count; i < cnt; i++)
            {
                GeneralEvent currentEvent = sectorEvents[i];
                ProcessEvent(currentEvent);
            }
            
            UpdateBackgroundAndContainers(false);
        }

        private void OnEventsChanged(int zoneID, List<ZoneEvent> zoneEvents)
        {
            // Cleanup covers zone-event elements from any zone; the loop below only adds elements
            // for events of the zone currently shown.
            CleanUpWarnings(zoneID, zoneEvents);
            CleanUpTimerNotifications(zoneID, zoneEvents);
            
            for (int i = 0, cnt = zoneEvents.Count; i < cnt; i++)
            {
                ZoneEvent currentEvent = zoneEvents[i];

                if (currentEvent.zoneId == currentZoneID)
                {
                    ProcessEvent(currentEvent);
                }
            }
            
            UpdateBackgroundAndContainers(false);
        }

        private void ProcessEvent(GeneralEvent generalEvent)
        {
            // Events without a mapped style produce no element.
            int? notificationStyle = GetWarningToNotificationStyleMapping(generalEvent);
            
            if (!notificationStyle.HasValue) return;

            // An event that is the first of its chain and has a next or fail event becomes a
            // warning in the global container; any other mapped event becomes a timer notification
            // in the zone container.
            if (generalEvent.parentChain.eventChainData.firstEvent == generalEvent.currentEvent &&
                (generalEvent.currentEvent.nextEvent != null || generalEvent.currentEvent.nextFailEvent != null))
            {
                if (!warnings.ContainsKey(notificationStyle.Value))
                {
                    UIWarningNotificationOutput output = SpawnElement<UIWarningNotificationOutput>(warningPath, globalContainer);
                    output.Setup(generalEvent, notificationStyle.Value, PlaySounds);
                    warnings.Add(notificationStyle.Value, output);
                    LazyShow(output.gameObject, true);
                }
            }
            else if (!timerNotifications.ContainsKey(notificationStyle.Value))
            {
                UIZoneNotificationOutput output = SpawnElement<UIZoneNotificationOutput>(outputPath, zoneNotificationsContainer);
                // Zone -1 is passed because this notification follows its linked event and not a
                // zone's notification data.
                output.Setup<EZ2EnumPool.ZoneNotification>(notificationStyle.Value, -1,  PlaySounds);
                output.LinkToEvent(generalEvent);
                // Placed last so event timers come after the regular zone notifications.
                output.transform.SetAsLastSibling();
                timerNotifications.Add(notificationStyle.Value, output);
                LazyShow(output.gameObject, false);
            }
        }

        private T SpawnElement<T>(string path, RectTransform container) where T : UIBehaviour
        {
            // Turns the container back on, because UpdateBackgroundAndContainers turns it off when
            // it has no children.
            if (!container.gameObject.activeSelf)
            {
                container.gameObject.SetActive(true);
            }
            return UISpawner<T>.SpawnUI(path, container);
        }

        private int? GetWarningToNotificationStyleMapping(GeneralEvent generalEvent)
        {
            // Only chains flagged ShowWarning or AllowCancelation are mapped; all others return
            // null.
            if (!generalEvent.parentChain.eventChainData.flags.HasFlag(Graph.EventGraph.Data.EventFlag.ShowWarning) &&
                !generalEvent.parentChain.eventChainData.flags.HasFlag(Graph.EventGraph.Data.EventFlag.AllowCancelation))
            {
                return null;
            }

            List<Graph.EventGraph.Data.EventFlagData> data = generalEvent.parentChain.eventChainData.eventFlagData;

            // The first matching flag entry wins; within a catastrophe entry Fire is checked
            // before Earthquake and Meteor, so flags with both Fire and Meteor map to DangerFire.
            for (int i = 0, cnt = data.Count; i < cnt; i++)
            {
                if (data[i] is Graph.EventGraph.Data.CatastropheFlagData catastropheData)
                {
                    if (catastropheData.catastropheFlags.HasFlag(Graph.EventGraph.Data.CatastropheFlag.Fire))
                    {
                        return (int)EZ2EnumPool.ZoneNotification.DangerFire;
                    }

                    if (catastropheData.catastropheFlags.HasFlag(Graph.EventGraph.Data.CatastropheFlag.Earthquake))
                    {
                        return (int)EZ2EnumPool.ZoneNotification.DangerEarthquake;
                    }

                    if (catastropheData.catastropheFlags.HasFlag(Graph.EventGraph.Data.CatastropheFlag.Meteor))
                    {
                        return (int)EZ2EnumPool.ZoneNotification.DangerMeteor;
                    }
                }
                
                if (data[i] is Graph.EventGraph.Data.PositiveEventFlagData positiveData)
                {
                    if (positiveData.positiveEventFlags.HasFlag(Graph.EventGraph.Data.PositiveEventFlag.ShootingStar))
                    {
                        // A shooting star positive event maps to the DangerRadiation notification
                        // type.
                        return (int)EZ2EnumPool.ZoneNotification.DangerRadiation;
                    }
                }
            }
            
            return null;
        }

        private void CleanUpTimerNotifications(int sectorIndex, List<SectorEvent> activeEvents)
        {
            int count = 0;
            foreach (KeyValuePair<int, UIZoneNotificationOutput> timerNotification in timerNotifications)
            {
                // This is an exact type comparison, so only objects whose runtime type is exactly
                // SectorEvent are checked; subclasses are skipped.
                if (timerNotification.Value.LinkedEvent.GetType() == typeof(SectorEvent))
                {
                    SectorEvent typedEvent = (SectorEvent) timerNotification.Value.LinkedEvent;

                    // Only elements of the sector that sent the update are considered; the other
                    // sectors keep their elements.
                    if (typedEvent.sectorId == sectorIndex)
                    {
                        if (!activeEvents.Contains(typedEvent))
                        {
                            // The tween completion removes the entry, with a 0.25 s stagger per
                            // returned element.
                            LazyReturn(timerNotification.Value, () => timerNotifications.Remove(timerNotification.Key), count * 0.25f);
                            count++;
                        }
                    }
                }
            }
        }
        
        private void CleanUpWarnings(int sectorIndex, List<SectorEvent> activeEvents)
        {
            int count = 0;
            foreach (KeyValuePair<int, UIWarningNotificationOutput> warning in warnings)
            {
                // Uses the same exact SectorEvent type check as the sector timer cleanup.
                if (warning.Value.GeneralEvent.GetType() == typeof(SectorEvent))
                {
                    SectorEvent typedEvent = (SectorEvent) warning.Value.GeneralEvent;

                    if (typedEvent.sectorId == sectorIndex)
                    {
                        if (!activeEvents.Contains(typedEvent))
                        {
                            LazyReturn(warning.Value, () => warnings.Remove(warning.Key), count * 0.25f);
                            count++;
                        }
                    }
                }
            }
        }

        private void CleanUpTimerNotifications(int zoneID, List<ZoneEvent> activeEvents)
        {
            int count = 0;
            foreach (KeyValuePair<int, UIZoneNotificationOutput> timerNotification in timerNotifications)
            {
                // The type pattern also matches subclasses of ZoneEvent.
                if (timerNotification.Value.LinkedEvent is ZoneEvent typedEvent)
                {
                    // An element goes when its event is no longer active or belongs to another
                    // zone, so switching zones clears the previous zone's event elements.
                    if (!activeEvents.Contains(typedEvent) || typedEvent.zoneId != zoneID)
                    {
                        LazyReturn(timerNotification.Value, () => timerNotifications.Remove(timerNotification.Key), count * 0.25f);
                        count++;
                    }
                }
            }
        }

        private void CleanUpWarnings(int zoneID, List<ZoneEvent> activeEvents)
        {
            int count = 0;
            foreach (KeyValuePair<int, UIWarningNotificationOutput> warning in warnings)
            {
                if (warning.Value.GeneralEvent is ZoneEvent typedEvent)
                {
                    // The same rule applies as for timer notifications: the event is inactive or
                    // the zone ID differs.
                    if (!activeEvents.Contains(typedEvent) || typedEvent.zoneId != zoneID)
                    {
                        LazyReturn(warning.Value, () => warnings.Remove(warning.Key), count * 0.25f);
                        count++;
                    }
                }
            }
        }
        
        private void LazyShow(GameObject uiElement, bool isWarning, float delay = 0)
        {
            // Pausing cancels a pending LazyReturn or LazyHide, so its completion callback cannot
            // return or deactivate an element that is being shown again.
            uiElement.PauseTweens(); // Stop tweens
            // Rotates back to 0 on Y, undoing the 90 degrees that LazyReturn and LazyHide rotate
            // to.
            TweenRY.Add(uiElement, ShowHideDuration, 0).Delay(delay);
            TweenLayoutElementMinWidth.Add(uiElement, ShowHideDuration, isWarning ? TargetWidthWarnings : TargetWidth)
                .Delay(delay); // Animate width
            if (!uiElement.gameObject.activeSelf)
            { 
                // Activated after the tweens are added so a hidden element becomes visible while
                // it grows.
                uiElement.gameObject.SetActive(true);
            }
            
        }

        private void LazyReturn<T>(T uiElement, Callback onComplete, float delay = 0) where T : UIBehaviour
        {
            // Pausing replaces any show tween still running, so the element shrinks from its
            // current width.
            uiElement.gameObject.PauseTweens(); // Stop tweens
            TweenLayoutElementMinWidth lazyReturnWidth = TweenLayoutElementMinWidth
                .Add(uiElement.gameObject, ShowHideDuration, 0)
                .Delay(delay); // Animate width
            // The caller's callback runs before the pool return, so the dictionary entry is gone
            // before the element is reused.
            lazyReturnWidth.OnComplete += onComplete;
            lazyReturnWidth.OnComplete += () =>
            {
                UISpawner<T>.ReturnUI(uiElement);
                // The layout is updated after the element has gone back to the pool, so the
                // container child counts no longer include it.
                UpdateBackgroundAndContainers(false);
            };
            TweenRY.Add(uiElement.gameObject, ShowHideDuration, 90).Delay(delay);
        }
        
        /// <summary>
        /// Used for the fixed research and trade route entries, which are deactivated instead of
        /// being returned to a pool.
        /// </summary>
        private void LazyHide(GameObject uiElement, float delay = 0)
        {
            uiElement.gameObject.PauseTweens(); // Stop tweens
            TweenLayoutElementMinWidth lazyHideWith = TweenLayoutElementMinWidth
                .Add(uiElement.gameObject, ShowHideDuration, 0)
                .Delay(delay); // Animate width
            lazyHideWith.OnComplete += () =>
            {
                uiElement.gameObject.SetActive(false);
                UpdateBackgroundAndContainers(false);
            };
            TweenRY.Add(uiElement.gameObject, ShowHideDuration, 90).Delay(delay);
            
        }

        private void UpdateBackgroundAndContainers(bool immediately)
        {
            // The zone container is active only while it has children, including elements that are
            // still animating out.
            zoneNotificationsContainer.gameObject.SetActive(zoneNotificationsContainer.childCount > 0);
            // The global container stays active with more than two children, or while either fixed
            // entry is active.
            globalContainer.gameObject.SetActive(globalContainer.childCount > 2 || researchInfo.gameObject.activeSelf || tradeRouteError.gameObject.activeSelf);

            // The background shows when either container is active; immediately skips its
            // animation, as on view open.
            if (globalContainer.gameObject.activeSelf || zoneNotificationsContainer.gameObject.activeSelf)
            {
                background.ShowContainer(immediately);
            }
            else
            {
                background.HideContainer(immediately);
            }
        }
    }
}
