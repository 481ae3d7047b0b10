/*
 * Asks whether to use custom session options, using the shared prompt layout, and reports the
 * answer through callbacks taken from a nested Data object. Each button runs its callback, if one
 * was given, before closing the dialog. If the data is missing or of another type, the buttons
 * only close it.
 */
using GentlyUI.ModularUI;
using System;
using UnityEngine;
using Data;

namespace UserInterface
{
    public class UIDef_PromptCustomSessionOptions : UIDef_DialogPromptBase
    {
        private Action confirmCallback;
        private Action cancelCallback;

        public override int PromptTextLocaHash { get => (int)LocaHashes.desc_prompt_startSettings; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.gui_popup_yes; }

        public UIDef_PromptCustomSessionOptions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            Data castedData = data as Data;
            if (castedData != null)
            {
                confirmCallback = castedData.confirmCallback;
                cancelCallback = castedData.cancelCallback;
            }
        }

        protected override void Close()
        {
            // Overrides the base Close so the cancel button also reports back before the view
            // closes.
            cancelCallback?.Invoke();
            ui.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }

        protected override void Confirm()
        {
            confirmCallback?.Invoke();
            ui.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }

        public class Data
        {
            public Action confirmCallback;
            public Action cancelCallback;
        }
    }
}
