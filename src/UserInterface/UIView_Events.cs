/*
 * This view hosts the event character dialog. Custom dialog data passed on open or by broadcast is
 * shown, and any other data clears the custom dialog. Opening also subscribes to the UI event
 * queue. Whenever the queue changes while the dialog's object is inactive, the dialog tries to
 * show the next event. Closing closes the dialog, and both initialization and ResetView hide and
 * clear it.
 */
namespace UserInterface
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using Service.EventService;
    using Service.EventService.Events;

    using GentlyUI.ModularUI;



    using System;
    using GentlyUI.Core;

    public class UIView_Events : UIView
    {
        [SerializeField] private UICharacterDialog_Event dialog;

        [Framework.Services.InjectService] private IEventService eventService;

        public override string ViewType => "Events";

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The dialog container is initialized before the dialog is hidden and cleared, so it
            // starts empty when first opened.
            dialog.DialogContainer.Initialize();
            dialog.HideAndClear();
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            OnDataReceived(data);

            eventService.GetUIEventQueueObservable().SubscribeTo(this, OnEventQueueChanged, true);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            // Null or any non-custom data clears the custom dialog, so a broadcast without data
            // removes a custom dialog that is showing.
            if (data is UICharacterDialog_Event_CustomData)
            {
                dialog.ShowCustomDialog((UICharacterDialog_Event_CustomData)data);
            }
            else
            {
                dialog.ClearCustomDialog();
            }
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            dialog.Close();
        }

        private void OnEventQueueChanged(List<GeneralEvent> eventQueue)
        {
            // An active dialog is left alone, so a queue change does not replace the event
            // currently on screen.
            if (!dialog.gameObject.activeSelf)
            {
                dialog.TryShowNextEvent();
            }
        }

        public override void ResetView()
        {
            dialog.HideAndClear();
        }
    }
}
