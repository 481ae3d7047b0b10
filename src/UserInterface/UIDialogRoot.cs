/*
 * Names the dialog views and sets up the UI root that hosts them. The root gives its base class
 * empty open and close chains and an escape table, and it hides the Dialog canvas once
 * initialization is done, so dialogs start out invisible.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class VIEWS_DIALOG
    {
        public const string DefaultDialog = "DefaultDialog";
        public const string LegalAgreementDialog = "LegalAgreementDialog";
        public const string DemoFinishedDialog = "DemoFinishedDialog";
        public const string GameOverDialog = "GameOverDialog";
    }

    public class UIDialogRoot : UIRootEZ2, IUITickablePriority
    {
        private Dictionary<string, List<string>> openDefinition;
        private Dictionary<string, List<string>> closeDefinition;
        private Dictionary<string, string> escapeDefinition;

        protected override Dictionary<string, List<string>> OpenDefinition => openDefinition;

        protected override Dictionary<string, List<string>> CloseDefinition => closeDefinition;

        protected override Dictionary<string, string> EscapeDefinition => escapeDefinition;

        /// <summary>
        /// The tick queue index is 0 for this priority tickable.
        /// </summary>
        public int TickQueueIndex => 0;

        public UIDialogRoot()
        {
            openDefinition = new Dictionary<string, List<string>>();
            closeDefinition = new Dictionary<string, List<string>>();
            // Only the default and demo-finished dialogs are listed here, each mapped to an empty
            // string; the legal-agreement and game-over dialogs have no entry.
            escapeDefinition = new Dictionary<string, string>() {
                {VIEWS_DIALOG.DefaultDialog, string.Empty },
                {VIEWS_DIALOG.DemoFinishedDialog, string.Empty }
            };
        }
        
        protected override void AfterInitialize()
        {
            base.AfterInitialize();
            // Runs after base initialization so the canvas is already set up when it is
            // deactivated.
            UIManager.Instance.DeactivateCanvas("Dialog");
        }
    }
}
