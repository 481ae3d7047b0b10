using UnityEngine;
using Framework.Services;
using Service.EventService;
using Service.EventService.Events;
using Service.Zone;
using Service.GameplayCamera;
using GentlyUI;
using GentlyUI.UIElements;
using GentlyUI.ModularUI;
using Service.GameTime;
using Service.UI;
using Service.Asset;

namespace UserInterface
{
    /// <summary>
    /// Payload for a scripted message shown in place of queued events. While it is set, the event
    /// queue is held back.
    /// </summary>
    public class UICharacterDialog_Event_CustomData
    {
        public int characterID;
        public int titleLocaHash, messageLocaHash;

        public bool canBeClosed;
    }

    public partial class UICharacterDialog_Event : UICharacterDialog
    {
        [InjectService] IEventService eventService = null;
        [InjectService] IZoneService zoneService = null;
        [InjectService] IGameTimeService gameTimeService = null;
        [InjectService] IGameplayCameraService gameplayCameraService = null;
        [InjectService] IUIService uiService = null;
        [InjectService] IAssetService assetService = null;

        [SerializeField] GMAnimatedContainer dialogContainer;
        [SerializeField] GMSlicedFilledImage timerOutput;
        [Header("Rewards")]
        [SerializeField] GameObject rewards;
        [SerializeField] UITextComponent rewardsHeadline;
        [SerializeField] RectTransform rewardsContainer;
        [Header("Buttons")]
        [SerializeField] GameObject buttonContainer;
        [SerializeField] UIButton acceptButton, declineButton, focusButton;
        [Header("LocationInfo")]
        [SerializeField] GMImageComponent locationBackgroundOutput, locationIconOutput;

        public GMAnimatedContainer DialogContainer => dialogContainer;

        GeneralEvent currentDisplayedEvent;
        UICharacterDialog_Event_CustomData currentCustomMessage;

