/*
 * Shows a notification button. Its icon, label, border colour and sound hash are looked up by
 * notification type, and its border drains as a linked event runs. Initialize injects services and
 * finds the image on the border. Setup fills the visuals for a type. LinkToEvent attaches a
 * running event, and Tick then keeps its border fill in step with the event's remaining time. The
 * tooltip is rebuilt whenever the type or the event changes, so it always carries the current
 * values.
 */
using UnityEngine;
using GentlyUI.UIElements;
using Framework.Services;
using Service.Asset;
using Service.UIData;
using Service.ZoneNotifications;
using Service.EventService.Events;
using static UserInterface.UIData;
using Service.Audio;

namespace UserInterface
{
	public class UINotificationOutput : GMButton, ITooltip
    {
        // ------------------------------------------------------------ //
        // INJECTED SERVICES ------------------------------------------ //
        // ------------------------------------------------------------ //
        [InjectService]
        protected IUIDataService uiDataService;

        [InjectService] 
        protected IAssetService assetService;

        [InjectService]
        protected IZoneNotificationsService zoneNotificationsService;

        // ------------------------------------------------------------ //
        // SERIALIZED FIELDS ------------------------------------------ //
        // ------------------------------------------------------------ //
        [SerializeField]
        private GMVisualElement border;
        /// <summary>
        /// This field is not serialized. Initialize fills it from the border object, and every fill
        /// update depends on it.
        /// </summary>
        protected GentlyUI.UIElements.GMImageComponent borderGraphic;

        // ------------------------------------------------------------ //
        // PUBLIC AUTOPROPERTIES -------------------------------------- //
        // ------------------------------------------------------------ //
        public GeneralEvent LinkedEvent => linkedEvent;

        // ------------------------------------------------------------ //
        // PRIVATE AUTOPROPERTIES ------------------------------------- //
        // ------------------------------------------------------------ //
        protected int notificationType;
        protected UITextComponent UITextComponent => LabelOutput as UITextComponent;
        protected TooltipData tooltipData;

        /// <summary>
        /// The event that the border timer follows. While it is null, Tick leaves the fill alone.
        /// </summary>
        protected GeneralEvent linkedEvent;
        
        protected int soundHash;
        
        // ------------------------------------------------------------ //
        // PUBLIC METHODS --------------------------------------------- //
        // ------------------------------------------------------------ //
        public override void Initialize()
        {
            base.Initialize();

            Framework.Core.GetInstance().InjectServicesFor(this);

            // Initialize must run before any fill change, since SetBorderFillAmount writes to this
            // graphic.
            border.TryGetComponent(out borderGraphic);
        }

        public void SetLocalizedLabel(int locaHash)
        {
            if (UITextComponent != null)
            {
                UITextComponent.SetTextByLocaHash(locaHash);
            }
        }

        /// <summary>
        /// The type argument selects which enum's UI data and notification settings are used for
        /// the integer value.
        /// </summary>
        public virtual void Setup<NotificationType>(int notificationType)
        {
            this.notificationType = notificationType;

            var enumData = uiDataService.GetUIDataForEnum<NotificationType>(notificationType);

            var notificationSprite = assetService.GetSprite(enumData.iconHash);
            var notificationData = uiDataService.GetUIDataForNotificationType<NotificationType>(notificationType);
            soundHash = notificationData.soundHash;

            // The border starts full, and only a linked event drains it.
            SetBorderFillAmount(1);
            SetIcon(notificationSprite);
            SetLocalizedLabel(enumData.nameLocaHash);
            
            border.SetDefaultColor(notificationData.color);
            
            // Rebuilt so that the tooltip carries the new type.
            CreateTooltipData();
        }

        public void LinkToEvent(GeneralEvent generalEvent)
        {
            linkedEvent = generalEvent;

            if (linkedEvent != null)
            {
                // Updates the fill immediately instead of waiting for the next Tick.
                UpdateLinkedEventTimer();
            }
            else
            {
                SetBorderFillAmount(1);
            }
            
            // Rebuilt so that the tooltip references the linked event, or none after unlinking.
            CreateTooltipData();
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            if (linkedEvent != null)
            {
                UpdateLinkedEventTimer();
            }
        }

        private void UpdateLinkedEventTimer()
        {
            // The fill is the fraction of the duration still remaining. For example, 4 seconds
            // into a 10-second event the fill is 0.6.
            var timeLeft = 1f - (linkedEvent.timeRunning / linkedEvent.duration);
            SetBorderFillAmount(timeLeft);
        }
        
        public virtual void CreateTooltipData()
        {
            UIDef_NotificationTooltipData tooltipData = new UIDef_NotificationTooltipData()
            {
                notificationType = notificationType,
                zoneID = -1,
                linkedEvent = linkedEvent,
            };
            this.tooltipData = new TooltipData(RectTransform, typeof(UIDef_NotificationTooltip), tooltipData);
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }

        private void SetBorderFillAmount(float fillAmount)
        {
            borderGraphic.fillAmount = fillAmount;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            // Resets the fill and unlinks the event, so a reused button does not keep showing a
            // finished timer.
            SetBorderFillAmount(1);

            linkedEvent = null;
        }
	}
}
