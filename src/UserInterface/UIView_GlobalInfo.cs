/*
 * Shows a collapsible panel with two tabs, events and notifications, along with count badges, a
 * quick-info banner, and bug-report and pause buttons. OnInitialize sets up the buttons, tooltips
 * and icons once. Opening the view restores the tab that was active at the last close, subscribes
 * to the notification and UI event queue observables, and listens for tab changes. ToggleContent
 * is the one path that opens or collapses the viewport: it either spawns the chosen tab's
 * definition into content, or hides the viewport and despawns the content when OnHide fires. The
 * hasNavigationListener and hasHideCallback flags keep each subscription registered at most once
 * across open, close and reset.
 */
using System.Collections.Generic;
using Backtrace.Unity.Model;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.EventService;
using Service.EventService.Events;
using Service.Feedback;
using Service.GameDirector;
using Service.GlobalNotifications;
using Service.IngameUI;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIView_GlobalInfo : UIView, IUITickable
    {
        [InjectService] private IGlobalNotificationService globalNotificationService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IEventService eventService;
        [InjectService] private IFeedbackService feedbackService;
        [InjectService] private IGameDirectorService gameDirectorService;

        [SerializeField] private GMAnimatedContainer collapsableViewport;
        [SerializeField] private RectTransform content;
        
        [Space, SerializeField] private UIButton bugReportButton;
        [SerializeField] private UIButton pauseMenuButton;
        
        [Header("Tabs"), SerializeField] private GMToggleGroup navigation;
        [SerializeField] private UIToggle eventsToggle;
        [SerializeField] private UIToggle notificationsToggle;
        
        [Space, SerializeField] private GMVisualElement eventsCountContainer;
        [SerializeField] private GMTextComponent eventsCountOutput;
        
        [Space, SerializeField] private GMVisualElement notificationsCountContainer;
        [SerializeField] private GMTextComponent notificationsCountOutput;

        [Header("Quick Info"), SerializeField] private UIButton quickInfoOutput;
        [SerializeField] private GMAnimatedContainer quickInfoContainer;
        [SerializeField] private UITextComponent subHeadline;

        /// <summary>
        /// Holds the tab that was on when the view last started closing. When it is null, the
        /// viewport is collapsed on the next open.
        /// </summary>
        private UIToggle lastActiveToggle;
        /// <summary>
        /// Set after the tutorial opens the events tab on its own. Only ResetView clears it, so
        /// that automatic open happens at most once per reset.
        /// </summary>
        private bool wasInitiallyOpened;

        /// <summary>
        /// Guards against adding or removing DespawnContent on collapsableViewport.OnHide twice.
        /// </summary>
        private bool hasHideCallback;
        private bool hasNavigationListener;

        public override string ViewType => "GlobalInfo";

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            bugReportButton.SetTooltipData(new TooltipData(bugReportButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = LocaHash.GetLocaHash("feedback"),
            }));
            
            bugReportButton.SetClickCallback(() =>
            {
                feedbackService.OpenFeedbackWindow();
            });
            
            
            pauseMenuButton.SetTooltipData(new TooltipData(pauseMenuButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = LocaHash.GetLocaHash("pause_game"),
            }));
            pauseMenuButton.SetClickCallback(() =>
            {
                ingameUIService.OpenPauseMenu(true);
            });
            

            var icon = UIIcons.GetIconSprite("events");
            eventsToggle.SetIcon(icon);
            eventsCountContainer.SetState(GMVisualElement.VisualState.Hidden, true);
            
            icon = UIIcons.GetIconSprite("notifications");
            notificationsToggle.SetIcon(icon);
            notificationsCountContainer.SetState(GMVisualElement.VisualState.Hidden, true);

            // Allows every tab to be off at once, which is the collapsed state that
            // ToggleContent(null) produces.
            navigation.allowSwitchOff = true;

            eventsToggle.Group = navigation;
            eventsToggle.SetTooltipData(new TooltipData(eventsToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = LocaHash.GetLocaHash("title_events"),
            }));
            
            notificationsToggle.Group = navigation;
            notificationsToggle.SetTooltipData(new TooltipData(notificationsToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = LocaHash.GetLocaHash("notifications"),
            }));

            collapsableViewport.Initialize();
            collapsableViewport.HideContainer(true);
            
            // The viewport starts hidden with no tab selected until the player or a restored tab
            // opens one.
            navigation.SetAllTogglesOff(false);
            
            // Clicking the quick-info banner opens the events tab.
            quickInfoOutput.SetClickCallback(() =>
            {
                ToggleContent(eventsToggle);
            });
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            
            // Hides any banner left from an earlier session before the content is restored.
            quickInfoContainer.HideContainer(true);

            // Restores the tab remembered in OnCloseViewStarted. On the first open
            // lastActiveToggle is null, so this takes the collapse branch.
            ToggleContent(lastActiveToggle);
            
            AddNavigationListener();

            // From here on, OnGlobalNotificationsChanged and OnEventsChanged keep the badges in
            // step with these observables.
            globalNotificationService.GetActiveNotifications().SubscribeTo(this, OnGlobalNotificationsChanged, true);
            eventService.GetUIEventQueueObservable().SubscribeTo(this, OnEventsChanged, true);
        }
        
        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            quickInfoContainer.HideContainer(false);
                
            // Remembers the open tab before the listeners are removed, so the next
            // OnOpenViewStarted can reopen it. The cast gives null when no tab is on.
            lastActiveToggle = navigation.GetActiveToggle() as UIToggle;
            
            // With the hide callback removed, the content is despawned in OnCloseViewFinished
            // rather than by the viewport's OnHide.
            RemoveHideCallback();
            RemoveNavigationListener();
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            
            DespawnContent();
        }

        /// <summary>
        /// Subscribes ToggleContent to tab changes only if hasNavigationListener shows it is not
        /// already subscribed.
        /// </summary>
        private void AddNavigationListener()
        {
            if (hasNavigationListener)
            {
                return;
            }
            
            navigation.OnActiveToggleChanged.AddListener(ToggleContent);
            hasNavigationListener = true;
        }

        private void RemoveNavigationListener()
        {
            if (!hasNavigationListener)
            {
                return;
            }
            
            navigation.OnActiveToggleChanged.RemoveListener(ToggleContent);
            hasNavigationListener = false;
        }

        /// <summary>
        /// Recounts the events from scratch on every queue change and shows the badge only when the
        /// count is above zero. Example: three queued events, two past Acceptance with goals and
        /// one still in Acceptance, give a badge of 2.
        /// </summary>
        private void OnEventsChanged(List<GeneralEvent> events)
        {
            var eventCount = 0;
            for (int i = 0, c = events.Count; i < c; i++)
            {
                var generalEvent = events[i];
                ProcessEvent(generalEvent, ref eventCount);
            }

            eventsCountOutput.SetText( eventCount.ToString());

            if (eventCount > 0)
            {
                eventsCountContainer.SetState(GMVisualElement.VisualState.Visible, false);
                // While a tutorial is active, the events tab opens by itself the first time a
                // countable event appears.
                if (!wasInitiallyOpened && gameDirectorService.IsTutorialActive())
                {
                    ToggleContent(eventsToggle);
                    wasInitiallyOpened = true;
                }
            }
            else
            {
                eventsCountContainer.SetState(GMVisualElement.VisualState.Hidden, false);
            }
        }

        /// <summary>
        /// Counts an event only when its current event has at least one goal and its state comes
        /// after Acceptance in EventState order. While the viewport is collapsed, a Running event
        /// whose timeRunning is exactly 0 also puts its title in the quick-info banner and shows
        /// the banner. The handler added to OnShow calls HideContainer when that event fires.
        /// </summary>
        private void ProcessEvent(GeneralEvent generalEvent, ref int eventCount)
        {
            var goals = generalEvent.currentEvent.goals;
            if (goals.Count > 0 && generalEvent.eventState > EventState.Acceptance)
            {
                eventCount++;

                // When the viewport is open, the event list is already on screen, so the banner
                // step is skipped.
                if (collapsableViewport.gameObject.activeInHierarchy)
                {
                    return;
                }

                if (generalEvent.eventState == EventState.Running && generalEvent.timeRunning == 0f)
                {
                    subHeadline.SetTextByLocaHash(-1313716124, null);
                    // Uses hash 0 when the event has no localization pack.
                    quickInfoOutput.LabelOutput.SetTextByLocaHash(generalEvent.currenLocalizationPack?.title ?? 0, null);
                    quickInfoContainer.ShowContainer(false);
                    quickInfoContainer.OnShow += () =>
                    {
                        quickInfoContainer.HideContainer(false);
                    };
                }
            }
        }

        /// <summary>
        /// The badge shows the number of keys in the dictionary, not the sum of the list lengths:
        /// {1:[a,b], 2:[c]} shows 2. The text is updated only when the count is above zero; an
        /// empty dictionary just hides the badge.
        /// </summary>
        private void OnGlobalNotificationsChanged(Dictionary<int, List<int>> notifications)
        {
            var count = notifications.Count;
            if (count > 0)
            {
                notificationsCountContainer.SetState(GMVisualElement.VisualState.Visible, false);
                notificationsCountOutput.SetText( count.ToString());
                return;
            }

            notificationsCountContainer.SetState(GMVisualElement.VisualState.Hidden, false);
        }
        
        /// <summary>
        /// A non-null toggle is switched on by itself, the viewport is shown and the matching
        /// definition is spawned; null collapses the viewport. The navigation listener is removed
        /// first so that SetAllTogglesOff and SetIsOnWithoutNotify do not call back into this
        /// method, and it is added again at the end.
        /// </summary>
        private void ToggleContent(GMToggle toggle)
        {
            quickInfoContainer.HideContainer(false);
            
            RemoveNavigationListener();
            navigation.SetAllTogglesOff(false);
                
            if (toggle != null)
            {
                // The open sound plays only when going from collapsed to open, not when switching
                // between tabs.
                if (!collapsableViewport.gameObject.activeInHierarchy)
                {
                    audioService.PlaySoundUI(OpenSoundHash);
                }

                toggle.SetIsOnWithoutNotify(true);

                // Cancels any pending despawn, so that the OnHide of an earlier collapse cannot
                // clear the content spawned here.
                RemoveHideCallback();
                collapsableViewport.ShowContainer(false);
                
                // At most one branch runs, because all toggles were switched off above and only
                // the given one was turned back on.
                if (eventsToggle.IsOn)
                {
                    UIDefinitionSpawner.SpawnDefinition<UIDef_GlobalInfo_Events>(content, null);
                }
                else if (notificationsToggle.IsOn)
                {
                    UIDefinitionSpawner.SpawnDefinition<UIDef_GlobalInfo_Notifications>(content, null);
                }
                // The panel's header collapses the panel; by default it would escape this whole view.
                content.GetComponentInChildren<UIHeader>().SetCustomCloseCallback(() => ToggleContent(null));
            }
            else
            {
                audioService.PlaySoundUI(CloseSoundHash);
                // Content is despawned only when the viewport's OnHide fires, so it stays in place
                // while the viewport collapses.
                AddHideCallback();
                collapsableViewport.HideContainer(false);
            }
            
            AddNavigationListener();
        }

        private void AddHideCallback()
        {
            if (hasHideCallback)
            {
                return;
            }

            collapsableViewport.OnHide += DespawnContent;
            hasHideCallback = true;
        }

        private void RemoveHideCallback()
        {
            if (!hasHideCallback)
            {
                return;
            }
            
            collapsableViewport.OnHide -= DespawnContent;
            hasHideCallback = false;
        }

        private void DespawnContent()
        {
            UIDefinitionSpawner.DespawnDefinition(content);
        }

        /// <summary>
        /// Advances each badge container's tweens on every UI tick, but only while that container
        /// reports UpdateTweens.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            if (notificationsCountContainer.UpdateTweens)
            {
                notificationsCountContainer.DoTweenUpdate();
            }

            if (eventsCountContainer.UpdateTweens)
            {
                eventsCountContainer.DoTweenUpdate();
            }
        }

        /// <summary>
        /// Removes both subscriptions and the spawned content, and allows the one-time tutorial
        /// auto-open to happen again.
        /// </summary>
        public override void ResetView()
        {
            base.ResetView();
            
            RemoveNavigationListener();
            RemoveHideCallback();
            DespawnContent();
            
            wasInitiallyOpened = false;
        }
    }
}