        float currentTimer;
        /// <summary>
        /// Seconds before an open dialog auto-resolves. The timer fill shows currentTimer /
        /// maxTimer.
        /// </summary>
        float maxTimer = 30;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.acceptButton.Initialize();
            this.declineButton.OnClick.AddListener(DeclineEvent);
            this.declineButton.SetTooltipData(new TooltipData(this.declineButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = this.uiDataService.GetLocaHash(LOCA.UI.TOOLTIP_EVENT_DECLINE)
            }));
            this.declineButton.Initialize();
            this.focusButton.OnClick.AddListener(Focus);
            this.focusButton.SetTooltipData(new TooltipData(this.focusButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = this.uiDataService.GetLocaHash(LOCA.UI.TOOLTIP_EVENT_FOCUS)
            }));
            this.focusButton.Initialize();

            // Event dialogs start with hover fading off.
            TogglePointerHighlight(false);
        }

        public void ShowCustomDialog(UICharacterDialog_Event_CustomData customData)
        {
            this.currentCustomMessage = customData;
            // The custom message takes over the dialog. Clearing the displayed event keeps Tick's
            // timeout from firing on it.
            this.currentDisplayedEvent = null;

            SetCharacter(customData.characterID);
            SetTitle(customData.titleLocaHash);
            SetMessage(customData.messageLocaHash);
            ToggleButtons(customData.canBeClosed, false, false);
            rewards.SetActive(false);

            dialogContainer.ShowContainer();
        }

        /// <summary>
        /// Hands the dialog back to the event queue.
        /// </summary>
        public void ClearCustomDialog()
        {
            this.currentCustomMessage = null;

            TryShowNextEvent();
        }

        /// <summary>
        /// Refreshes the dialog for an event's current state. It is called again for the same
        /// event, so voice-over and the timer are restarted only when the event or its state
        /// changed.
        /// </summary>
        private void Setup(GeneralEvent generalEvent)
        {
            // When the event differs, short-circuit evaluation means
            // currentDisplayedEvent.eventState is read only when it equals generalEvent, so a null
            // current event is never dereferenced here.
            bool newMessage = generalEvent != this.currentDisplayedEvent || generalEvent.eventState != this.currentDisplayedEvent.eventState;
            this.currentDisplayedEvent = generalEvent; //overwrite for update in later processes

            // A hash of 0 means no text was found for this state, and the event is then finished
            // without being shown.
            int hash = 0;

            var zoneEvent = this.currentDisplayedEvent as ZoneEvent;
            if (generalEvent.eventState == EventState.Acceptance)
            {
                hash = generalEvent.currenLocalizationPack.acceptance;
                this.acceptButton.SetClickCallback(AcceptEvent);
                this.acceptButton.SetTooltipData(new TooltipData(this.acceptButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                {
                    locaHash = this.uiDataService.GetLocaHash(LOCA.UI.TOOLTIP_EVENT_ACCEPT)
                }));

                // Only an Inactive event can be declined. Focus is offered only for zone events.
                ToggleButtons(true, true, zoneEvent != null);
            }
            else if (generalEvent.eventState == EventState.Intro)
            {
                hash = generalEvent.currenLocalizationPack.intro;
                this.acceptButton.SetClickCallback(() => { OnDialogFinished(); });
                this.acceptButton.SetTooltipData(new TooltipData(this.acceptButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                {
                    locaHash = this.uiDataService.GetLocaHash(LOCA.UI.TOOLTIP_EVENT_ACKNOWLEDGE)
                }));

                ToggleButtons(true, false, zoneEvent != null);                
            }
            else if (generalEvent.eventState == EventState.Outro)
            {
                if (generalEvent.IsSolved)
                {
                    hash = generalEvent.currenLocalizationPack.solved;
                }
                else
                {
                    hash = generalEvent.currenLocalizationPack.failed;
                }
                this.acceptButton.SetClickCallback(() => { OnDialogFinished(); });
                this.acceptButton.SetTooltipData(new TooltipData(this.acceptButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                {
                    locaHash = this.uiDataService.GetLocaHash(LOCA.UI.TOOLTIP_EVENT_ACKNOWLEDGE)
                }));

                ToggleButtons(true, false, zoneEvent != null);
            }
            else
            {
                UnityEngine.Debug.LogError("Invalid state " + generalEvent.eventState);
            }

            if (hash != 0)
            {
                SetTitle(generalEvent.currenLocalizationPack.title);
                SetCharacter(generalEvent.parentChain.eventChainData.character);
                SetMessage(hash, newMessage);
                dialogContainer.ShowContainer();
                UIDefinitionSpawner.SpawnDefinition<UIDef_EventRewards<UIButton>>(rewardsContainer, new UIDef_EventRewardsData()
                {
                    generalEvent = generalEvent,
                    toggleContainer = this.rewards,
                    rewardsHeadline = this.rewardsHeadline,
                    outputContainer = this.rewardsContainer
                });

                // A timer reset happens only for new messages, so refreshing the same state keeps
                // the remaining time.
                if (newMessage)
                {
                    currentTimer = maxTimer;
                }
                UpdateTimerVisuals();

                // Chains flagged SkipCompletion are marked running as soon as they are shown.
                if (this.currentDisplayedEvent.parentChain.eventChainData.flags.HasFlag(Graph.EventGraph.Data.EventFlag.SkipCompletion))
                {
                    this.eventService.SetEventRunning(this.currentDisplayedEvent);
                }

                if (currentDisplayedEvent is ZoneEvent example)
                {
                    OutputLocation(example.zoneId);
                    return;
                }

                if (currentDisplayedEvent is ZoneEntityEvent zoneEntityEvent)
                {
                    OutputLocation(zoneEntityEvent.zoneId);
                    return;
                }

                //failsave
                HideLocation();
            }
            else
            {
                // With no text, the event is finished at once, which advances its state and tries
                // the next event.
                OnDialogFinished();
            }
        }

        private void ToggleButtons(bool showAccept, bool showDecline, bool showFocus)
        {
            this.acceptButton.ToggleUI(showAccept);
            this.declineButton.ToggleUI(showDecline);
            this.focusButton.ToggleUI(showFocus);

            this.buttonContainer.SetActive(showAccept || showDecline || showFocus);

            // The timer bar's parent is shown only when some button is visible. A dialog with no
            // buttons shows no countdown.
            this.timerOutput.gameObject.transform.parent.gameObject.SetActive(this.buttonContainer.activeSelf);
        }

        private void AcceptEvent()
        {
            OnDialogFinished(true);
        }

        private void DeclineEvent()
        {
            OnDialogFinished();
        }

        /// <summary>
        /// Moves the camera to the town centre if the player holds the zone, otherwise to the zone
        /// centre. Other event types do nothing.
        /// </summary>
        private void Focus()
        {
            if (this.currentDisplayedEvent is ZoneEvent zoneEvent)
            {
                var zoneMetaData = this.zoneService.GetZoneMetaData(zoneEvent.zoneId);
                if (zoneMetaData.IsZoneOccupiedByPlayer())
                {
                    gameplayCameraService.SetCameraDollyPosition(zoneMetaData.TowncenterPosition);
                }
                else
                {
                    gameplayCameraService.SetCameraDollyPosition(this.zoneService.GetZoneCenterPosition(zoneEvent.zoneId));
                }
            }
        }

        /// <param name="acceptEvent">only used when state is inactive</param>
        public void OnDialogFinished(bool acceptEvent = false, bool tryShowNext = true)
        {
            // Voice is stopped first so the next dialog's voice-over does not overlap.
            this.audioService.StopVoice();

            if (this.currentDisplayedEvent != null)
            {
                if (this.currentDisplayedEvent.eventState == EventState.Acceptance)
                {
                    if (acceptEvent)
                    {
                        this.eventService.AcceptEvent(this.currentDisplayedEvent);
                    }
                    else
                    {
                        this.eventService.DeclineEvent(this.currentDisplayedEvent);
                    }
                }
                else if (this.currentDisplayedEvent.eventState == EventState.Intro)
                {
                    this.eventService.SetEventRunning(this.currentDisplayedEvent);
                }
                else if (this.currentDisplayedEvent.eventState == EventState.Outro)
                {
                    this.eventService.EndEvent(this.currentDisplayedEvent);
                }

                // The event is cleared before TryShowNextEvent so the queue is asked for a new
                // event rather than this one being re-shown.
                this.currentDisplayedEvent = null;

                UIDefinitionSpawner.DespawnDefinition(this.rewardsContainer);
            }

            if (tryShowNext)
                this.TryShowNextEvent();
        }

        public void Close()
        {
            dialogContainer.HideContainer();
            this.audioService.StopVoice();
        }

        /// <summary>
        /// lastEvent is passed to the queue lookup when stepping past a skipped event.
        /// </summary>
        public void TryShowNextEvent(GeneralEvent lastEvent = null)
        {
            if (this.currentCustomMessage != null) return;

            // With the Events view closed, the dialog is hidden without touching the queue.
            if (!this.uiService.IsViewOpen(CanvasType.Ingame, "Events"))
            {
                this.Close();

                return;
            }

            //current event should only be != null when reset - to avoid that the event gets removed, get it first
            if (this.currentDisplayedEvent != null)
            {
                this.Setup(currentDisplayedEvent);
            }
            else if (this.eventService.GetNextEventToDisplayFromUIQueue(out var ev, lastEvent))
            {
                if (this.SkipEvent(ev))
                {
                    this.eventService.SetEventRunning(ev);
                    // Skipped events recurse. A long run of skippable events goes one stack frame
                    // deep per event.
                    this.TryShowNextEvent(ev); //go ahead to next event
                }
                else
                {
                    this.Setup(ev);
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// An internal zone event triggered after exploration is pointless once the player owns the
        /// zone, so it is marked running without being shown.
        /// </summary>
        private bool SkipEvent(GeneralEvent currentEvent)
        {
            //skip internal zone events if the zone is already occupied
            if (currentEvent.parentChain.eventChainData.triggerTime == Graph.EventGraph.Data.TriggerTime.AfterINTZoneExplored
                && currentEvent is ZoneEvent zoneEvent)
            {
                return zoneService.GetZoneMetaData(zoneEvent.zoneId).IsZoneOccupiedByPlayer();
            }

            return false;
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // The countdown stops while the game is paused or no event is shown, for example a
            // custom message.
            if (this.currentDisplayedEvent == null || gameTimeService.GetGameSpeed() == GameSpeedEnum.Paused)
                return;

            // The countdown does not advance while the container is animating in or out.
            if (!this.dialogContainer.TransitionRunning)
            {
                if (this.currentTimer >= 0)
                {
                    this.currentTimer -= unscaledDeltaTime;//using scaled deltatime ignores pause
                    UpdateTimerVisuals();
                }

                // A timeout means decline for Inactive events and acknowledge for intro and outro,
                // as if the player had clicked.
                if (this.currentTimer <= 0)
                {
                    if(this.currentDisplayedEvent.eventState == EventState.Acceptance)
                    {
                        this.DeclineEvent();
                    }
                    else
                    {
                        //intro or outro
                        this.OnDialogFinished();
                    }
                }
            }
        }

        private void OutputLocation(int zoneID)
        {
            var metaData = zoneService.GetZoneMetaData(zoneID);
            // The location badge is shown only for zones the player occupies.
            if (!metaData.IsZoneOccupiedByPlayer())
            {
                HideLocation();
                return;
            }

            locationBackgroundOutput.gameObject.SetActive(true);
            locationBackgroundOutput.color = metaData.SecondaryColor;

            var color = metaData.Color;
            // The zone colour is drawn at 40% opacity behind the icon.
            color.a = 0.4f;
            locationIconOutput.color = color;
            locationIconOutput.sprite = this.assetService.GetZoneIcon(metaData.IconID);
        }

        private void HideLocation()
        {
            locationBackgroundOutput.gameObject.SetActive(false);
        }

        private void UpdateTimerVisuals()
        {
            float ratio = currentTimer / maxTimer;
            timerOutput.fillAmount = ratio;
        }

        /// <summary>
        /// Hides the dialog at once and drops the event without reporting it to the event service,
        /// unlike OnDialogFinished.
        /// </summary>
        public void HideAndClear()
        {
            UIDefinitionSpawner.DespawnDefinition(this.rewardsContainer);
            dialogContainer.HideContainer(true);
            this.audioService.StopVoice();
            this.currentDisplayedEvent = null;
        }
    }
}
