using System;

namespace UserInterface
{
    /// <summary>
    /// Data of the legal agreement prompt (UIDef_DialogLegalAgreement); it goes back to the
    /// feedback service together with the player's answer.
    /// </summary>
    public class UIDef_LegalAgreementDialogData
    {
        /// <summary>
        /// The agreement asked for. The default agreement is the one for error reports, so Default
        /// and Backtrace are the same value.
        /// </summary>
        public enum LegalAgreementType
        {
            Default = 0,
            Backtrace = Default,
            Feedback = 1,
        }

        public LegalAgreementType type;

        /// <summary>
        /// When the player agrees, the feedback window is opened afterwards.
        /// </summary>
        public bool openFeedbackWindow;

        /// <summary>
        /// Called once the dialog canvas has closed all its views; may be null.
        /// </summary>
        public Action closeCallback;
    }
}
